/*
 * Shows and edits a table of crop parameter rows in a form. Each row is a string array: field 0 is
 * listed in the drop-down, and fields 1 to 5 fill the value labels. A caller builds the form with
 * a cropData object, then calls ReciverData to load the rows, the row count and the row to show
 * first. Every handler shares the table, the row count m_iSize and the shown row m_iCurrent. Add,
 * Edit and Remove change them in place and set iFlag, while Cancel clears it. The Ok and Cancel
 * buttons close the form through their DialogResult values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZendaRio
{
	/// <summary>
	/// CropParafile에 대한 요약 설명입니다.
	/// </summary>

	public class CropParafile : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ComboBox cmbSeedName;
		private System.Windows.Forms.Label lblFeedSpeedh;
		private System.Windows.Forms.Label lblSeedName;
		private System.Windows.Forms.Label lblnFeedSpeedh;
		private System.Windows.Forms.Label lblFeedHoriGate;
		private System.Windows.Forms.Label lblFeedVergate;
		private System.Windows.Forms.Label lblnFeedHori;
		private System.Windows.Forms.Label lblnFeedVer;
		private System.Windows.Forms.Label lblnSen;
		private System.Windows.Forms.Label lblSensitivity;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btEdit;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Label lblValvedTime;
		private System.Windows.Forms.Label lblnValvedTime;

		private DigitkeyBoard1 digitKeyBoard;

		/// <summary>
		/// Index of the row whose values are shown; it also matches the drop-down index, since
		/// items are kept in row order.
		/// </summary>
		protected int m_iCurrent;
		/// <summary>
		/// Number of filled rows, held in the first m_iSize entries of cropPara.
		/// </summary>
		protected int m_iSize;
		/// <summary>
		/// Set true by a completed Add, Edit or Remove and false by Cancel, so it reads true when
		/// the table may differ from what ReciverData loaded.
		/// </summary>
		public bool   iFlag;

		/// <summary>
		/// Handed unchanged to each addCrop dialog that Add and Edit open.
		/// </summary>
		public cropData crpData;

		/// <summary>
		/// 필수 디자이너 변수입니다.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CropParafile(cropData iH)
		{
			//
			// Windows Form 디자이너 지원에 필요합니다.
			//
			InitializeComponent();

			digitKeyBoard = new DigitkeyBoard1();
			
			crpData = iH;
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public int iSize
		{
			set {m_iSize = value;}
			get {return m_iSize;}
		}

		public int iCurrent
		{
			set {m_iCurrent = value;}
			get {return m_iCurrent;}
		}

		/// <summary>
		/// Table of 50 rows: field 1 holds sensitivity, 2 feed speed, 3 valve close delay, and 4
		/// and 5 the horizontal and vertical gates; field 6 is not shown in this form.
		/// </summary>
		public string[][]  cropPara;

		/// <summary>
		/// Replaces the table with 50 new 7-field rows of nulls, then copies the given rows in; iCu
		/// must name a filled row when iS is not zero. With iS zero the drop-down stays empty and
		/// the labels keep their designer text.
		/// </summary>
		public void  ReciverData(int  iS, int iCu, string[][] strData)
		{
			m_iSize = iS;
			m_iCurrent = iCu;
			cropPara = new string[50][];

			for (int i=0; i<50; i++)
			{
				cropPara[i] = new string[7];
			}

			if (m_iSize != 0)
				addData(strData);
		}

		/// <summary>
		/// Takes over the caller's row arrays by reference, so more than 50 rows throws. For
		/// example, three rows with m_iSize 3 and m_iCurrent 1 list three names and show row 1.
		/// </summary>
		private void addData(string[][] strData)
		{
			for(int i=0; i< strData.Length; i++)
			{
				cropPara[i] = strData[i];
			}
			
			for (int i=0; i<m_iSize; i++)
			{
				cmbSeedName.Items.Add(cropPara[i][0]);
			}

			// In a DropDownList box, setting Text selects the matching item, which can raise
			// SelectedIndexChanged before the labels below are set.
			cmbSeedName.Text = cropPara[m_iCurrent][0];
			lblnSen.Text     = cropPara[m_iCurrent][1];
			lblnFeedSpeedh.Text = cropPara[m_iCurrent][2];
			lblnValvedTime.Text = cropPara[m_iCurrent][3];
			lblnFeedHori.Text   = cropPara[m_iCurrent][4];
			lblnFeedVer.Text    = cropPara[m_iCurrent][5];
		}

		#region Windows Form 디자이너에서 생성한 코드 
		/// <summary>
		/// 디자이너 지원에 필요한 메서드입니다.
		/// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CropParafile));
			this.cmbSeedName = new System.Windows.Forms.ComboBox();
			this.lblFeedSpeedh = new System.Windows.Forms.Label();
			this.lblSeedName = new System.Windows.Forms.Label();
			this.lblnFeedSpeedh = new System.Windows.Forms.Label();
			this.lblFeedHoriGate = new System.Windows.Forms.Label();
			this.lblFeedVergate = new System.Windows.Forms.Label();
			this.lblnFeedHori = new System.Windows.Forms.Label();
			this.lblnFeedVer = new System.Windows.Forms.Label();
			this.lblnSen = new System.Windows.Forms.Label();
			this.lblSensitivity = new System.Windows.Forms.Label();
			this.btOk = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btEdit = new System.Windows.Forms.Button();
			this.btAdd = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.lblValvedTime = new System.Windows.Forms.Label();
			this.lblnValvedTime = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// cmbSeedName
			// 
			this.cmbSeedName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSeedName.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.cmbSeedName.FormattingEnabled = true;
			this.cmbSeedName.Location = new System.Drawing.Point(264, 34);
			this.cmbSeedName.MaxDropDownItems = 20;
			this.cmbSeedName.Name = "cmbSeedName";
			this.cmbSeedName.Size = new System.Drawing.Size(151, 39);
			this.cmbSeedName.TabIndex = 0;
			this.cmbSeedName.SelectedIndexChanged += new System.EventHandler(this.cmbSeedName_SelectedIndexChanged);
			// 
			// lblFeedSpeedh
			// 
			this.lblFeedSpeedh.AutoSize = true;
			this.lblFeedSpeedh.Location = new System.Drawing.Point(30, 161);
			this.lblFeedSpeedh.Name = "lblFeedSpeedh";
			this.lblFeedSpeedh.Size = new System.Drawing.Size(173, 29);
			this.lblFeedSpeedh.TabIndex = 1;
			this.lblFeedSpeedh.Text = "3. Feed Speed";
			// 
			// lblSeedName
			// 
			this.lblSeedName.AutoSize = true;
			this.lblSeedName.Location = new System.Drawing.Point(30, 37);
			this.lblSeedName.Name = "lblSeedName";
			this.lblSeedName.Size = new System.Drawing.Size(161, 29);
			this.lblSeedName.TabIndex = 2;
			this.lblSeedName.Text = "1.Seed Name";
			// 
			// lblnFeedSpeedh
			// 
			this.lblnFeedSpeedh.AutoSize = true;
			this.lblnFeedSpeedh.Location = new System.Drawing.Point(429, 161);
			this.lblnFeedSpeedh.Name = "lblnFeedSpeedh";
			this.lblnFeedSpeedh.Size = new System.Drawing.Size(79, 29);
			this.lblnFeedSpeedh.TabIndex = 2;
			this.lblnFeedSpeedh.Text = "lable3";
			// 
			// lblFeedHoriGate
			// 
			this.lblFeedHoriGate.AutoSize = true;
			this.lblFeedHoriGate.Location = new System.Drawing.Point(30, 280);
			this.lblFeedHoriGate.Name = "lblFeedHoriGate";
			this.lblFeedHoriGate.Size = new System.Drawing.Size(197, 29);
			this.lblFeedHoriGate.TabIndex = 1;
			this.lblFeedHoriGate.Text = "5. Feed HoriGate";
			// 
			// lblFeedVergate
			// 
			this.lblFeedVergate.AutoSize = true;
			this.lblFeedVergate.Location = new System.Drawing.Point(30, 343);
			this.lblFeedVergate.Name = "lblFeedVergate";
			this.lblFeedVergate.Size = new System.Drawing.Size(189, 29);
			this.lblFeedVergate.TabIndex = 1;
			this.lblFeedVergate.Text = "6. Feed VerGate";
			// 
			// lblnFeedHori
			// 
			this.lblnFeedHori.AutoSize = true;
			this.lblnFeedHori.Location = new System.Drawing.Point(429, 280);
			this.lblnFeedHori.Name = "lblnFeedHori";
			this.lblnFeedHori.Size = new System.Drawing.Size(79, 29);
			this.lblnFeedHori.TabIndex = 6;
			this.lblnFeedHori.Text = "label5";
			// 
			// lblnFeedVer
			// 
			this.lblnFeedVer.AutoSize = true;
			this.lblnFeedVer.Location = new System.Drawing.Point(429, 343);
			this.lblnFeedVer.Name = "lblnFeedVer";
			this.lblnFeedVer.Size = new System.Drawing.Size(79, 29);
			this.lblnFeedVer.TabIndex = 7;
			this.lblnFeedVer.Text = "label6";
			// 
			// lblnSen
			// 
			this.lblnSen.AutoSize = true;
			this.lblnSen.Location = new System.Drawing.Point(429, 101);
			this.lblnSen.Name = "lblnSen";
			this.lblnSen.Size = new System.Drawing.Size(79, 29);
			this.lblnSen.TabIndex = 8;
			this.lblnSen.Text = "label2";
			// 
			// lblSensitivity
			// 
			this.lblSensitivity.AutoSize = true;
			this.lblSensitivity.Location = new System.Drawing.Point(30, 101);
			this.lblSensitivity.Name = "lblSensitivity";
			this.lblSensitivity.Size = new System.Drawing.Size(145, 29);
			this.lblSensitivity.TabIndex = 1;
			this.lblSensitivity.Text = "2. Sensitivity";
			// 
			// btOk
			// 
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.Location = new System.Drawing.Point(57, 470);
			this.btOk.Name = "btOk";
			this.btOk.Size = new System.Drawing.Size(87, 42);
			this.btOk.TabIndex = 4;
			this.btOk.Text = "Ok";
			this.btOk.UseVisualStyleBackColor = true;
			this.btOk.Click += new System.EventHandler(this.btOk_Click);
			// 
			// btCancel
			// 
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(276, 470);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(120, 42);
			this.btCancel.TabIndex = 4;
			this.btCancel.Text = "Cancel";
			this.btCancel.UseVisualStyleBackColor = true;
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// btEdit
			// 
			this.btEdit.Location = new System.Drawing.Point(646, 126);
			this.btEdit.Name = "btEdit";
			this.btEdit.Size = new System.Drawing.Size(97, 42);
			this.btEdit.TabIndex = 4;
			this.btEdit.Text = "Edit";
			this.btEdit.UseVisualStyleBackColor = true;
			this.btEdit.Click += new System.EventHandler(this.btEdit_Click);
			// 
			// btAdd
			// 
			this.btAdd.Location = new System.Drawing.Point(646, 226);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(97, 42);
			this.btAdd.TabIndex = 4;
			this.btAdd.Text = "Add ";
			this.btAdd.UseVisualStyleBackColor = true;
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			// 
			// btRemove
			// 
			this.btRemove.Location = new System.Drawing.Point(598, 322);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(145, 42);
			this.btRemove.TabIndex = 4;
			this.btRemove.Text = "Remove";
			this.btRemove.UseVisualStyleBackColor = true;
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			// 
			// lblValvedTime
			// 
			this.lblValvedTime.AutoSize = true;
			this.lblValvedTime.Location = new System.Drawing.Point(30, 226);
			this.lblValvedTime.Name = "lblValvedTime";
			this.lblValvedTime.Size = new System.Drawing.Size(331, 29);
			this.lblValvedTime.TabIndex = 11;
			this.lblValvedTime.Text = "4. Valve close delay time (ms)";
			// 
			// lblnValvedTime
			// 
			this.lblnValvedTime.AutoSize = true;
			this.lblnValvedTime.Location = new System.Drawing.Point(429, 226);
			this.lblnValvedTime.Name = "lblnValvedTime";
			this.lblnValvedTime.Size = new System.Drawing.Size(79, 29);
			this.lblnValvedTime.TabIndex = 12;
			this.lblnValvedTime.Text = "label4";
			// 
			// CropParafile
			// 
			this.AcceptButton = this.btOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(14F, 29F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(754, 532);
			this.ControlBox = false;
			this.Controls.Add(this.lblnValvedTime);
			this.Controls.Add(this.lblValvedTime);
			this.Controls.Add(this.lblnSen);
			this.Controls.Add(this.lblnFeedVer);
			this.Controls.Add(this.lblnFeedHori);
			this.Controls.Add(this.lblnFeedSpeedh);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.btEdit);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOk);
			this.Controls.Add(this.lblSeedName);
			this.Controls.Add(this.lblSensitivity);
			this.Controls.Add(this.lblFeedVergate);
			this.Controls.Add(this.lblFeedHoriGate);
			this.Controls.Add(this.lblFeedSpeedh);
			this.Controls.Add(this.cmbSeedName);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Margin = new System.Windows.Forms.Padding(6, 7, 6, 7);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CropParafile";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CropParafile";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// SelectedIndex is -1 when nothing is chosen, so that case leaves the view and m_iCurrent
		/// alone.
		/// </summary>
		private void cmbSeedName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int selectedIndex = cmbSeedName.SelectedIndex;
			if (selectedIndex < 0) return;

			m_iCurrent =  selectedIndex;

			lblnFeedSpeedh.Text = cropPara[selectedIndex][2];
			lblnValvedTime.Text = cropPara[m_iCurrent][3];
			lblnFeedHori.Text   = cropPara[m_iCurrent][4];
			lblnFeedVer.Text    = cropPara[m_iCurrent][5];
			lblnSen.Text        = cropPara[m_iCurrent][1];
		}

		private void btOk_Click(object sender, System.EventArgs e)
		{
		}

		private void btAdd_Click(object sender, System.EventArgs e)
		{
			// The table holds 50 rows; with all of them taken no profile can be added.
			if(m_iSize == 50)
			{
				MessageBox.Show("No more items can be added !","Alert");
				return;
			}

			// Edit opens the same dialog with 1 here; Add passes 0.
			addCrop ad = new addCrop(crpData, 0);
				
			ad.tbSeedName.Focus();

			if(ad.ShowDialog(this) == DialogResult.OK)
			{
				// The new row goes into the first empty slot: with m_iSize 3 it fills row 3 and
				// the count becomes 4.
				cropPara[m_iSize] = ad.strCrop;
				cmbSeedName.Items.Add(cropPara[m_iSize][0]);
				cmbSeedName.Text = cropPara[m_iSize][0];

				lblnFeedSpeedh.Text = cropPara[m_iSize][2];
				lblnValvedTime.Text = cropPara[m_iSize][3];
				lblnFeedHori.Text   = cropPara[m_iSize][4];
				lblnFeedVer.Text    = cropPara[m_iSize][5];
				lblnSen.Text        = cropPara[m_iSize][1];

				// Read after Text is set, so it is the index of the item just selected.
				m_iCurrent  = cmbSeedName.SelectedIndex;
				m_iSize++;

				iFlag = true;
			} 
		}

		private void btRemove_Click(object sender, System.EventArgs e)
		{
			// At least one row must remain.
			if(m_iSize <= 1)
				MessageBox.Show("Last item can not be removed !","Alert");
			else
			{
				if(MessageBox.Show("Are you sure you want to Remove ?","Caution", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					string tempName = cmbSeedName.Text;

					// Shifts every row after the current one up by one; row 49 then refers to the
					// same array as row 48, so row 49 gets an array of its own before it is cleared.
					for(int i=0; i<(49-m_iCurrent); i++)
					{
						// With m_iCurrent 2 the loop runs 47 times and j goes from 2 to 48.
						int j = i + m_iCurrent;
						cropPara[j] = cropPara[j+1];
					}

					cropPara[49] = new string[7];
					// Only fields 0 to 4 of the freed row become empty strings; fields 5 and 6
					// stay null.
					for (int i=0; i<5; i++)
						cropPara[49][i] = "";

					m_iSize--;
					// The item is found by the saved name, and the view then returns to row 0.
					cmbSeedName.Items.Remove(tempName);
					cmbSeedName.Text = cropPara[0][0];
					m_iCurrent  = 0;

					lblnFeedSpeedh.Text = cropPara[0][2];
					lblnValvedTime.Text = cropPara[m_iCurrent][3];
					lblnFeedHori.Text = cropPara[m_iCurrent][4];
					lblnFeedVer.Text = cropPara[m_iCurrent][5];
					lblnSen.Text = cropPara[m_iCurrent][1];
					
					iFlag = true;
				}
				
			}
		}

		/// <summary>
		/// The button's Cancel DialogResult closes the form; this clears iFlag even after changes
		/// were made.
		/// </summary>
		private void btCancel_Click(object sender, System.EventArgs e)
		{
			iFlag = false;
		}

		private void btEdit_Click(object sender, System.EventArgs e)
		{
			addCrop ed = new addCrop(crpData, 1);
			ed.Text = "Edit Crop";

			// Fields 0 to 5 go to the editor and its array takes the current row's place; the editor
			// locks the name box, so the name of the row never changes.
			for (int i=0; i<6; i++)
				ed.strCrop[i] =  cropPara[m_iCurrent][i];
				
			ed.setPara(1);

			if(ed.ShowDialog(this) == DialogResult.OK)
			{
				// On OK the editor's array becomes the current row, and its fields 1 to 5 refresh
				// the labels.
				cropPara[m_iCurrent] = ed.strCrop;

				lblnFeedSpeedh.Text = ed.strCrop[2];
				lblnValvedTime.Text = ed.strCrop[3];
				lblnFeedHori.Text   = ed.strCrop[4];
				lblnFeedVer.Text    = ed.strCrop[5];
				lblnSen.Text        = ed.strCrop[1];

				for (int i=1; i<6; i++)
					cropPara[m_iCurrent][i] = ed.strCrop[i];

				iFlag = true;
			} 
		}
	}
}
