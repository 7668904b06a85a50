/*
 * Collects one line of a batch in a modal dialog. The caller fills the boxes through the
 * properties or passPt, shows the form, then reads the properties back and tells OK, Next and
 * Cancel apart by DialogResult or iNext. Tapping an editable box opens a keyboard or keypad
 * dialog, and the text accepted there replaces the box. OK and Next close the form only when both
 * numbers parse as integers, while Cancel always closes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Takes one packet line of a batch. OK ends the batch with this line, Next keeps it and asks
    /// for another (iNext), Cancel drops the batch. A tap on a box opens the on-screen keyboard,
    /// or the keypad for the two numbers.
    /// </summary>
    public class SingleBatch : Form
    {
        private Label lblSourceID;
        private Label lblPacketID;
        private Label lblPacketNo;
        private Label lblNoPerPacket;
        private Label lblLocation;
        private Label lblRemark;
        public TextBox tbSourceID;
        public TextBox tbPacketID;
        public TextBox tbPacketNo;
        public TextBox tbNoPerPacket;
        public TextBox tbLocation;
        public TextBox tbRemark;
        private Button btOk;
        public Button btnNext;
        private Button btCancel;

        /// <summary>
        /// True only after Next closed the form; OK and Cancel leave it false, and the constructor
        /// starts it false.
        /// </summary>
        public bool iNext;
        private System.ComponentModel.Container components = null;

        public SingleBatch()
        {
            InitializeComponent();
            iNext = false;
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
        /// Copies only the packet ID from p; the other boxes keep their text.
        /// </summary>
        public void passPt(cropData p)
        {
            tbPacketID.Text = p.PacketID;
        }

        public string SourceID
        {
            get { return tbSourceID.Text; }
            set { tbSourceID.Text = value; }
        }

        public string PacketID
        {
            get { return tbPacketID.Text; }
            set { tbPacketID.Text = value; }
        }

        public string PacketNo
        {
            get { return tbPacketNo.Text; }
            set { tbPacketNo.Text = value; }
        }

        public string NoPacket
        {
            get { return tbNoPerPacket.Text; }
            set { tbNoPerPacket.Text = value; }
        }

        /// <summary>
        /// new hides Form.Location, so through a SingleBatch reference this returns the location
        /// box text, not the form position.
        /// </summary>
        public new string Location
        {
            get { return tbLocation.Text; }
            set { tbLocation.Text = value; }
        }

        public string Remark
        {
            get { return tbRemark.Text; }
            set { tbRemark.Text = value; }
        }

        private void InitializeComponent()
        {
            this.lblSourceID = new System.Windows.Forms.Label();
            this.lblPacketID = new System.Windows.Forms.Label();
            this.lblPacketNo = new System.Windows.Forms.Label();
            this.lblNoPerPacket = new System.Windows.Forms.Label();
            this.lblLocation = new System.Windows.Forms.Label();
            this.lblRemark = new System.Windows.Forms.Label();
            this.tbSourceID = new System.Windows.Forms.TextBox();
            this.tbPacketID = new System.Windows.Forms.TextBox();
            this.tbPacketNo = new System.Windows.Forms.TextBox();
            this.tbNoPerPacket = new System.Windows.Forms.TextBox();
            this.tbLocation = new System.Windows.Forms.TextBox();
            this.tbRemark = new System.Windows.Forms.TextBox();
            this.btOk = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblSourceID.AutoSize = true;
            this.lblSourceID.Location = new System.Drawing.Point(30, 33);
            this.lblSourceID.Name = "lblSourceID";
            this.lblSourceID.TabIndex = 0;
            this.lblSourceID.Text = "Source ID:";
            this.lblPacketID.AutoSize = true;
            this.lblPacketID.Location = new System.Drawing.Point(30, 103);
            this.lblPacketID.Name = "lblPacketID";
            this.lblPacketID.TabIndex = 1;
            this.lblPacketID.Text = "Packet ID:";
            this.lblPacketNo.AutoSize = true;
            this.lblPacketNo.Location = new System.Drawing.Point(30, 173);
            this.lblPacketNo.Name = "lblPacketNo";
            this.lblPacketNo.TabIndex = 2;
            this.lblPacketNo.Text = "No. of Packets:";
            this.lblNoPerPacket.AutoSize = true;
            this.lblNoPerPacket.Location = new System.Drawing.Point(30, 243);
            this.lblNoPerPacket.Name = "lblNoPerPacket";
            this.lblNoPerPacket.TabIndex = 3;
            this.lblNoPerPacket.Text = "Seeds per Packet:";
            this.lblLocation.AutoSize = true;
            this.lblLocation.Location = new System.Drawing.Point(30, 313);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.TabIndex = 4;
            this.lblLocation.Text = "Location:";
            this.lblRemark.AutoSize = true;
            this.lblRemark.Location = new System.Drawing.Point(30, 383);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.TabIndex = 5;
            this.lblRemark.Text = "Remark:";
            this.tbSourceID.Location = new System.Drawing.Point(280, 30);
            this.tbSourceID.Name = "tbSourceID";
            this.tbSourceID.ReadOnly = true;
            this.tbSourceID.Size = new System.Drawing.Size(400, 35);
            this.tbSourceID.TabIndex = 6;
            this.tbPacketID.Location = new System.Drawing.Point(280, 100);
            this.tbPacketID.Name = "tbPacketID";
            this.tbPacketID.Size = new System.Drawing.Size(400, 35);
            this.tbPacketID.TabIndex = 7;
            this.tbPacketID.Click += new System.EventHandler(this.tb_Click);
            this.tbPacketNo.Location = new System.Drawing.Point(280, 170);
            this.tbPacketNo.Name = "tbPacketNo";
            this.tbPacketNo.Size = new System.Drawing.Size(150, 35);
            this.tbPacketNo.TabIndex = 8;
            this.tbPacketNo.Click += new System.EventHandler(this.tbNumber_Click);
            this.tbNoPerPacket.Location = new System.Drawing.Point(280, 240);
            this.tbNoPerPacket.Name = "tbNoPerPacket";
            this.tbNoPerPacket.Size = new System.Drawing.Size(150, 35);
            this.tbNoPerPacket.TabIndex = 9;
            this.tbNoPerPacket.Click += new System.EventHandler(this.tbNumber_Click);
            this.tbLocation.Location = new System.Drawing.Point(280, 310);
            this.tbLocation.Name = "tbLocation";
            this.tbLocation.Size = new System.Drawing.Size(400, 35);
            this.tbLocation.TabIndex = 10;
            this.tbLocation.Click += new System.EventHandler(this.tb_Click);
            this.tbRemark.Location = new System.Drawing.Point(280, 380);
            this.tbRemark.Name = "tbRemark";
            this.tbRemark.Size = new System.Drawing.Size(400, 35);
            this.tbRemark.TabIndex = 11;
            this.tbRemark.Click += new System.EventHandler(this.tb_Click);
            this.btOk.Location = new System.Drawing.Point(40, 460);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(150, 60);
            this.btOk.TabIndex = 12;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            this.btnNext.Location = new System.Drawing.Point(285, 460);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(150, 60);
            this.btnNext.TabIndex = 13;
            this.btnNext.Text = "Next";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            this.btCancel.Location = new System.Drawing.Point(530, 460);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(150, 60);
            this.btCancel.TabIndex = 14;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(720, 550);
            this.ControlBox = false;
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.tbRemark);
            this.Controls.Add(this.tbLocation);
            this.Controls.Add(this.tbNoPerPacket);
            this.Controls.Add(this.tbPacketNo);
            this.Controls.Add(this.tbPacketID);
            this.Controls.Add(this.tbSourceID);
            this.Controls.Add(this.lblRemark);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.lblNoPerPacket);
            this.Controls.Add(this.lblPacketNo);
            this.Controls.Add(this.lblPacketID);
            this.Controls.Add(this.lblSourceID);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SingleBatch";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Batch Packet";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // Counting parses both numbers (getNextItem), so a line without them is not taken.
        private bool checkNumbers()
        {
            // Only parsing is checked here, so any integer text passes; the 1 to 65000 bounds are
            // passed to the keypad in tbNumber_Click.
            int n;
            if (!int.TryParse(tbPacketNo.Text, out n) || !int.TryParse(tbNoPerPacket.Text, out n))
            {
                new Messageframe("Enter the number of packets and seeds per packet !").ShowDialog();
                return false;
            }
            return true;
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            if (checkNumbers())
            {
                iNext = false;
                // The buttons carry no DialogResult of their own, so assigning it here is what
                // closes the modal form; a failed check leaves it open.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (checkNumbers())
            {
                iNext = true;
                // Yes rather than OK lets the caller tell Next from OK without reading iNext.
                this.DialogResult = DialogResult.Yes;
            }
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            iNext = false;
            this.DialogResult = DialogResult.Cancel;
        }

        private void tb_Click(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            Keyboard keyboard = new Keyboard();
            // Only the packet ID, location and remark boxes use this handler, so any box that is
            // not one of the first two takes the remark label.
            keyboard.lblEntry.Text = (tb == tbPacketID) ? lblPacketID.Text : (tb == tbLocation) ? lblLocation.Text : lblRemark.Text;
            if (keyboard.ShowDialog(this) == DialogResult.OK)
            {
                tb.Text = keyboard.textBoxNum;
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            keyboard.Dispose();
        }

        private void tbNumber_Click(object sender, EventArgs e)
        {
            TextBox tb = (TextBox)sender;
            DigitkeyBoard1 digitkeyBoard = new DigitkeyBoard1();
            digitkeyBoard.labelENTRY.Text = (tb == tbPacketNo) ? lblPacketNo.Text : lblNoPerPacket.Text;
            digitkeyBoard.ilowLimit = 1;
            digitkeyBoard.iupLimit = 65000;
            // The current text goes in so the keypad starts from it; the keypad text comes back
            // only on OK.
            digitkeyBoard.textBoxNum = tb.Text;
            if (digitkeyBoard.ShowDialog(this) == DialogResult.OK)
            {
                tb.Text = digitkeyBoard.textBoxNum;
            }
            digitkeyBoard.Dispose();
        }
    }
}
