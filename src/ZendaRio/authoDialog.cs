/*
 * Collects an authorisation code through an on-screen keyboard. Clicking the highlighted
 * lblnauthoBox opens a Keyboard dialog prompted with sLabel, stores the returned text in authoCode
 * and shows one asterisk per character. OK starts disabled and is enabled only after a non-empty
 * code comes back, so a caller whose ShowDialog returns DialogResult.OK can then read authoCode.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace ZendaRio
{
    public class authoDialog : Form
    {
        private Label label1;
        private Button btauthoOK;
        private Button btauthoCancel;
        public string authoCode;
        public string Counter_Ser;
        public bool bDelimit;
        private Label lblWarning2;
        private Label lblWarning1;
        public Label lblnauthoBox;
        /// <summary>
        /// Prompt copied into the keyboard's lblEntry on each click; the constructor sets it, and
        /// callers may change it before the box is clicked.
        /// </summary>
        public string sLabel;
        private Container components;

        public authoDialog()
        {
            bool built = false;
            try
            {
                this.InitializeComponent();
                this.sLabel = "Authorized Code :";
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

        private void disposeComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(authoDialog));
            this.label1 = new Label();
            this.btauthoOK = new Button();
            this.btauthoCancel = new Button();
            this.lblWarning2 = new Label();
            this.lblWarning1 = new Label();
            this.lblnauthoBox = new Label();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(55, 60);
            this.label1.Name = "label1";
            this.label1.Size = new Size(178, 25);
            this.label1.TabIndex = 0;
            this.label1.Text = "Authorized Code:";
            this.btauthoOK.DialogResult = DialogResult.OK;
            this.btauthoOK.Enabled = false;
            this.btauthoOK.Location = new Point(85, 132);
            this.btauthoOK.Name = "btauthoOK";
            this.btauthoOK.Size = new Size(75, 35);
            this.btauthoOK.TabIndex = 2;
            this.btauthoOK.Text = "Ok";
            this.btauthoOK.UseVisualStyleBackColor = true;
            this.btauthoOK.Click += new EventHandler(this.btauthoOK_Click);
            this.btauthoCancel.DialogResult = DialogResult.Cancel;
            this.btauthoCancel.Location = new Point(285, 132);
            this.btauthoCancel.Name = "btauthoCancel";
            this.btauthoCancel.Size = new Size(95, 35);
            this.btauthoCancel.TabIndex = 3;
            this.btauthoCancel.Text = "Cancel";
            this.btauthoCancel.UseVisualStyleBackColor = true;
            this.lblWarning2.Location = new Point(0, 0);
            this.lblWarning2.Name = "lblWarning2";
            this.lblWarning2.Size = new Size(100, 23);
            this.lblWarning2.TabIndex = 0;
            this.lblWarning2.Visible = false;
            this.lblWarning1.Location = new Point(0, 0);
            this.lblWarning1.Name = "lblWarning1";
            this.lblWarning1.Size = new Size(100, 23);
            this.lblWarning1.TabIndex = 1;
            this.lblWarning1.Visible = false;
            this.lblnauthoBox.BackColor = SystemColors.Highlight;
            this.lblnauthoBox.Location = new Point(269, 55);
            this.lblnauthoBox.Name = "lblnauthoBox";
            this.lblnauthoBox.Size = new Size(160, 30);
            this.lblnauthoBox.TabIndex = 4;
            this.lblnauthoBox.Click += new EventHandler(this.lblnAuthobx_Click);
            base.AcceptButton = this.btauthoOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.BackgroundImage = (Image)resources.GetObject("$this.BackgroundImage");
            base.CancelButton = this.btauthoCancel;
            base.ClientSize = new Size(472, 196);
            base.ControlBox = false;
            base.Controls.Add(this.lblnauthoBox);
            base.Controls.Add(this.lblWarning2);
            base.Controls.Add(this.lblWarning1);
            base.Controls.Add(this.btauthoCancel);
            base.Controls.Add(this.btauthoOK);
            base.Controls.Add(this.label1);
            base.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "authoDialog";
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Authorize Code";
            base.TopMost = true;
            base.Load += new EventHandler(this.authoDialog_Load);
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        private void btauthoOK_Click(object sender, EventArgs e)
        {
        }

        private void lblnAuthobx_Click(object sender, EventArgs e)
        {
            Keyboard keyboard = new Keyboard();
            keyboard.bAuth = true;
            keyboard.lblEntry.Text = this.sLabel;
            // Any result other than OK clears the asterisks and disables OK, while authoCode keeps
            // whatever it held before.
            if (keyboard.ShowDialog() == DialogResult.OK)
            {
                this.authoCode = keyboard.textBoxNum;
                if (this.authoCode == "")
                {
                    this.btauthoOK.Enabled = false;
                }
                else
                {
                    this.btauthoOK.Enabled = true;
                    int count = 0;
                    // Shows one asterisk per character in place of an earlier mask; the actual
                    // code is kept only in authoCode.
                    this.lblnauthoBox.Text = "";
                    // The do-while body runs at least once; here authoCode is non-empty, so the
                    // asterisk count matches its length, e.g. "1234" gives "****".
                    do
                    {
                        this.lblnauthoBox.Text = this.lblnauthoBox.Text + "*";
                        count++;
                    }
                    while (count < this.authoCode.Length);
                }
            }
            else
            {
                this.lblnauthoBox.Text = "";
                this.lblnauthoBox.Focus();
                this.btauthoOK.Enabled = false;
            }
            // A new Keyboard is created and disposed on every click.
            keyboard.Dispose();
        }

        private void authoDialog_Load(object sender, EventArgs e)
        {
        }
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
