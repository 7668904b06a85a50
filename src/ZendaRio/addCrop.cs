/*
 * Edits one crop record in a modal dialog whose text boxes map to a string array shared with the
 * caller. The constructor picks a mode. Mode 0 starts with most boxes disabled and unlocks them
 * one at a time as each is filled; other modes enable them all, and mode 2 adds a low feed speed
 * entry, giving seven array slots instead of six. The caller fills strCrop and calls setPara to
 * load the boxes, and OK writes the boxes back into strCrop in the same slot order. Every edit
 * first passes an authorization check through crpData, asking for a code if needed, then opens an
 * on-screen keypad or keyboard for the value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace ZendaRio {
	/// <summary>
	/// OK and Cancel carry DialogResult values and are the form's accept and cancel buttons, so
	/// either one closes the dialog; the form has no control box.
	/// </summary>
	public class addCrop : Form {
		#region Components
		private Label lblSeedName;
		private Label lblFeedSpeedh;
		private Label lblFeedHoriGate;
		private Label lblFeedVerGate;
		private Label lblSensi;
		private Button btnOk;
		private Button btnCancel;
		/// <summary>
		/// Public, unlike the other boxes, so code outside the form can reach the seed name box
		/// directly.
		/// </summary>
		public TextBox tbSeedName;
		private TextBox tbFeedSpeedh;
		private TextBox tbFeedHri;
		private TextBox tbFeedVer;
		private TextBox tbSen;
		private Label label2;
		private Label label3;
		private Label label4;
		private Label label5;
		/// <summary>
		/// One keypad field is shared by every numeric handler. Each click creates a fresh keypad,
		/// and each catch block disposes whichever one the field last held.
		/// </summary>
		private DigitkeyBoard1 digitKeyBoard;
		/// <summary>
		/// Slot order is name, sensitivity, high feed speed, low feed speed (mode 2 only), valve
		/// delay, horizontal gate, vertical gate. The length is 7 in mode 2 and 6 otherwise.
		/// </summary>
		public string[] strCrop = null;
		public cropData crpData = null;
		/// <summary>
		/// Mode 0 chains the entries in order: name, sensitivity, valve delay, horizontal gate,
		/// vertical gate, feed speed, then OK. Any other value leaves all boxes open.
		/// </summary>
		protected int mode = 0;
		private Label lblValvedTime;
		private TextBox tbValvedTime;
		private Label lblFeedSpeedl;
		private TextBox tbFeedSpeedl;
		private Label label6;
		private System.ComponentModel.Container components = null;
		#endregion
		public addCrop(cropData iH,int iNo) {
			InitializeComponent();
			// The array length is fixed here, so setPara and btnOk_Click must be used with the
			// same mode, or their indexes will not match the array.
			if(iNo == 2) {
				strCrop = new string[7];
			}
			else {
				strCrop = new string[6];
				lblFeedSpeedl.Visible = false;
				tbFeedSpeedl.Visible = false;
			}
			crpData = iH;
			// Outside mode 0 every numeric box is editable at once, overriding the disabled state
			// set by the designer.
			if(iNo != 0) {
				tbFeedHri.Enabled = true;;
				tbFeedVer.Enabled = true;;
				tbSen.Enabled = true;
				tbFeedSpeedh.Enabled = true;;
				tbValvedTime.Enabled = true;
				lblFeedSpeedh.Text = "6.Feed Speed";
			}
			mode = iNo;
		}
		/// <summary>
		/// Besides the designer components, drops the reference to the shared value array.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
				if(strCrop != null) {
					strCrop = null;
				}
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// strCrop must already hold values in the slot order for this mode. The name box is then
		/// locked, so a loaded record keeps its name. Example: in mode 1, strCrop[3] goes to the
		/// valve delay box, while in mode 2 slot 3 is the low feed speed.
		/// </summary>
		public void setPara(int iNo) {
			if(iNo ==2 ) {
				tbSeedName.Text = strCrop[0];
				tbSeedName.Enabled = false;
				tbSen.Text = strCrop[1];
				tbFeedSpeedh.Text = strCrop[2];
				tbFeedSpeedl.Text = strCrop[3];
				tbValvedTime.Text = strCrop[4];
				tbFeedHri.Text = strCrop[5];
				tbFeedVer.Text = strCrop[6];
				btnOk.Enabled = true;
			}
			else {
				tbSeedName.Text = strCrop[0];
				tbSeedName.Enabled = false;
				tbSen.Text = strCrop[1];
				tbFeedSpeedh.Text = strCrop[2];
				tbValvedTime.Text = strCrop[3];
				tbFeedHri.Text = strCrop[4];
				tbFeedVer.Text = strCrop[5];
				// In mode 0, OK stays off until the feed speed handler accepts a value, which is
				// the last step of the unlock chain.
				if(iNo == 0) {
					btnOk.Enabled = false;
				}
				else {
					btnOk.Enabled = true;
				}
			}
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(addCrop));
			this.lblSeedName = new System.Windows.Forms.Label();
			this.lblFeedSpeedh = new System.Windows.Forms.Label();
			this.lblFeedHoriGate = new System.Windows.Forms.Label();
			this.lblFeedVerGate = new System.Windows.Forms.Label();
			this.lblSensi = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.tbSeedName = new System.Windows.Forms.TextBox();
			this.tbFeedSpeedh = new System.Windows.Forms.TextBox();
			this.tbFeedHri = new System.Windows.Forms.TextBox();
			this.tbFeedVer = new System.Windows.Forms.TextBox();
			this.tbSen = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.lblValvedTime = new System.Windows.Forms.Label();
			this.tbValvedTime = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.lblFeedSpeedl = new System.Windows.Forms.Label();
			this.tbFeedSpeedl = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblSeedName
			// 
			this.lblSeedName.AutoSize = true;
			this.lblSeedName.Location = new System.Drawing.Point(46, 31);
			this.lblSeedName.Name = "lblSeedName";
			this.lblSeedName.Size = new System.Drawing.Size(186, 31);
			this.lblSeedName.TabIndex = 0;
			this.lblSeedName.Text = "1. Seed Name";
			// 
			// lblFeedSpeedh
			// 
			this.lblFeedSpeedh.AutoSize = true;
			this.lblFeedSpeedh.Location = new System.Drawing.Point(46, 325);
			this.lblFeedSpeedh.Name = "lblFeedSpeedh";
			this.lblFeedSpeedh.Size = new System.Drawing.Size(249, 31);
			this.lblFeedSpeedh.TabIndex = 0;
			this.lblFeedSpeedh.Text = "6. Feed Speed high";
			// 
			// lblFeedHoriGate
			// 
			this.lblFeedHoriGate.AutoSize = true;
			this.lblFeedHoriGate.Location = new System.Drawing.Point(46, 206);
			this.lblFeedHoriGate.Name = "lblFeedHoriGate";
			this.lblFeedHoriGate.Size = new System.Drawing.Size(222, 31);
			this.lblFeedHoriGate.TabIndex = 0;
			this.lblFeedHoriGate.Text = "4. Feed HoriGate";
			// 
			// lblFeedVerGate
			// 
			this.lblFeedVerGate.AutoSize = true;
			this.lblFeedVerGate.Location = new System.Drawing.Point(46, 267);
			this.lblFeedVerGate.Name = "lblFeedVerGate";
			this.lblFeedVerGate.Size = new System.Drawing.Size(214, 31);
			this.lblFeedVerGate.TabIndex = 0;
			this.lblFeedVerGate.Text = "5. Feed VerGate";
			// 
			// lblSensi
			// 
			this.lblSensi.AutoSize = true;
			this.lblSensi.Location = new System.Drawing.Point(46, 90);
			this.lblSensi.Name = "lblSensi";
			this.lblSensi.Size = new System.Drawing.Size(168, 31);
			this.lblSensi.TabIndex = 0;
			this.lblSensi.Text = "2. Sensitivity";
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Enabled = false;
			this.btnOk.Location = new System.Drawing.Point(129, 450);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 47);
			this.btnOk.TabIndex = 6;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(308, 450);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(122, 47);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// tbSeedName
			// 
			this.tbSeedName.Location = new System.Drawing.Point(357, 31);
			this.tbSeedName.Name = "tbSeedName";
			this.tbSeedName.Size = new System.Drawing.Size(141, 38);
			this.tbSeedName.TabIndex = 0;
			this.tbSeedName.Click += new System.EventHandler(this.tbSeedName_Click);
			// 
			// tbFeedSpeedh
			// 
			this.tbFeedSpeedh.Enabled = false;
			this.tbFeedSpeedh.Location = new System.Drawing.Point(398, 322);
			this.tbFeedSpeedh.Name = "tbFeedSpeedh";
			this.tbFeedSpeedh.Size = new System.Drawing.Size(100, 38);
			this.tbFeedSpeedh.TabIndex = 2;
			this.tbFeedSpeedh.Click += new System.EventHandler(this.tbFeedSpeedh_Click);
			// 
			// tbFeedHri
			// 
			this.tbFeedHri.Enabled = false;
			this.tbFeedHri.Location = new System.Drawing.Point(398, 202);
			this.tbFeedHri.Name = "tbFeedHri";
			this.tbFeedHri.Size = new System.Drawing.Size(100, 38);
			this.tbFeedHri.TabIndex = 4;
			this.tbFeedHri.Click += new System.EventHandler(this.tbFeedHri_Click);
			// 
			// tbFeedVer
			// 
			this.tbFeedVer.Enabled = false;
			this.tbFeedVer.Location = new System.Drawing.Point(398, 257);
			this.tbFeedVer.Name = "tbFeedVer";
			this.tbFeedVer.Size = new System.Drawing.Size(100, 38);
			this.tbFeedVer.TabIndex = 5;
			this.tbFeedVer.Click += new System.EventHandler(this.tbFeedVer_Click);
			// 
			// tbSen
			// 
			this.tbSen.Enabled = false;
			this.tbSen.Location = new System.Drawing.Point(398, 86);
			this.tbSen.Name = "tbSen";
			this.tbSen.Size = new System.Drawing.Size(100, 38);
			this.tbSen.TabIndex = 1;
			this.tbSen.Click += new System.EventHandler(this.tbSen_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(522, 330);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(101, 31);
			this.label2.TabIndex = 3;
			this.label2.Text = "(1-200)";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(526, 209);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(86, 31);
			this.label3.TabIndex = 4;
			this.label3.Text = "(1-20)";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(522, 260);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(86, 31);
			this.label4.TabIndex = 4;
			this.label4.Text = "(1-20)";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(523, 86);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(76, 29);
			this.label5.TabIndex = 5;
			this.label5.Text = "(1-10)";
			// 
			// lblValvedTime
			// 
			this.lblValvedTime.AutoSize = true;
			this.lblValvedTime.Location = new System.Drawing.Point(46, 147);
			this.lblValvedTime.Name = "lblValvedTime";
			this.lblValvedTime.Size = new System.Drawing.Size(313, 31);
			this.lblValvedTime.TabIndex = 8;
			this.lblValvedTime.Text = "3. Valve close delay time";
			this.lblValvedTime.Click += new System.EventHandler(this.tbValvedTime_Click);
			// 
			// tbValvedTime
			// 
			this.tbValvedTime.Enabled = false;
			this.tbValvedTime.Location = new System.Drawing.Point(398, 147);
			this.tbValvedTime.Name = "tbValvedTime";
			this.tbValvedTime.Size = new System.Drawing.Size(100, 38);
			this.tbValvedTime.TabIndex = 3;
			this.tbValvedTime.Click += new System.EventHandler(this.tbValvedTime_Click);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(526, 154);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(68, 31);
			this.label6.TabIndex = 10;
			this.label6.Text = "(ms)";
			// 
			// lblFeedSpeedl
			// 
			this.lblFeedSpeedl.AutoSize = true;
			this.lblFeedSpeedl.Location = new System.Drawing.Point(46, 383);
			this.lblFeedSpeedl.Name = "lblFeedSpeedl";
			this.lblFeedSpeedl.Size = new System.Drawing.Size(239, 31);
			this.lblFeedSpeedl.TabIndex = 11;
			this.lblFeedSpeedl.Text = "7. Feed Speed low";
			// 
			// tbFeedSpeedl
			// 
			this.tbFeedSpeedl.Location = new System.Drawing.Point(398, 380);
			this.tbFeedSpeedl.Name = "tbFeedSpeedl";
			this.tbFeedSpeedl.Size = new System.Drawing.Size(100, 38);
			this.tbFeedSpeedl.TabIndex = 12;
			this.tbFeedSpeedl.Click += new System.EventHandler(this.tbFeedSpeedl_Click);
			// 
			// addCrop
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(685, 520);
			this.ControlBox = false;
			this.Controls.Add(this.tbFeedSpeedl);
			this.Controls.Add(this.lblFeedSpeedl);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.tbValvedTime);
			this.Controls.Add(this.lblValvedTime);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tbSen);
			this.Controls.Add(this.tbFeedVer);
			this.Controls.Add(this.tbFeedHri);
			this.Controls.Add(this.tbFeedSpeedh);
			this.Controls.Add(this.tbSeedName);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.lblSensi);
			this.Controls.Add(this.lblFeedVerGate);
			this.Controls.Add(this.lblFeedHoriGate);
			this.Controls.Add(this.lblFeedSpeedh);
			this.Controls.Add(this.lblSeedName);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "addCrop";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Add Crop ";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Runs before the dialog closes, because btnOk's DialogResult is OK. The box values are
		/// stored as text, unparsed, in the same slot order that setPara reads.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e){
			if(mode == 2) {
				strCrop[0] = tbSeedName.Text;
				strCrop[1] = tbSen.Text;
				strCrop[2] = tbFeedSpeedh.Text;
				strCrop[3] = tbFeedSpeedl.Text;
				strCrop[4] = tbValvedTime.Text;
				strCrop[5] = tbFeedHri.Text;
				strCrop[6] = tbFeedVer.Text;
			}
			else {
				strCrop[0] = tbSeedName.Text;
				strCrop[1] = tbSen.Text;
				strCrop[2] = tbFeedSpeedh.Text;
				strCrop[3] = tbValvedTime.Text;
				strCrop[4] = tbFeedHri.Text;
				strCrop[5] = tbFeedVer.Text;
			}
		}

		/// <summary>
		/// Every numeric handler follows the same pattern. If not authorized, ask for a code, store
		/// it in cropData.authoCode_input and check again. If still refused, nothing happens.
		/// Otherwise open the keypad with the field label, limits and current text, and accept a
		/// non-empty value at or above the minimum.
		/// </summary>
		private void tbFeedSpeedh_Click(object sender, EventArgs e){
				try{
					if(crpData.isAutho()){
						digitKeyBoard = new DigitkeyBoard1();
						digitKeyBoard.labelENTRY.Text = lblFeedSpeedh.Text;
						// Accepts 1 to 250, while label2 beside the box shows 1-200.
						digitKeyBoard.iupLimit = 250;
						digitKeyBoard.ilowLimit = 1;
						digitKeyBoard.textBoxNum = tbFeedSpeedh.Text;
						if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
							// A non-numeric entry makes int.Parse throw. Like the explicit throw
							// below, it ends in the catch block, which shows the message and
							// leaves the box unchanged.
							if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 1))
							{
								tbFeedSpeedh.Text = digitKeyBoard.textBoxNum;
								if(mode == 0) {
									btnOk.Enabled = true;
								}
							}
							else{
								throw new Exception("Minimum number should be greater than 10 !");
							}
						}
						else{
							// On cancel, the keypad's origData is restored. In mode 0 the box is
							// then cleared and OK disabled, so a cancelled step has to be redone
							// before saving.
							tbFeedSpeedh.Text = digitKeyBoard.origData;
							if(mode == 0) {
								tbFeedSpeedh.Text = "";
								btnOk.Enabled = false;
							}
						}

						digitKeyBoard.Dispose();
					}
					else {
						authoDialog aDialog = new authoDialog();
						if(DialogResult.OK == aDialog.ShowDialog()) {
							// The entered code goes into a static member of cropData, so isAutho
							// on the same instance is checked again right after it is set.
							cropData.authoCode_input = aDialog.authoCode;
							if(crpData.isAutho()){
								digitKeyBoard = new DigitkeyBoard1();
								digitKeyBoard.labelENTRY.Text = lblFeedSpeedh.Text;
								digitKeyBoard.iupLimit = 250;
								digitKeyBoard.ilowLimit = 1;
								// A new record in mode 0 starts the keypad at "0" instead of the
								// box's text.
								if(mode == 0) {
									digitKeyBoard.textBoxNum = "0";
								}
								else {
									digitKeyBoard.textBoxNum = tbFeedSpeedh.Text;
								}
								if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
									if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 1))
									{
										tbFeedSpeedh.Text = digitKeyBoard.textBoxNum;
										if(mode == 0) {
											btnOk.Enabled = true;
										}
									}
									else{
										throw new Exception("Minimum number should be greater than 10 !");
									}
								}
								else{
									tbFeedSpeedh.Text = digitKeyBoard.origData;
									if(mode == 0) {
										tbFeedSpeedh.Text = "";
										btnOk.Enabled = false;
									}
								}

								digitKeyBoard.Dispose();
							}
						}
					}
				}
				catch (Exception ex){
					// Disposes the keypad still held in the field before showing the error in a
					// Messageframe dialog.
					if(digitKeyBoard != null)
						digitKeyBoard.Dispose();
					new Messageframe(ex.Message).ShowDialog();
				}
		}

		/// <summary>
		/// Horizontal gate, 1 to 20, matching label3. In mode 0 an accepted value unlocks the
		/// vertical gate box.
		/// </summary>
		private void tbFeedHri_Click(object sender, EventArgs e){
				try{
					if(crpData.isAutho()){
						digitKeyBoard = new DigitkeyBoard1();
						digitKeyBoard.labelENTRY.Text = lblFeedHoriGate.Text;
						digitKeyBoard.iupLimit = 20;
						digitKeyBoard.ilowLimit = 1;
						digitKeyBoard.textBoxNum = tbFeedHri.Text;
						if(digitKeyBoard.ShowDialog(this) == DialogResult.OK)
						{
							if((digitKeyBoard.textBoxNum != "") && (int.Parse(digitKeyBoard.textBoxNum) >= 1)){
								tbFeedHri.Text = digitKeyBoard.textBoxNum;
								if(mode == 0) {
									tbFeedVer.Enabled = true;
								}
							}
							else{
								throw new Exception("Minimum number should be greater than 0 !");
							}
						}
						else{
							tbFeedHri.Text = digitKeyBoard.origData;
							if(mode == 0) {
								tbFeedHri.Text = "";
								btnOk.Enabled = false;
							}
						}

						digitKeyBoard.Dispose();
					}
					else {
						authoDialog aDialog = new authoDialog();
						if(DialogResult.OK == aDialog.ShowDialog()) {
							cropData.authoCode_input = aDialog.authoCode;
							if(crpData.isAutho()){
								digitKeyBoard = new DigitkeyBoard1();
								digitKeyBoard.labelENTRY.Text = lblFeedHoriGate.Text;
								digitKeyBoard.iupLimit = 20;
								digitKeyBoard.ilowLimit = 1;
								digitKeyBoard.textBoxNum = tbFeedHri.Text;
								if(digitKeyBoard.ShowDialog(this) == DialogResult.OK)
								{
									if((digitKeyBoard.textBoxNum != "") && (int.Parse(digitKeyBoard.textBoxNum) >= 1)){
										tbFeedHri.Text = digitKeyBoard.textBoxNum;
										if(mode == 0) {
											tbFeedVer.Enabled = true;
										}
									}
									else{
										throw new Exception("Minimum number should be greater than 0 !");
									}
								}
								else{
									tbFeedHri.Text = digitKeyBoard.origData;
									if(mode == 0) {
										tbFeedHri.Text = "";
										btnOk.Enabled = false;
									}
								}

								digitKeyBoard.Dispose();
							}
						}
					}
				}
				catch (Exception ex){
					if(digitKeyBoard != null)
						digitKeyBoard.Dispose();
					new Messageframe(ex.Message).ShowDialog();
				}
		}

		/// <summary>
		/// Vertical gate, 1 to 20, matching label4. In mode 0 an accepted value unlocks the feed
		/// speed box.
		/// </summary>
		private void tbFeedVer_Click(object sender, EventArgs e){
				try{
					if(crpData.isAutho()){
						digitKeyBoard = new DigitkeyBoard1();
						digitKeyBoard.labelENTRY.Text = lblFeedVerGate.Text;
						digitKeyBoard.iupLimit = 20;
						digitKeyBoard.ilowLimit = 1;
						digitKeyBoard.textBoxNum = tbFeedVer.Text;
						if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
							if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 1))
							{
								tbFeedVer.Text = digitKeyBoard.textBoxNum;
								if(mode == 0) {
									tbFeedSpeedh.Enabled = true;
								}
							}
							else{
								throw new Exception("Minimum number should be greater than 0 !");
							}
						}
						else{
							tbFeedVer.Text = digitKeyBoard.origData;
							if(mode == 0) {
								tbFeedVer.Text = "";
								btnOk.Enabled = false;
							}
						}

						digitKeyBoard.Dispose();
					}
					else {
						authoDialog aDialog = new authoDialog();
						if(DialogResult.OK == aDialog.ShowDialog()) {
							cropData.authoCode_input = aDialog.authoCode;
							if(crpData.isAutho()){
								digitKeyBoard = new DigitkeyBoard1();
								digitKeyBoard.labelENTRY.Text = lblFeedVerGate.Text;
								digitKeyBoard.iupLimit = 20;
								digitKeyBoard.ilowLimit = 1;
								digitKeyBoard.textBoxNum = tbFeedVer.Text;
								if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
									if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 1))
									{
										tbFeedVer.Text = digitKeyBoard.textBoxNum;
										if(mode == 0) {
											tbFeedSpeedh.Enabled = true;
										}
									}
									else{
										throw new Exception("Minimum number should be greater than 0 !");
									}
								}
								else{
									tbFeedVer.Text = digitKeyBoard.origData;
									if(mode == 0) {
										tbFeedVer.Text = "";
										btnOk.Enabled = false;
									}
								}

								digitKeyBoard.Dispose();
							}
						}
					}
				}
				catch (Exception ex){
					if(digitKeyBoard != null)
						digitKeyBoard.Dispose();
					new Messageframe(ex.Message).ShowDialog();
				}
		}

		/// <summary>
		/// Sensitivity, 1 to 10. Unlike the other numeric handlers, there is no try block and no
		/// parse: an empty entry falls back to origData, and any other text is taken as is.
		/// </summary>
		private void tbSen_Click(object sender, EventArgs e){
					if(crpData.isAutho()){
						digitKeyBoard = new DigitkeyBoard1();
						digitKeyBoard.labelENTRY.Text = lblSensi.Text;
						digitKeyBoard.iupLimit = 10;
						digitKeyBoard.ilowLimit = 1;
						digitKeyBoard.textBoxNum = tbSen.Text;
						if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
							if (digitKeyBoard.textBoxNum == ""){
								tbSen.Text = digitKeyBoard.origData;
							}
							else{
								tbSen.Text = digitKeyBoard.textBoxNum;
							}
							// In mode 0, OK in the keypad unlocks the valve delay box even when
							// the value fell back to origData.
							if(mode == 0)
									tbValvedTime.Enabled = true;
						}
						else{
							tbSen.Text = digitKeyBoard.origData;
							if(mode == 0) {
								tbSen.Text = "";
								btnOk.Enabled = false;
							}
						}
						digitKeyBoard.Dispose();
					}
					else {
						authoDialog aDialog = new authoDialog();
						if(DialogResult.OK == aDialog.ShowDialog()) {
							cropData.authoCode_input = aDialog.authoCode;
							if(crpData.isAutho()){
								digitKeyBoard = new DigitkeyBoard1();
								digitKeyBoard.labelENTRY.Text = lblSensi.Text;
								digitKeyBoard.iupLimit = 10;
								digitKeyBoard.ilowLimit = 1;
								// As with feed speed, mode 0 starts the keypad at "0" only on the
								// path that first asked for an authorization code.
								if(mode == 0)
									digitKeyBoard.textBoxNum = "0";
								else {
									digitKeyBoard.textBoxNum = tbSen.Text;
								}
								if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
									if (digitKeyBoard.textBoxNum == ""){
										tbSen.Text = digitKeyBoard.origData;
									}
									else{
										tbSen.Text = digitKeyBoard.textBoxNum;
									}
									if(mode == 0)
											tbValvedTime.Enabled = true;
								}
								else{
									tbSen.Text = digitKeyBoard.origData;
									if(mode == 0) {
										tbSen.Text = "";
										btnOk.Enabled = false;
									}
								}
								digitKeyBoard.Dispose();
							}
						}
					}
		}

		/// <summary>
		/// Uses the full text keyboard instead of the numeric keypad. An empty entry is replaced by
		/// a fixed default name. Cancel leaves the box and the OK button untouched.
		/// </summary>
		private void tbSeedName_Click(object sender, EventArgs e){

				if(crpData.isAutho()){
				Keyboard keybd = new Keyboard();
					keybd.lblEntry.Text = lblSeedName.Text;
					if(keybd.ShowDialog(this) == DialogResult.OK){
						if (keybd.textBoxNum == ""){
							tbSeedName.Text = "e1000";
						}
						else{
							tbSeedName.Text = keybd.textBoxNum;
						}
						// Step one of the mode 0 chain: a confirmed name unlocks sensitivity.
						if(mode == 0)
								tbSen.Enabled = true;
					}
					keybd.Dispose();
				}
				else {
					authoDialog aDialog = new authoDialog();
					if(DialogResult.OK == aDialog.ShowDialog()) {
						cropData.authoCode_input = aDialog.authoCode;
						if(crpData.isAutho()){
						Keyboard keybd = new Keyboard();
							keybd.lblEntry.Text = lblSeedName.Text;
							if(keybd.ShowDialog(this) == DialogResult.OK){
								if (keybd.textBoxNum == ""){
									tbSeedName.Text = "e1000";
								}
								else{
									tbSeedName.Text = keybd.textBoxNum;
								}
								if(mode == 0)
										tbSen.Enabled = true;
							}
							keybd.Dispose();
						}
					}
				}
		}

		/// <summary>
		/// The valve delay label's Click is also wired here, so clicking the label opens the same
		/// editor.
		/// </summary>
		private void tbValvedTime_Click(object sender, EventArgs e)
		{
				try{
				if(crpData.isAutho()){
					digitKeyBoard = new DigitkeyBoard1();
					digitKeyBoard.labelENTRY.Text = lblValvedTime.Text;
					// Delay in milliseconds (label6), accepted from 50 to 250. Example: entering
					// 30 passes the empty check, fails the >= 50 test, and the error message is
					// shown with the box unchanged.
					digitKeyBoard.iupLimit = 250;
					digitKeyBoard.ilowLimit = 50;
					digitKeyBoard.textBoxNum = tbValvedTime.Text;
					if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
						if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 50))
						{
							tbValvedTime.Text = digitKeyBoard.textBoxNum;
							// In mode 0 an accepted delay unlocks the horizontal gate box.
							if(mode == 0)
								tbFeedHri.Enabled = true;
						}
						else{
							throw new Exception("Minimum number should be greater than 50 ms !");
						}
					}
					else{
						tbValvedTime.Text = digitKeyBoard.origData;
						if(mode == 0) {
							tbValvedTime.Text = "";
							btnOk.Enabled = false;
						}
					}

					digitKeyBoard.Dispose();
				}
				else {
					authoDialog aDialog = new authoDialog();
					if(DialogResult.OK == aDialog.ShowDialog()) {
						cropData.authoCode_input = aDialog.authoCode;
						if(crpData.isAutho()){
							digitKeyBoard = new DigitkeyBoard1();
							digitKeyBoard.labelENTRY.Text = lblValvedTime.Text;
							digitKeyBoard.iupLimit = 250;
							digitKeyBoard.ilowLimit = 50;
							digitKeyBoard.textBoxNum = tbValvedTime.Text;
							if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
								if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 50))
								{
									tbValvedTime.Text = digitKeyBoard.textBoxNum;
									if(mode == 0)
										tbFeedHri.Enabled = true;
								}
								else{
									throw new Exception("Minimum number should be greater than 50 ms !");
								}
							}
							else{
								tbValvedTime.Text = digitKeyBoard.origData;
								if(mode == 0) {
									tbValvedTime.Text = "";
									btnOk.Enabled = false;
								}
							}

							digitKeyBoard.Dispose();
						}
					}
				}
				}
				catch (Exception ex){
					if(digitKeyBoard != null)
						digitKeyBoard.Dispose();
					new Messageframe(ex.Message).ShowDialog();
				}
		}

		/// <summary>
		/// The low feed speed box is visible only in mode 2, so there is no mode 0 handling here,
		/// and cancel simply restores origData.
		/// </summary>
		private void tbFeedSpeedl_Click(object sender, EventArgs e)
		{
				try{
					if(crpData.isAutho()){
						digitKeyBoard = new DigitkeyBoard1();
						digitKeyBoard.labelENTRY.Text = lblFeedSpeedl.Text;
						// The upper limit comes from the current high feed speed. For example, 120
						// in that box caps the low speed at 120. An empty or non-numeric high
						// speed makes int.Parse throw before the keypad opens, and the catch block
						// shows the error.
						digitKeyBoard.iupLimit = int.Parse(tbFeedSpeedh.Text);
						digitKeyBoard.ilowLimit = 1;
						digitKeyBoard.textBoxNum = tbFeedSpeedl.Text;
						if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
							if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 1))
							{
								tbFeedSpeedl.Text = digitKeyBoard.textBoxNum;
							}
							else{
								throw new Exception("Minimum number should be greater than 0 !");
							}
						}
						else{
							tbFeedSpeedl.Text = digitKeyBoard.origData;
						}

						digitKeyBoard.Dispose();
					}
					else {
						authoDialog aDialog = new authoDialog();
						if(DialogResult.OK == aDialog.ShowDialog()) {
							cropData.authoCode_input = aDialog.authoCode;
							if(crpData.isAutho()){
								digitKeyBoard = new DigitkeyBoard1();
								digitKeyBoard.labelENTRY.Text = lblFeedSpeedl.Text;
								digitKeyBoard.iupLimit = int.Parse(tbFeedSpeedh.Text);
								digitKeyBoard.ilowLimit = 1;
								digitKeyBoard.textBoxNum = tbFeedSpeedl.Text;
								if(digitKeyBoard.ShowDialog(this) == DialogResult.OK){
									if ((digitKeyBoard.textBoxNum != "" ) && (int.Parse(digitKeyBoard.textBoxNum) >= 1))
									{
										tbFeedSpeedl.Text = digitKeyBoard.textBoxNum;
									}
									else{
										throw new Exception("Minimum number should be greater than 0 !");
									}
								}
								else{
									tbFeedSpeedl.Text = digitKeyBoard.origData;
								}

								digitKeyBoard.Dispose();
							}
						}
					}
				}
				catch (Exception ex){
					if(digitKeyBoard != null)
						digitKeyBoard.Dispose();
					new Messageframe(ex.Message).ShowDialog();
				}
		}
	}
}
