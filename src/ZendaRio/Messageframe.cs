/*
 * Shows a fixed-layout message window whose layout depends on the constructor used. Three strings
 * give a red first line and a single Exit button. Two strings give two centred lines with Yes and
 * No. One string is split over two centred lines with a single Exit button. Each constructor runs
 * InitializeComponent first, then overwrites label text, positions and button state from its
 * arguments. Fclose wraps closeFrame, and Dispose releases components before the base form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZendaRio
{
    public class Messageframe : Form
    {
        public delegate void closeFrameDelegate();
        /// <summary>
        /// Bound to closeFrame in every constructor, so invoking it closes this form.
        /// </summary>
        public closeFrameDelegate Fclose;
        private Button btYes;
        private Button btNo;
        protected int msgMode;
        private Label label3;
        private Label label2;
        private Label label1;
        private Container components;

        /// <summary>
        /// Puts strMsg1 on a red label1 and shows only btYes, relabelled Exit; its DialogResult.Yes
        /// is what ShowDialog returns when it is pressed.
        /// </summary>
        public Messageframe(string strMsg1, string strMsg2, string strMsg3)
        {
            // built stays false if anything throws before the end of the try, so the half-built
            // form is disposed before the exception propagates.
            bool built = false;
            try
            {
                this.InitializeComponent();
                this.Fclose = new closeFrameDelegate(this.closeFrame);
                this.label1.Text = strMsg1;
                this.label1.BackColor = Color.Red;
                this.label2.Text = strMsg2;
                string substring;                
                // Only the first 35 characters of strMsg2 stay on label2, and the rest moves to
                // the front of label3. E.g. a 40-character strMsg2 leaves 35 on label2, and label3
                // becomes the last 5 characters, ". " and strMsg3. A null strMsg2 throws here.
                if (strMsg2.Length > 35)
                {
                    string visibleString = strMsg2.Substring(0, 35);
                    substring = strMsg2.Substring(35);
                    this.label2.Text = visibleString;
                    this.label3.Text = substring + ". " + strMsg3;
                }
                else
                {
                    this.label3.Text = strMsg3;
                }
                this.btNo.Enabled = false;
                this.btNo.Visible = false;
                this.btYes.Text = "Exit";
                this.btYes.Location = new Point(220, 190);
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

        /// <summary>
        /// Shows both lines with Yes and No visible; No is also the CancelButton, so Esc returns
        /// No.
        /// </summary>
        public Messageframe(string strMsg1, string strMsg2)
        {
            bool built = false;
            try
            {
                this.InitializeComponent();
                this.Fclose = new closeFrameDelegate(this.closeFrame);
                this.label1.Text = strMsg1;
                this.label2.Text = strMsg2;
                int length = this.label1.Text.Length;
                // Centres by estimating 8 pixels per character plus 8, then shifts 32 left. E.g. a
                // 10-character text is estimated at 88 pixels; if Size.Width were 760, its left
                // edge is (760 - 88) / 2 - 32 = 304.
                int left1 = (base.Size.Width - ((length * 8) + 8)) / 2;
                this.label1.Location = new Point(left1 - 32, 70);
                int length2 = this.label2.Text.Length;
                int left2 = (base.Size.Width - ((length2 * 8) + 8)) / 2;
                this.label2.Location = new Point(left2 - 32, 130);
                this.btNo.Enabled = true;
                this.btNo.Visible = true;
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

        /// <summary>
        /// Splits strMsg1 at 35 characters over label1 and label2, centring each at an estimated 20
        /// pixels per character.
        /// </summary>
        public Messageframe(string strMsg1)
        {
            bool built = false;
            try
            {
                this.InitializeComponent();
                this.Fclose = new closeFrameDelegate(this.closeFrame);
                this.label1.Text = strMsg1;
                string visibleString1, visibleString2;
                if (strMsg1.Length > 35)
                {
                    visibleString1 = strMsg1.Substring(0, 35);
                    visibleString2 = strMsg1.Substring(35);
                    this.label1.Text = visibleString1;
                    int length1 = this.label1.Text.Length;
                    // E.g. a 50-character message puts 35 characters on label1, estimated at 700
                    // pixels, and 15 on label2 at y 110, estimated at 300; with Size.Width 760
                    // they start at x 30 and 230.
                    int left1 = (base.Size.Width - (length1 * 20)) / 2;
                    this.label1.Location = new Point(left1, 70);
                    this.label2.Text = visibleString2;
                    int length2 = this.label2.Text.Length;
                    int left2 = (base.Size.Width - (length2 * 20)) / 2;
                    this.label2.Location = new Point(left2, 110);
                }
                else
                {
                    int length = this.label1.Text.Length;
                    int left = (base.Size.Width - (length * 20)) / 2;
                    this.label1.Location = new Point(left, 70);
                }
                this.btNo.Enabled = false;
                this.btNo.Visible = false;
                this.btYes.Text = "Exit";
                this.btYes.Location = new Point(150, 170);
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

        /// <summary>
        /// Recentres all three labels at y 32, 90 and 140 from their current text, using the
        /// 8-pixels-per-character estimate; only label1 adds the extra 8. Call it after the labels
        /// are filled.
        /// </summary>
        public void lbLocation()
        {
            int length = this.label1.Text.Length;
            int left1 = (base.Size.Width - ((length * 8) + 8)) / 2;
            this.label1.Location = new Point(left1 - 32, 32);
            int length2 = this.label2.Text.Length;
            int left2 = (base.Size.Width - (length2 * 8)) / 2;
            this.label2.Location = new Point(left2 - 32, 90);
            int length3 = this.label3.Text.Length;
            int left3 = (base.Size.Width - (length3 * 8)) / 2;
            this.label3.Location = new Point(left3 - 32, 140);
        }

        private void disposeComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        public void closeFrame()
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Messageframe));
            this.btYes = new System.Windows.Forms.Button();
            this.btNo = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btYes
            // 
            this.btYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btYes.Location = new System.Drawing.Point(165, 235);
            this.btYes.Margin = new System.Windows.Forms.Padding(4);
            this.btYes.Name = "btYes";
            this.btYes.Size = new System.Drawing.Size(126, 55);
            this.btYes.TabIndex = 3;
            this.btYes.Text = "Yes";
            this.btYes.UseVisualStyleBackColor = true;
            this.btYes.Click += new System.EventHandler(this.btYes_Click);
            // 
            // btNo
            // 
            this.btNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btNo.Location = new System.Drawing.Point(415, 235);
            this.btNo.Margin = new System.Windows.Forms.Padding(4);
            this.btNo.Name = "btNo";
            this.btNo.Size = new System.Drawing.Size(132, 55);
            this.btNo.TabIndex = 4;
            this.btNo.Text = "No";
            this.btNo.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.BlueViolet;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(39, 151);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(0, 26);
            this.label3.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.BlueViolet;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(39, 98);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(0, 26);
            this.label2.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.BlueViolet;
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(39, 45);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 26);
            this.label1.TabIndex = 0;
            this.label1.Click += new System.EventHandler(this.label1_Click);
            // 
            // Messageframe
            // 
            this.AcceptButton = this.btYes;
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.btNo;
            this.ClientSize = new System.Drawing.Size(742, 328);
            this.ControlBox = false;
            this.Controls.Add(this.btNo);
            this.Controls.Add(this.btYes);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(10, 9, 10, 9);
            this.MinimizeBox = false;
            this.Name = "Messageframe";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MessageFrame";
            this.Load += new System.EventHandler(this.Messageframe_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        private void label1_Click(object sender, EventArgs e)
        {
        }

        private void btYes_Click(object sender, EventArgs e)
        {
        }

        private void Messageframe_Load(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// With disposing true, components are released first and the base form is disposed in
        /// finally, so the base form is still disposed if releasing components throws; with false,
        /// only the base form is disposed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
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
}
