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
				int num = value;
				lblnValveclose.Text = num.ToString();
			}
		}

		public CounterFormat(cropData sp)
		{
			bool flag = false;
			try
			{
				this.InitializeComponent();
				this.delayStatus = false;
				this.spData = sp;
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		private void DisposeComponents()
		{
			global::System.ComponentModel.Container container = this.components;
			if (container != null)
			{
				container.Dispose();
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
			global::System.Windows.Forms.Padding padding = default(global::System.Windows.Forms.Padding);
			global::System.Drawing.Size size = default(global::System.Drawing.Size);
			global::System.Drawing.SizeF sizeF = default(global::System.Drawing.SizeF);
			global::System.Drawing.Size size2 = default(global::System.Drawing.Size);
			global::System.Drawing.Point point = default(global::System.Drawing.Point);
			global::System.Drawing.Color backColor = default(global::System.Drawing.Color);
			global::System.Drawing.Size size3 = default(global::System.Drawing.Size);
			global::System.Drawing.Point point2 = default(global::System.Drawing.Point);
			global::System.Drawing.Size size4 = default(global::System.Drawing.Size);
			global::System.Drawing.Point point3 = default(global::System.Drawing.Point);
			global::System.Drawing.Size size5 = default(global::System.Drawing.Size);
			global::System.Drawing.Point point4 = default(global::System.Drawing.Point);
			global::System.Drawing.Size size6 = default(global::System.Drawing.Size);
			global::System.ComponentModel.ComponentResourceManager componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(global::ZendaRio.CounterFormat));
			this.btnOk = new global::System.Windows.Forms.Button();
			this.btnCancel = new global::System.Windows.Forms.Button();
			this.lblValveclose = new global::System.Windows.Forms.Label();
			this.label1 = new global::System.Windows.Forms.Label();
			this.lblnValveclose = new global::System.Windows.Forms.Label();
			this.SuspendLayout();
			this.btnOk.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			point4 = new global::System.Drawing.Point(64, 136);
			this.btnOk.Location = point4;
			this.btnOk.Name = "btnOk";
			size6 = new global::System.Drawing.Size(75, 40);
			this.btnOk.Size = size6;
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new global::System.EventHandler(btnOk_Click);
			this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			point3 = new global::System.Drawing.Point(269, 136);
			this.btnCancel.Location = point3;
			this.btnCancel.Name = "btnCancel";
			size5 = new global::System.Drawing.Size(116, 40);
			this.btnCancel.Size = size5;
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.lblValveclose.AutoSize = true;
			point2 = new global::System.Drawing.Point(14, 54);
			this.lblValveclose.Location = point2;
			this.lblValveclose.Name = "lblValveclose";
			size4 = new global::System.Drawing.Size(220, 31);
			this.lblValveclose.Size = size4;
			this.lblValveclose.TabIndex = 7;
			this.lblValveclose.Text = "Valve delay time:";
			this.label1.AutoSize = true;
			point = new global::System.Drawing.Point(388, 57);
			this.label1.Location = point;
			this.label1.Name = "label1";
			size3 = new global::System.Drawing.Size(50, 31);
			this.label1.Size = size3;
			this.label1.TabIndex = 9;
			this.label1.Text = "ms";
			backColor = global::System.Drawing.SystemColors.Control;
			this.lblnValveclose.BackColor = backColor;
			this.lblnValveclose.BorderStyle = global::System.Windows.Forms.BorderStyle.FixedSingle;
			point2 = new global::System.Drawing.Point(278, 58);
			this.lblnValveclose.Location = point2;
			this.lblnValveclose.Name = "lblnValveclose";
			size2 = new global::System.Drawing.Size(80, 30);
			this.lblnValveclose.Size = size2;
			this.lblnValveclose.TabIndex = 10;
			this.lblnValveclose.Text = "label2";
			this.lblnValveclose.Click += new global::System.EventHandler(lblnValveclose_Click);
			this.AcceptButton = this.btnOk;
			sizeF = new global::System.Drawing.SizeF(96f, 96f);
			this.AutoScaleDimensions = sizeF;
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImage = (global::System.Drawing.Image)componentResourceManager.GetObject("$this.BackgroundImage");
			this.CancelButton = this.btnCancel;
			size = new global::System.Drawing.Size(467, 198);
			this.ClientSize = size;
			this.ControlBox = false;
			this.Controls.Add(this.lblnValveclose);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblValveclose);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 20.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
			this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
			padding = new global::System.Windows.Forms.Padding(8, 7, 8, 7);
			this.Margin = padding;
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
			DigitkeyBoard1 digitkeyBoard2 = null;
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
						digitkeyBoard2 = new DigitkeyBoard1();
						digitkeyBoard2.iupLimit = 1000;
						digitkeyBoard2.ilowLimit = 10;
						digitkeyBoard2.labelENTRY.Text = this.lblValveclose.Text;
						int num = valveClose;
						digitkeyBoard2.textBoxNum = num.ToString();
						if (digitkeyBoard2.ShowDialog(this) == DialogResult.OK)
						{
							if (int.Parse(digitkeyBoard2.textBoxNum) < 10)
							{
								throw new Exception("Invalid number, Minimum number is 10 ms !");
							}
							this.delayStatus = true;
							valveClose = int.Parse(digitkeyBoard2.textBoxNum);
						}
						else
						{
							this.delayStatus = false;
						}
					}
					else
					{
						Exception ex = new Exception("Wrong Authorized Code");
						throw ex;
					}
				}
				else
				{
					digitkeyBoard = new DigitkeyBoard1();
					digitkeyBoard.iupLimit = 1000;
					digitkeyBoard.ilowLimit = 10;
					digitkeyBoard.labelENTRY.Text = this.lblValveclose.Text;
					int num2 = valveClose;
					digitkeyBoard.textBoxNum = num2.ToString();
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
			catch (Exception ex2)
			{
				Exception ex3 = ex2;
				new Messageframe(ex3.Message).ShowDialog();
			}
			finally
			{
				if (digitkeyBoard != null)
					digitkeyBoard.Dispose();
				if (digitkeyBoard2 != null)
					digitkeyBoard2.Dispose();
			}
		}
	}
}
