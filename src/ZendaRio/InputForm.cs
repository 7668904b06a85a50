/*
 * Collects two text values in a fixed-size modal dialog. Callers set the captions with setInput,
 * can narrow the boxes with setSize, show the dialog, then read txtInput1 and txtInput2. OK and
 * Cancel close it through their DialogResult, and as AcceptButton and CancelButton they also
 * answer Enter and Escape. showForNumbers loops over ShowDialog so that OK is only returned once
 * both entries are whole numbers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Modal dialog with two captioned text inputs and OK/Cancel.
    /// </summary>
    public class InputForm : Form
    {
        private Label lblInput1;
        private Label lblInput2;
        private TextBox tbInput1;
        private TextBox tbInput2;
        private Button btOK;
        private Button btCancel;
        private System.ComponentModel.Container components = null;

        public InputForm()
        {
            InitializeComponent();
        }

        public InputForm(string title)
        {
            InitializeComponent();
            // This must follow InitializeComponent, which sets the default "Input" caption and
            // would overwrite the title.
            this.Text = title;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads and writes the text box directly, so the value can still be read after the dialog
        /// has closed.
        /// </summary>
        public string txtInput1
        {
            get
            {
                return tbInput1.Text;
            }
            set
            {
                tbInput1.Text = value;
            }
        }

        public string txtInput2
        {
            get
            {
                return tbInput2.Text;
            }
            set
            {
                tbInput2.Text = value;
            }
        }

        public void setInput(string caption1, string caption2)
        {
            lblInput1.Text = caption1;
            lblInput2.Text = caption2;
        }

        /// <summary>
        /// Shows the dialog again until both entries are whole numbers or it is cancelled, and
        /// gives its result. Mono keeps the last DialogResult, so it is reset before each re-show.
        /// </summary>
        public DialogResult showForNumbers()
        {
            int parsed;
            // Cancel or Escape ends the loop at once. OK with "12" and "x" fails the second
            // TryParse and shows the dialog again. Empty text and values outside Int32, such as
            // "3000000000", also fail. The parsed number is discarded.
            while (ShowDialog() == DialogResult.OK && !(int.TryParse(txtInput1, out parsed) && int.TryParse(txtInput2, out parsed)))
            {
                DialogResult = DialogResult.None;
            }
            return DialogResult;
        }

        /// <summary>
        /// Narrows the inputs and the dialog to short numeric entries.
        /// </summary>
        public void setSize()
        {
            tbInput1.Width = 100;
            tbInput2.Width = 100;
            // At 96 DPI tbInput1 starts at x=200, so its Right becomes 300 and the client width
            // becomes 320. The height stays as it was.
            this.ClientSize = new Size(tbInput1.Right + 20, this.ClientSize.Height);
        }

        private void InitializeComponent()
        {
            this.lblInput1 = new System.Windows.Forms.Label();
            this.lblInput2 = new System.Windows.Forms.Label();
            this.tbInput1 = new System.Windows.Forms.TextBox();
            this.tbInput2 = new System.Windows.Forms.TextBox();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblInput1
            // 
            this.lblInput1.AutoSize = true;
            this.lblInput1.Location = new System.Drawing.Point(12, 24);
            this.lblInput1.Name = "lblInput1";
            this.lblInput1.Size = new System.Drawing.Size(66, 25);
            this.lblInput1.TabIndex = 0;
            this.lblInput1.Text = "Input1";
            // 
            // lblInput2
            // 
            this.lblInput2.AutoSize = true;
            this.lblInput2.Location = new System.Drawing.Point(12, 74);
            this.lblInput2.Name = "lblInput2";
            this.lblInput2.Size = new System.Drawing.Size(66, 25);
            this.lblInput2.TabIndex = 2;
            this.lblInput2.Text = "Input2";
            // 
            // tbInput1
            // 
            this.tbInput1.Location = new System.Drawing.Point(200, 21);
            this.tbInput1.Name = "tbInput1";
            this.tbInput1.Size = new System.Drawing.Size(300, 31);
            this.tbInput1.TabIndex = 1;
            // 
            // tbInput2
            // 
            this.tbInput2.Location = new System.Drawing.Point(200, 71);
            this.tbInput2.Name = "tbInput2";
            this.tbInput2.Size = new System.Drawing.Size(300, 31);
            this.tbInput2.TabIndex = 3;
            // 
            // btOK
            // 
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(40, 126);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(100, 40);
            this.btOK.TabIndex = 4;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(180, 126);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(100, 40);
            this.btCancel.TabIndex = 5;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // InputForm
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(520, 180);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.tbInput2);
            this.Controls.Add(this.tbInput1);
            this.Controls.Add(this.lblInput2);
            this.Controls.Add(this.lblInput1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Input";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
