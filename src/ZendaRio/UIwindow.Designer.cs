using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public partial class sampleready : global::System.Windows.Forms.Form
    {
        private TextBox tbPacket;
        private Label lblPacketCode;
        private Label lblSAMPLEREADY;
        private Label lblOPTION;
        private Container components;

		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::ZendaRio.sampleready));
			this.lblSAMPLEREADY = new global::System.Windows.Forms.Label();
			this.lblOPTION = new global::System.Windows.Forms.Label();
			this.tbPacket = new global::System.Windows.Forms.TextBox();
			this.lblPacketCode = new global::System.Windows.Forms.Label();
			base.SuspendLayout();
			this.lblSAMPLEREADY.AutoSize = true;
			this.lblSAMPLEREADY.BackColor = global::System.Drawing.Color.Red;
			this.lblSAMPLEREADY.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 36f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			this.lblSAMPLEREADY.ForeColor = global::System.Drawing.SystemColors.WindowText;
			this.lblSAMPLEREADY.Location = new global::System.Drawing.Point(81, 51);
			this.lblSAMPLEREADY.Name = "lblSAMPLEREADY";
			this.lblSAMPLEREADY.Size = new global::System.Drawing.Size(380, 55);
			this.lblSAMPLEREADY.TabIndex = 0;
			this.lblSAMPLEREADY.Text = "Sample Ready !";
			this.lblOPTION.AutoSize = true;
			this.lblOPTION.BackColor = global::System.Drawing.Color.GreenYellow;
			this.lblOPTION.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 18f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			this.lblOPTION.Location = new global::System.Drawing.Point(100, 141);
			this.lblOPTION.Name = "lblOPTION";
			this.lblOPTION.Size = new global::System.Drawing.Size(0, 29);
			this.lblOPTION.TabIndex = 1;
			this.tbPacket.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 18f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			this.tbPacket.Location = new global::System.Drawing.Point(257, 160);
			this.tbPacket.Name = "tbPacket";
			this.tbPacket.Size = new global::System.Drawing.Size(249, 35);
			this.tbPacket.TabIndex = 2;
			this.lblPacketCode.AutoSize = true;
			this.lblPacketCode.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 18f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			this.lblPacketCode.Location = new global::System.Drawing.Point(43, 163);
			this.lblPacketCode.Name = "lblPacketCode";
			this.lblPacketCode.Size = new global::System.Drawing.Size(176, 29);
			this.lblPacketCode.TabIndex = 3;
			this.lblPacketCode.Text = "Packet Code :";
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(96f, 96f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
			base.ClientSize = new global::System.Drawing.Size(529, 212);
			base.Controls.Add(this.lblPacketCode);
			base.Controls.Add(this.tbPacket);
			base.Controls.Add(this.lblOPTION);
			base.Controls.Add(this.lblSAMPLEREADY);
			this.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 24f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			base.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Margin = new global::System.Windows.Forms.Padding(10, 9, 10, 9);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "sampleready";
			base.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Sample Ready";
			base.FormClosed += new global::System.Windows.Forms.FormClosedEventHandler(this.sampleready_FormClosed);
			base.ResumeLayout(false);
			base.PerformLayout();
		}
        private void disposeComponents()
        {
			if (this.components != null)
			{
				this.components.Dispose();
			}
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.disposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
    partial class Remote
    {
		private void disposeComponents()
		{

			if (this.components != null)
			{
				this.components.Dispose();
			}
		}
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.disposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
		private void InitializeComponent()
		{
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(global::ZendaRio.Remote));
			this.label1 = new global::System.Windows.Forms.Label();
			this.button1 = new global::System.Windows.Forms.Button();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 15.75f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
			this.label1.Location = new global::System.Drawing.Point(30, 40);
			this.label1.Name = "label1";
			this.label1.Size = new global::System.Drawing.Size(0, 25);
			this.label1.TabIndex = 0;
			this.label1.Text = this.strLabel;
			this.label1.Click += new global::System.EventHandler(this.label1_Click);
			this.button1.BackColor = global::System.Drawing.SystemColors.GradientActiveCaption;
			this.button1.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			this.button1.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 15.75f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
			this.button1.Location = new global::System.Drawing.Point(80, 100);
			this.button1.Name = "button1";
			this.button1.Size = new global::System.Drawing.Size(107, 34);
			this.button1.TabIndex = 1;
			this.button1.Text = "Cancel";
			this.button1.UseVisualStyleBackColor = false;
			this.button1.Click += new global::System.EventHandler(this.button1_Click);
			base.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = (global::System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
			base.ClientSize = new global::System.Drawing.Size(300, 150);
			base.Controls.Add(this.button1);
			base.Controls.Add(this.label1);
			base.Name = "Remote";
			this.Text = "Remote";
			base.Load += new global::System.EventHandler(this.Remote_Load);
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void label1_Click(object sender, EventArgs e)
        {

        }

        private void Remote_Load(object sender, EventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {

        }
    }
}
