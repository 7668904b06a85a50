namespace ZendaRio
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	
	
	public class CounterFormat : global::System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblValveclose;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.Label lblnValveclose;

		protected cropData spData;

		private System.Windows.Forms.Button btnOk;

		private System.Windows.Forms.Button btnCancel;

		public bool delayStatus;

		private System.ComponentModel.Container components;

		public int valveClose
		{
			get
			{
				return int.Parse(lblnValveclose.Text);
			}
			set
			{
				lblnValveclose.Text = value.ToString();
			}
		}

		public CounterFormat(cropData sp)
		{
			bool built = false;
			try
			{
				this.InitializeComponent();
				this.delayStatus = false;
				this.spData = sp;
				built = true;
			}
			finally
			{
				if (!built)
				{
					base.Dispose(true);
				}
			}
		}

		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(global::ZendaRio.CounterFormat));
			this.btnOk = new global::System.Windows.Forms.Button();
			this.btnCancel = new global::System.Windows.Forms.Button();
			this.lblValveclose = new global::System.Windows.Forms.Label();
			this.label1 = new global::System.Windows.Forms.Label();
			this.lblnValveclose = new global::System.Windows.Forms.Label();
			this.SuspendLayout();
			this.btnOk.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new global::System.Drawing.Point(64, 136);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new global::System.Drawing.Size(75, 40);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new global::System.EventHandler(btnOk_Click);
			this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new global::System.Drawing.Point(269, 136);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new global::System.Drawing.Size(116, 40);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.lblValveclose.AutoSize = true;
			this.lblValveclose.Location = new global::System.Drawing.Point(14, 54);
			this.lblValveclose.Name = "lblValveclose";
			this.lblValveclose.Size = new global::System.Drawing.Size(220, 31);
			this.lblValveclose.TabIndex = 7;
			this.lblValveclose.Text = "Valve delay time:";
			this.label1.AutoSize = true;
			this.label1.Location = new global::System.Drawing.Point(388, 57);
			this.label1.Name = "label1";
			this.label1.Size = new global::System.Drawing.Size(50, 31);
			this.label1.TabIndex = 9;
			this.label1.Text = "ms";
			this.lblnValveclose.BackColor = global::System.Drawing.SystemColors.Control;
			this.lblnValveclose.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblnValveclose.Location = new global::System.Drawing.Point(278, 58);
			this.lblnValveclose.Name = "lblnValveclose";
			this.lblnValveclose.Size = new global::System.Drawing.Size(80, 30);
			this.lblnValveclose.TabIndex = 10;
			this.lblnValveclose.Text = "label2";
			this.lblnValveclose.Click += new global::System.EventHandler(lblnValveclose_Click);
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImage = (global::System.Drawing.Image)componentResourceManager.GetObject("$this.BackgroundImage");
			this.CancelButton = this.btnCancel;
			this.ClientSize = new global::System.Drawing.Size(467, 198);
			this.ControlBox = false;
			this.Controls.Add(this.lblnValveclose);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblValveclose);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 20.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
			this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new global::System.Windows.Forms.Padding(8, 7, 8, 7);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CounterFormat";
			this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Valve action frame";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			if (this.delayStatus)
			{
				valveClose = int.Parse(this.lblnValveclose.Text);
			}
		}

		private void lblnValveclose_Click(object sender, EventArgs e)
		{
			DigitkeyBoard1 digitkeyBoard = null;
			DigitkeyBoard1 keyboardAfterCode = null;
			digitkeyBoard = null;
			try
			{
				if (!this.spData.isAutho())
				{
					authoDialog authoDialog = new authoDialog();
					if (authoDialog.ShowDialog(this) != DialogResult.OK)
					{
						authoDialog.Dispose();
						return;
					}
					cropData.authoCode_input = authoDialog.authoCode;
					authoDialog.Dispose();
					if (this.spData.isAutho())
					{
						keyboardAfterCode = new DigitkeyBoard1();
						keyboardAfterCode.iupLimit = 1000;
						keyboardAfterCode.ilowLimit = 10;
						keyboardAfterCode.labelENTRY.Text = this.lblValveclose.Text;
						keyboardAfterCode.textBoxNum = valveClose.ToString();
						if (keyboardAfterCode.ShowDialog(this) == DialogResult.OK)
						{
							if (int.Parse(keyboardAfterCode.textBoxNum) < 10)
							{
								throw new Exception("Invalid number, Minimum number is 10 ms !");
							}
							this.delayStatus = true;
							valveClose = int.Parse(keyboardAfterCode.textBoxNum);
						}
						else
						{
							this.delayStatus = false;
						}
					}
					else
					{
						throw new Exception("Wrong Authorized Code");
					}
				}
				else
				{
					digitkeyBoard = new DigitkeyBoard1();
					digitkeyBoard.iupLimit = 1000;
					digitkeyBoard.ilowLimit = 10;
					digitkeyBoard.labelENTRY.Text = this.lblValveclose.Text;
					digitkeyBoard.textBoxNum = valveClose.ToString();
					if (digitkeyBoard.ShowDialog(this) == DialogResult.OK)
					{
						if (int.Parse(digitkeyBoard.textBoxNum) < 10)
						{
							throw new Exception("Invalid number, Minimum number is 10 ms !");
						}
						this.delayStatus = true;
						valveClose = int.Parse(digitkeyBoard.textBoxNum);
					}
					else
					{
						this.delayStatus = false;
					}
				}
			}
			catch (Exception ex)
			{
				new Messageframe(ex.Message).ShowDialog();
			}
			finally
			{
				if (digitkeyBoard != null)
					digitkeyBoard.Dispose();
				if (keyboardAfterCode != null)
					keyboardAfterCode.Dispose();
			}
		}
	}
}
