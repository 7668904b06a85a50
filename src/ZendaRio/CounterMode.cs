/*
 * Shows a modal dialog where the operator chooses whether an ID match is required and, when it is,
 * edits a batch number and a per-packet count through an on-screen digit keypad. The caller passes
 * a cropData, calls Setcheck with the current mode character and sets BacNo and NoPacket. It then
 * shows the form and reads iMode, BacNo and NoPacket after OK. Once the form is armed, switching
 * between the two radio buttons goes through an authorization check on spData, with a code dialog
 * when it is not already authorized. The CheckedChanged handlers record a newly checked button in
 * nyNo or nyYes, and the Click handlers act on those flags and clear them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public class CounterMode : Form
    {
        private RadioButton rdbIDMatchNo;
        private RadioButton rdbIDMatchYes;
        private Label lblBatchNo;
        private Label lblnBatchNo;
        private Label lblNoPacket;
        private Label lblnNoPacket;
        private Button btOK;
        private Button btCancel;

        /// <summary>
        /// Source of the isAutho check that gates switching between the two modes.
        /// </summary>
        protected cropData spData;
        /// <summary>
        /// Set to 1 by the CheckedChanged handlers when their button becomes checked and cleared by
        /// the Click handlers, so a Click runs the authorization path only after a change of
        /// selection.
        /// </summary>
        protected int nyNo, nyYes;
        /// <summary>
        /// Mode character: '0' means no ID match and '1' means ID match. A '2' is kept as is by
        /// btOk_Click while the Yes button stays checked.
        /// </summary>
        public char iMode;
        public bool iauthoFlag;
        /// <summary>
        /// While false, the next radio click only arms the form by setting it true. Setcheck sets
        /// it from the mode.
        /// </summary>
        public bool bInit;
        
        public CounterMode(cropData sp)
        {
            this.InitializeComponent();
            this.bInit = false;
            this.nyNo = 0;
            this.nyYes = 0;
            this.spData = sp;
        }

        private Container components = null;

        /// <summary>
        /// Backed by the label text: the setter writes the number and the getter parses the label,
        /// so a value has to be set before it is read.
        /// </summary>
        public int NoPacket
        {
            get
            {
                return int.Parse(this.lblnNoPacket.Text);
            }
            set
            {
                this.lblnNoPacket.Text = value.ToString();
            }
        }

        public int BacNo
        {
            get
            {
                return int.Parse(this.lblnBatchNo.Text);
            }
            set
            {
                this.lblnBatchNo.Text = value.ToString();
            }
        }

        /// <summary>
        /// Applies the caller's mode. '0' selects No and disables the value labels, and '1' selects
        /// Yes and enables them. Any other character, such as '2', only updates iMode and leaves
        /// the controls and bInit untouched.
        /// </summary>
        public void Setcheck(char c)
        {
            this.iMode = c;
            if (c != '0')
            {
                if (c == '1')
                {
                    this.rdbIDMatchYes.Checked = true;
                    this.lblnNoPacket.Enabled = true;
                    this.lblnBatchNo.Enabled = true;
                    this.bInit = true;
                }
            }
            else
            {
                this.rdbIDMatchNo.Checked = true;
                this.lblnNoPacket.Enabled = false;
                this.lblnBatchNo.Enabled = false;
                this.bInit = false;
            }
        }

        private void InitializeComponent()
        {
            this.rdbIDMatchNo = new RadioButton();
            this.rdbIDMatchYes = new RadioButton();
            this.lblBatchNo = new Label();
            this.lblnBatchNo = new Label();
            this.lblNoPacket = new Label();
            this.lblnNoPacket = new Label();
            this.btOK = new Button();
            this.btCancel = new Button();
            base.SuspendLayout();
            this.rdbIDMatchNo.AutoSize = true;
            this.rdbIDMatchNo.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rdbIDMatchNo.Location = new Point(59, 34);
            this.rdbIDMatchNo.Margin = new Padding(6);
            this.rdbIDMatchNo.Name = "rdbIDMatchNo";
            this.rdbIDMatchNo.Size = new Size(244, 29);
            this.rdbIDMatchNo.TabIndex = 0;
            this.rdbIDMatchNo.Text = "ID Match not Required";
            this.rdbIDMatchNo.UseVisualStyleBackColor = true;
            this.rdbIDMatchNo.CheckedChanged += new EventHandler(this.rdbIDMatchNo_CheckedChanged);
            this.rdbIDMatchNo.Click += new EventHandler(this.rdbIDMatchNo_Click);
            this.rdbIDMatchYes.AutoSize = true;
            this.rdbIDMatchYes.Checked = true;
            this.rdbIDMatchYes.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rdbIDMatchYes.Location = new Point(59, 96);
            this.rdbIDMatchYes.Margin = new Padding(6);
            this.rdbIDMatchYes.Name = "rdbIDMatchYes";
            this.rdbIDMatchYes.Size = new Size(214, 29);
            this.rdbIDMatchYes.TabIndex = 0;
            this.rdbIDMatchYes.TabStop = true;
            this.rdbIDMatchYes.Text = "ID Match  Required";
            this.rdbIDMatchYes.UseVisualStyleBackColor = true;
            this.rdbIDMatchYes.CheckedChanged += new EventHandler(this.rdbIDMatchYes_CheckedChanged);
            this.rdbIDMatchYes.Click += new EventHandler(this.rdbIDMatchYes_Click);
            this.lblBatchNo.AutoSize = true;
            this.lblBatchNo.Location = new Point(104, 147);
            this.lblBatchNo.Name = "lblBatchNo";
            this.lblBatchNo.Size = new Size(124, 25);
            this.lblBatchNo.TabIndex = 1;
            this.lblBatchNo.Text = "1. Batch No";
            this.lblnBatchNo.BackColor = SystemColors.Control;
            this.lblnBatchNo.BorderStyle = BorderStyle.FixedSingle;
            this.lblnBatchNo.Location = new Point(372, 146);
            this.lblnBatchNo.Name = "lblnBatchNo";
            this.lblnBatchNo.Size = new Size(70, 30);
            this.lblnBatchNo.TabIndex = 2;
            this.lblnBatchNo.Text = "label2";
            this.lblnBatchNo.Click += new EventHandler(this.lblnBtachNo_Click);
            this.lblNoPacket.AutoSize = true;
            this.lblNoPacket.Location = new Point(104, 206);
            this.lblNoPacket.Name = "lblNoPacket";
            this.lblNoPacket.Size = new Size(198, 25);
            this.lblNoPacket.TabIndex = 1;
            this.lblNoPacket.Text = "2. No of Per Packet";
            this.lblnNoPacket.BackColor = SystemColors.Control;
            this.lblnNoPacket.BorderStyle = BorderStyle.FixedSingle;
            this.lblnNoPacket.Location = new Point(372, 205);
            this.lblnNoPacket.Name = "lblnNoPacket";
            this.lblnNoPacket.Size = new Size(70, 30);
            this.lblnNoPacket.TabIndex = 2;
            this.lblnNoPacket.Text = "label2";
            this.lblnNoPacket.Click += new EventHandler(this.lblnNoPacket_Click);
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(149, 312);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(80, 35);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "Ok";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOk_Click);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(296, 312);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(95, 35);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.CancelButton = this.btCancel;
            base.CausesValidation = false;
            base.ClientSize = new Size(584, 412);
            base.ControlBox = false;
            base.Controls.Add(this.btCancel);
            base.Controls.Add(this.btOK);
            base.Controls.Add(this.lblnNoPacket);
            base.Controls.Add(this.lblnBatchNo);
            base.Controls.Add(this.lblNoPacket);
            base.Controls.Add(this.lblBatchNo);
            base.Controls.Add(this.rdbIDMatchYes);
            base.Controls.Add(this.rdbIDMatchNo);
            base.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.Margin = new Padding(6);
            base.MaximizeBox = false;
            base.Name = "CounterMode";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Text = "CounterMode";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Opens the digit keypad for the batch number with limits 1 to 6500. Only the lower limit
        /// is checked in this handler.
        /// </summary>
        private void lblnBtachNo_Click(object sender, EventArgs e)
        {
            DigitkeyBoard1 DigitkeyBoard = new DigitkeyBoard1();
            DigitkeyBoard.labelENTRY.Text = this.lblBatchNo.Text;
            DigitkeyBoard.textBoxNum = "";
            DigitkeyBoard.ilowLimit = 1;
            DigitkeyBoard.iupLimit = 6500;
            if (DigitkeyBoard.ShowDialog(this) == DialogResult.OK)
            {
                // For example, an entry of 0 fails 0 < 1, shows the message and leaves the label
                // with its old value.
                if (int.Parse(DigitkeyBoard.textBoxNum) < DigitkeyBoard.ilowLimit)
                {
                    new Messageframe("Mimimum number should greater than 0 !").ShowDialog();
                }
                else
                {
                    this.lblnBatchNo.Text = DigitkeyBoard.textBoxNum;
                    // Writing again through the setter normalizes the text: keypad input "007" is
                    // parsed to 7 and shown as "7".
                    this.BacNo = int.Parse(this.lblnBatchNo.Text);
                }
                // Returns focus to OK so the next Enter accepts the dialog.
                this.btOK.Focus();
            }
        }

        /// <summary>
        /// Same flow as the batch label, with limits 5 to 65000. For example, entering 3 fails the
        /// 3 &lt; 5 check and shows the message instead of updating the count.
        /// </summary>
        private void lblnNoPacket_Click(object sender, EventArgs e)
        {
            DigitkeyBoard1 DigitkeyBoard = new DigitkeyBoard1();
            DigitkeyBoard.labelENTRY.Text = this.lblNoPacket.Text;
            DigitkeyBoard.textBoxNum = "";
            DigitkeyBoard.ilowLimit = 5;
            DigitkeyBoard.iupLimit = 65000;
            if (DigitkeyBoard.ShowDialog(this) == DialogResult.OK)
            {
                if (int.Parse(DigitkeyBoard.textBoxNum) < DigitkeyBoard.ilowLimit)
                {
                    new Messageframe("Mimimum number should greater than 4 !").ShowDialog();
                }
                else
                {
                    this.lblnNoPacket.Text = DigitkeyBoard.textBoxNum;
                    this.NoPacket = int.Parse(this.lblnNoPacket.Text);
                }
                this.btOK.Focus();
            }
        }

        /// <summary>
        /// Runs before the form closes with DialogResult.OK. It turns the radio choice into iMode
        /// and parses both labels again into the properties.
        /// </summary>
        private void btOk_Click(object sender, EventArgs e)
        {
            if (this.rdbIDMatchYes.Checked)
            {
                // A '2' mode survives while Yes is checked, and any other previous mode becomes
                // '1'.
                this.iMode = (this.iMode == '2') ? '2' : '1';
            }
            else
            {
                this.iMode = '0';
            }
            this.NoPacket = int.Parse(this.lblnNoPacket.Text);
            this.BacNo = int.Parse(this.lblnBatchNo.Text);
        }

        /// <summary>
        /// When armed and the No button has just become checked, this asks for authorization unless
        /// spData already reports it. A correct code keeps No and disables the labels, while a
        /// wrong code or a cancelled dialog puts the selection back on Yes. When already
        /// authorized, no prompt is shown and the labels' enabled state is left as is.
        /// </summary>
        private void rdbIDMatchNo_Click(object sender, EventArgs e)
        {
            if (this.bInit)
            {
                if (this.rdbIDMatchNo.Checked && this.nyNo != 0)
                {
                    // Cleared here so one selection change is handled once.
                    this.nyNo = 0;
                    if (!this.spData.isAutho())
                    {
                        authoDialog authoDialog = new authoDialog();
                        if (authoDialog.ShowDialog() == DialogResult.OK)
                        {
                            // The entered code is stored in the static cropData.authoCode_input
                            // before isAutho is asked again, and only a true answer keeps the new
                            // choice.
                            cropData.authoCode_input = authoDialog.authoCode;
                            if (this.spData.isAutho())
                            {
                                this.rdbIDMatchNo.Checked = true;
                                this.rdbIDMatchYes.Checked = false;
                                this.lblnBatchNo.Enabled = false;
                                this.lblnNoPacket.Enabled = false;
                            }
                            else
                            {
                                new Messageframe("Wrong Authorized Code !").ShowDialog();
                                this.rdbIDMatchNo.Checked = false;
                                this.rdbIDMatchYes.Checked = true;
                            }
                        }
                        else
                        {
                            this.rdbIDMatchNo.Checked = false;
                            this.rdbIDMatchYes.Checked = true;
                        }
                    }
                }
            }
            else
            {
                this.bInit = true;
                this.nyNo = 0;
            }
        }

        /// <summary>
        /// Mirror of rdbIDMatchNo_Click for the Yes button. The difference is that when spData is
        /// already authorized, it also selects Yes and enables both value labels without prompting.
        /// </summary>
        private void rdbIDMatchYes_Click(object sender, EventArgs e)
        {
            if (this.bInit)
            {
                if (rdbIDMatchYes.Checked && nyYes != 0)
                {
                    this.nyYes = 0;
                    if (!this.spData.isAutho())
                    {
                        authoDialog authoDialog = new authoDialog();
                        if (authoDialog.ShowDialog() == DialogResult.OK)
                        {
                            cropData.authoCode_input = authoDialog.authoCode;
                            if (this.spData.isAutho())
                            {
                                this.rdbIDMatchYes.Checked = true;
                                this.rdbIDMatchNo.Checked = false;
                                this.lblnBatchNo.Enabled = true;
                                this.lblnNoPacket.Enabled = true;
                            }
                            else
                            {
                                new Messageframe("Wrong Authorized Code !").ShowDialog();
                                this.rdbIDMatchYes.Checked = false;
                                this.rdbIDMatchNo.Checked = true;
                            }
                        }
                        else
                        {
                            this.rdbIDMatchYes.Checked = false;
                            this.rdbIDMatchNo.Checked = true;
                        }
                    }
                    else
                    {
                        this.rdbIDMatchYes.Checked = true;
                        this.rdbIDMatchNo.Checked = false;
                        this.lblnBatchNo.Enabled = true;
                        this.lblnNoPacket.Enabled = true;
                    }
                }
            }
            else
            {
                this.nyYes = 0;
                this.bInit = true;
            }
        }

        /// <summary>
        /// Flags that Yes became checked, and the Click handler reads and clears the flag.
        /// </summary>
        private void rdbIDMatchYes_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rdbIDMatchYes.Checked)
            {
                this.nyYes = 1;
            }
            else
            {
                this.nyYes = 0;
            }
        }

        /// <summary>
        /// Same flag logic for the No button, read by rdbIDMatchNo_Click.
        /// </summary>
        private void rdbIDMatchNo_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rdbIDMatchNo.Checked)
            {
                this.nyNo = 1;
            }
            else
            {
                this.nyNo = 0;
            }
        }

        /// <summary>
        /// Disposes the designer container if one was created, then the form itself.
        /// </summary>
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
