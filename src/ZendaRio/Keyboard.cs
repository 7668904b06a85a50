/*
 * Provides an on-screen keyboard. The constructor adds a 4×10 grid of character keys, all wired to
 * key_Click. Each editing handler changes textBoxNum and then calls showEntry to redraw the
 * display label. The display is masked when bAuth is set. OK closes the dialog through its
 * DialogResult, and the caller then reads textBoxNum.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Modal on-screen text keyboard. The typed text is in textBoxNum; bAuth shows it masked.
    /// </summary>
    public class Keyboard : Form
    {
        public Label lblEntry;
        private Label lblnEntry;
        private Button keySpace;
        private Button keyBack;
        private Button keyClear;
        private Button keyOK;
        private Button keyCancel;
        /// <summary>
        /// Always holds the raw text, even when bAuth masks the display.
        /// </summary>
        public string textBoxNum = "";
        public bool bAuth;
        private System.ComponentModel.Container components = null;

        public Keyboard()
        {
            InitializeComponent();
            string[] rows = { "1234567890", "QWERTYUIOP", "ASDFGHJKL-", "ZXCVBNM._/" };
            for (int r = 0; r < rows.Length; r++)
            {
                for (int c = 0; c < rows[r].Length; c++)
                {
                    Button key = new Button();
                    // Keys are 50 px with a 4 px gap, giving a 54 px step. For 'F' (row 2, column
                    // 3) the position is x=12+162=174 and y=96+108=204. The last row ends at
                    // y=308, just above the Space row at 312.
                    key.Location = new Point(12 + c * 54, 96 + r * 54);
                    key.Size = new Size(50, 50);
                    // The label is exactly what key_Click appends, so the caption is the typed
                    // value.
                    key.Text = rows[r][c].ToString();
                    key.UseVisualStyleBackColor = true;
                    key.Click += new EventHandler(this.key_Click);
                    this.Controls.Add(key);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblEntry = new System.Windows.Forms.Label();
            this.lblnEntry = new System.Windows.Forms.Label();
            this.keySpace = new System.Windows.Forms.Button();
            this.keyBack = new System.Windows.Forms.Button();
            this.keyClear = new System.Windows.Forms.Button();
            this.keyOK = new System.Windows.Forms.Button();
            this.keyCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblEntry
            // 
            this.lblEntry.AutoSize = true;
            this.lblEntry.Location = new System.Drawing.Point(12, 12);
            this.lblEntry.Name = "lblEntry";
            this.lblEntry.Size = new System.Drawing.Size(66, 25);
            this.lblEntry.TabIndex = 0;
            this.lblEntry.Text = "Label";
            // 
            // lblnEntry
            // 
            this.lblnEntry.BackColor = System.Drawing.SystemColors.Window;
            this.lblnEntry.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblnEntry.Location = new System.Drawing.Point(12, 48);
            this.lblnEntry.Name = "lblnEntry";
            this.lblnEntry.Size = new System.Drawing.Size(536, 36);
            this.lblnEntry.TabIndex = 1;
            this.lblnEntry.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // keySpace
            // 
            this.keySpace.Location = new System.Drawing.Point(12, 312);
            this.keySpace.Name = "keySpace";
            this.keySpace.Size = new System.Drawing.Size(158, 50);
            this.keySpace.TabIndex = 2;
            this.keySpace.Text = "Space";
            this.keySpace.UseVisualStyleBackColor = true;
            this.keySpace.Click += new System.EventHandler(this.keySpace_Click);
            // 
            // keyBack
            // 
            this.keyBack.Location = new System.Drawing.Point(174, 312);
            this.keyBack.Name = "keyBack";
            this.keyBack.Size = new System.Drawing.Size(104, 50);
            this.keyBack.TabIndex = 3;
            this.keyBack.Text = "Back";
            this.keyBack.UseVisualStyleBackColor = true;
            this.keyBack.Click += new System.EventHandler(this.keyBack_Click);
            // 
            // keyClear
            // 
            this.keyClear.Location = new System.Drawing.Point(282, 312);
            this.keyClear.Name = "keyClear";
            this.keyClear.Size = new System.Drawing.Size(104, 50);
            this.keyClear.TabIndex = 4;
            this.keyClear.Text = "Clear";
            this.keyClear.UseVisualStyleBackColor = true;
            this.keyClear.Click += new System.EventHandler(this.keyClear_Click);
            // 
            // keyOK
            // 
            this.keyOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.keyOK.Location = new System.Drawing.Point(120, 372);
            this.keyOK.Name = "keyOK";
            this.keyOK.Size = new System.Drawing.Size(130, 50);
            this.keyOK.TabIndex = 5;
            this.keyOK.Text = "OK";
            this.keyOK.UseVisualStyleBackColor = true;
            // 
            // keyCancel
            // 
            this.keyCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.keyCancel.Location = new System.Drawing.Point(310, 372);
            this.keyCancel.Name = "keyCancel";
            this.keyCancel.Size = new System.Drawing.Size(130, 50);
            this.keyCancel.TabIndex = 6;
            this.keyCancel.Text = "Cancel";
            this.keyCancel.UseVisualStyleBackColor = true;
            // 
            // Keyboard
            // 
            this.AcceptButton = this.keyOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.keyCancel;
            this.ClientSize = new System.Drawing.Size(560, 434);
            this.Controls.Add(this.keyCancel);
            this.Controls.Add(this.keyOK);
            this.Controls.Add(this.keyClear);
            this.Controls.Add(this.keyBack);
            this.Controls.Add(this.keySpace);
            this.Controls.Add(this.lblnEntry);
            this.Controls.Add(this.lblEntry);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Keyboard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Key Board";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Only runs from key handlers, so the label is not updated for textBoxNum or bAuth set
        /// before the first keypress.
        /// </summary>
        private void showEntry()
        {
            if (bAuth)
                lblnEntry.Text = new String('*', textBoxNum.Length);
            else
                lblnEntry.Text = textBoxNum;
        }

        private void key_Click(object sender, EventArgs e)
        {
            textBoxNum += ((Button)sender).Text;
            showEntry();
        }

        private void keySpace_Click(object sender, EventArgs e)
        {
            textBoxNum += " ";
            showEntry();
        }

        private void keyBack_Click(object sender, EventArgs e)
        {
            // Without this guard, an empty entry would pass a length of -1 to Substring and throw.
            if (textBoxNum.Length > 0)
            {
                textBoxNum = textBoxNum.Substring(0, textBoxNum.Length - 1);
            }
            showEntry();
        }

        private void keyClear_Click(object sender, EventArgs e)
        {
            textBoxNum = "";
            showEntry();
        }
    }
}
