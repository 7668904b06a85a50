/*
 * A modal numeric keypad: digit buttons append to a label, a delete button trims its last
 * character, and Enter checks the result against an inclusive integer range. A caller seeds the
 * starting value through textBoxNum, which also keeps it in origData as the fallback shown when
 * the entry is emptied or rejected. The first digit pressed replaces the seeded value rather than
 * appending to it, tracked through isFirstPress and its field iFlag. Enter ends the dialog with OK
 * when the number is in range; otherwise it warns, restores origData and sets the result to Retry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public class DigitkeyBoard1 : Form
    {
        private Button key6;
        private Button key7;
        private Button key8;
        private Button key9;
        private Button key2;
        private Button key3;
        private Button key4;
        private Button key5;
        private Button key1;
        private Button key0;
        private Button keyDel;
        public Label labelENTRY;
        private Button keyEnter;
        private Label lblnEntry;
        /// <summary>
        /// Inclusive bounds used by Checklimit; the constructor sets them to 0 and 6500, and being
        /// public they can be changed before the dialog is shown.
        /// </summary>
        public int ilowLimit;
        public int iupLimit;
        /// <summary>
        /// Backing field of isFirstPress; true until the first digit press clears the seeded text.
        /// </summary>
        public bool iFlag;
        /// <summary>
        /// Value last passed to the textBoxNum setter, written back to the entry when it is empty
        /// or out of range.
        /// </summary>
        public String origData;
        private System.ComponentModel.Container components = null;

        public DigitkeyBoard1()
        {
            InitializeComponent();
            ilowLimit = 0;
            iupLimit = 6500;
            // Set after InitializeComponent so the first digit overwrites whatever the caller
            // loads into the entry.
            isFirstPress = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public String textBoxNum
        {
            get
            {
                // An emptied entry, for example after deleting every digit, is refilled with
                // origData here, so reading the property can change the label and yields empty
                // text only when origData is empty.
                if (this.lblnEntry.Text == "")
                {
                    this.lblnEntry.Text = this.origData;
                }
                return this.lblnEntry.Text;
            }
            set
            {
                origData = value;
                this.lblnEntry.Text = value;
            }
        }
        /// <summary>
        /// Used by Checklimit both for values above iupLimit and for text that does not parse as an
        /// int.
        /// </summary>
        public void AlertShowUp()
        {
            MessageBox.Show("Maximum value is  " + iupLimit, "Warning");
        }
        public void AlertShowLow()
        {
            MessageBox.Show("mimmum value is  " + ilowLimit, "Warning");
        }
        public bool Checklimit()
        {
            // Reached only when origData is empty as well, because the getter refills an empty
            // entry first; this fails without a warning.
            if (textBoxNum == "")
            {
                return false;
            }
            int value;
            // TryParse also fails on digit strings too long for an int, so those get the maximum
            // warning; with the default limits "6501" fails here while "6500" passes.
            if (!Int32.TryParse(textBoxNum, out value) || value > iupLimit)
            {
                AlertShowUp();
                // If a digit was already pressed, isFirstPress is false, so further digits append
                // to this restored value.
                lblnEntry.Text = origData;
                return false;
            }
            if (value < ilowLimit)
            {
                AlertShowLow();
                lblnEntry.Text = origData;
                return false;
            }
            return true;
        }
        public bool isFirstPress
        {
            get
            {
                return iFlag;
            }
            set
            {
                iFlag = value;
            }
        }

        /// <summary>
        /// keyEnter is also the AcceptButton, so the Enter key on the keyboard runs the same check
        /// as clicking it.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitkeyBoard1));
            this.key6 = new System.Windows.Forms.Button();
            this.key7 = new System.Windows.Forms.Button();
            this.key8 = new System.Windows.Forms.Button();
            this.key9 = new System.Windows.Forms.Button();
            this.key2 = new System.Windows.Forms.Button();
            this.key3 = new System.Windows.Forms.Button();
            this.key4 = new System.Windows.Forms.Button();
            this.key5 = new System.Windows.Forms.Button();
            this.key1 = new System.Windows.Forms.Button();
            this.key0 = new System.Windows.Forms.Button();
            this.keyDel = new System.Windows.Forms.Button();
            this.labelENTRY = new System.Windows.Forms.Label();
            this.keyEnter = new System.Windows.Forms.Button();
            this.lblnEntry = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // key6
            // 
            this.key6.Location = new System.Drawing.Point(35, 76);
            this.key6.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key6.Name = "key6";
            this.key6.Size = new System.Drawing.Size(45, 45);
            this.key6.TabIndex = 0;
            this.key6.Text = "6";
            this.key6.UseVisualStyleBackColor = true;
            this.key6.Click += new System.EventHandler(this.key6_Click);
            // 
            // key7
            // 
            this.key7.Location = new System.Drawing.Point(85, 76);
            this.key7.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key7.Name = "key7";
            this.key7.Size = new System.Drawing.Size(45, 45);
            this.key7.TabIndex = 0;
            this.key7.Text = "7";
            this.key7.UseVisualStyleBackColor = true;
            this.key7.Click += new System.EventHandler(this.key7_Click);
            // 
            // key8
            // 
            this.key8.Location = new System.Drawing.Point(137, 76);
            this.key8.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key8.Name = "key8";
            this.key8.Size = new System.Drawing.Size(45, 45);
            this.key8.TabIndex = 0;
            this.key8.Text = "8";
            this.key8.UseVisualStyleBackColor = true;
            this.key8.Click += new System.EventHandler(this.key8_Click);
            // 
            // key9
            // 
            this.key9.Location = new System.Drawing.Point(188, 76);
            this.key9.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key9.Name = "key9";
            this.key9.Size = new System.Drawing.Size(45, 45);
            this.key9.TabIndex = 0;
            this.key9.Text = "9";
            this.key9.UseVisualStyleBackColor = true;
            this.key9.Click += new System.EventHandler(this.key9_Click);
            // 
            // key2
            // 
            this.key2.Location = new System.Drawing.Point(35, 126);
            this.key2.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key2.Name = "key2";
            this.key2.Size = new System.Drawing.Size(45, 45);
            this.key2.TabIndex = 0;
            this.key2.Text = "2";
            this.key2.UseVisualStyleBackColor = true;
            this.key2.Click += new System.EventHandler(this.key2_Click);
            // 
            // key3
            // 
            this.key3.Location = new System.Drawing.Point(85, 126);
            this.key3.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key3.Name = "key3";
            this.key3.Size = new System.Drawing.Size(45, 45);
            this.key3.TabIndex = 0;
            this.key3.Text = "3";
            this.key3.UseVisualStyleBackColor = true;
            this.key3.Click += new System.EventHandler(this.key3_Click);
            // 
            // key4
            // 
            this.key4.Location = new System.Drawing.Point(137, 126);
            this.key4.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key4.Name = "key4";
            this.key4.Size = new System.Drawing.Size(45, 45);
            this.key4.TabIndex = 0;
            this.key4.Text = "4";
            this.key4.UseVisualStyleBackColor = true;
            this.key4.Click += new System.EventHandler(this.key4_Click);
            // 
            // key5
            // 
            this.key5.Location = new System.Drawing.Point(188, 126);
            this.key5.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key5.Name = "key5";
            this.key5.Size = new System.Drawing.Size(45, 45);
            this.key5.TabIndex = 0;
            this.key5.Text = "5";
            this.key5.UseVisualStyleBackColor = true;
            this.key5.Click += new System.EventHandler(this.key5_Click);
            // 
            // key1
            // 
            this.key1.Location = new System.Drawing.Point(35, 179);
            this.key1.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key1.Name = "key1";
            this.key1.Size = new System.Drawing.Size(45, 45);
            this.key1.TabIndex = 0;
            this.key1.Text = "1";
            this.key1.UseVisualStyleBackColor = true;
            this.key1.Click += new System.EventHandler(this.key1_Click);
            // 
            // key0
            // 
            this.key0.Location = new System.Drawing.Point(85, 179);
            this.key0.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.key0.Name = "key0";
            this.key0.Size = new System.Drawing.Size(45, 45);
            this.key0.TabIndex = 0;
            this.key0.Text = "0";
            this.key0.UseVisualStyleBackColor = true;
            this.key0.Click += new System.EventHandler(this.key0_Click);
            // 
            // keyDel
            // 
            this.keyDel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("keyDel.BackgroundImage")));
            this.keyDel.ImageKey = "(none)";
            this.keyDel.Location = new System.Drawing.Point(155, 179);
            this.keyDel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.keyDel.Name = "keyDel";
            this.keyDel.Size = new System.Drawing.Size(79, 45);
            this.keyDel.TabIndex = 1;
            this.keyDel.UseVisualStyleBackColor = true;
            this.keyDel.Click += new System.EventHandler(this.keyDel_Click);
            // 
            // labelENTRY
            // 
            this.labelENTRY.AutoSize = true;
            this.labelENTRY.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelENTRY.Location = new System.Drawing.Point(16, 24);
            this.labelENTRY.Name = "labelENTRY";
            this.labelENTRY.Size = new System.Drawing.Size(56, 24);
            this.labelENTRY.TabIndex = 3;
            this.labelENTRY.Text = "Label";
            // 
            // keyEnter
            // 
            this.keyEnter.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.keyEnter.Location = new System.Drawing.Point(80, 241);
            this.keyEnter.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.keyEnter.Name = "keyEnter";
            this.keyEnter.Size = new System.Drawing.Size(101, 45);
            this.keyEnter.TabIndex = 4;
            this.keyEnter.Text = "Enter";
            this.keyEnter.UseVisualStyleBackColor = true;
            this.keyEnter.Click += new System.EventHandler(this.keyEnter_Click);
            // 
            // lblnEntry
            // 
            this.lblnEntry.Location = new System.Drawing.Point(205, 24);
            this.lblnEntry.Name = "lblnEntry";
            this.lblnEntry.Size = new System.Drawing.Size(75, 31);
            this.lblnEntry.TabIndex = 5;
            this.lblnEntry.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DigitkeyBoard1
            // 
            this.AcceptButton = this.keyEnter;
            this.AutoScaleDimensions = new System.Drawing.SizeF(16F, 31F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(311, 299);
            this.Controls.Add(this.lblnEntry);
            this.Controls.Add(this.keyEnter);
            this.Controls.Add(this.labelENTRY);
            this.Controls.Add(this.keyDel);
            this.Controls.Add(this.key5);
            this.Controls.Add(this.key9);
            this.Controls.Add(this.key4);
            this.Controls.Add(this.key8);
            this.Controls.Add(this.key0);
            this.Controls.Add(this.key3);
            this.Controls.Add(this.key7);
            this.Controls.Add(this.key1);
            this.Controls.Add(this.key2);
            this.Controls.Add(this.key6);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(8, 7, 8, 7);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DigitkeyBoard1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Digit Key Pad";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void keyEnter_Click(object sender, EventArgs e)
        {
            // keyEnter carries DialogResult.OK, so a passing check ends the dialog with OK; on
            // failure the result is replaced by Retry and the caller receives that instead.
            if (Checklimit() == false)
            {
                this.DialogResult = DialogResult.Retry;
            }
        }

        private void keyDel_Click(object sender, EventArgs e)
        {
            // Guards Substring against an empty entry. Deleting leaves isFirstPress alone, so with
            // origData "120", Del gives "12" and a following 7 still replaces it with "7".
            if (lblnEntry.Text.Length > 0)
            {
                this.lblnEntry.Text = lblnEntry.Text.Substring(0, lblnEntry.Text.Length - 1);
            }
            this.lblnEntry.Focus();
        }

        private void key0_Click(object sender, EventArgs e)
        {
            // The first digit clears the seeded value instead of appending; every digit handler
            // follows this same pattern.
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            // A lone "0" is dropped before appending, so "0" then 5 gives "5" and "0" then 0 stays
            // "0"; zeros after other digits, as in "10", are kept.
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "0";
            this.lblnEntry.Focus();
        }

        private void key1_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "1";
            this.lblnEntry.Focus();
        }

        private void key2_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "2";
            this.lblnEntry.Focus();
        }

        private void key3_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "3";
            this.lblnEntry.Focus();
        }

        private void key4_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                lblnEntry.Text = "";
                isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "4";
            this.lblnEntry.Focus();
        }

        private void key5_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "5";
            this.lblnEntry.Focus();
        }

        private void key6_Click(object sender, EventArgs e)
        {
            if (this.isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "6";
            this.lblnEntry.Focus();
        }

        private void key7_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "7";
            this.lblnEntry.Focus();
        }

        private void key8_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "8";
            this.lblnEntry.Focus();
        }

        /// <summary>
        /// Same steps as the other digit keys; only the appended character differs.
        /// </summary>
        private void key9_Click(object sender, EventArgs e)
        {
            if (isFirstPress == true)
            {
                this.lblnEntry.Text = "";
                this.isFirstPress = false;
            }
            if (this.lblnEntry.Text == "0")
            {
                this.lblnEntry.Text = "";
            }
            this.lblnEntry.Text = this.lblnEntry.Text + "9";
            this.lblnEntry.Focus();
        }
    }
}
