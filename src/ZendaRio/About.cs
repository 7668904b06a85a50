using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public class About : Form
    {
        private Label lblName;
        private Label lblVersion;
        private Button btOK;
        private Container components = null;

        public About()
        {
            this.InitializeComponent();
            this.lblName.Text = Application.ProductName;
            this.lblVersion.Text = "Version " + typeof(About).Assembly.GetName().Version;
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.lblVersion = new Label();
            this.btOK = new Button();
            base.SuspendLayout();
            this.lblName.Location = new Point(30, 30);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(400, 35);
            this.lblName.TabIndex = 0;
            this.lblName.TextAlign = ContentAlignment.MiddleCenter;
            this.lblVersion.Location = new Point(30, 80);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new Size(400, 35);
            this.lblVersion.TabIndex = 1;
            this.lblVersion.TextAlign = ContentAlignment.MiddleCenter;
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(180, 140);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(100, 45);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "Ok";
            this.btOK.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.CancelButton = this.btOK;
            base.ClientSize = new Size(460, 210);
            base.ControlBox = false;
            base.Controls.Add(this.btOK);
            base.Controls.Add(this.lblVersion);
            base.Controls.Add(this.lblName);
            base.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "About";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Text = "About";
            base.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
