using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Source and packet barcode layouts: field count, then the 1-based positions of the fields
    /// (0: none). The first int is the number of choices for the source layout, the second for
    /// the packet layout. PacketOrder[3..4] are kept as given.
    /// </summary>
    public class BarcodeDef : Form
    {
        private GroupBox gbSource;
        private GroupBox gbPacket;
        private Label lblDelimited;
        private ComboBox cmbDelimited;
        private Button btOK;
        private Button btCancel;
        private ComboBox[] cmbSource;
        private ComboBox[] cmbPacket;
        public bool initBarcode;
        public bool iauthoFlag;
        public int iDelimited;
        public int[] SourceOrder;
        public int[] PacketOrder;
        private Container components = null;

        public BarcodeDef(int iSource, int iPacket, cropData sp)
        {
            this.InitializeComponent();
            this.SourceOrder = new int[3];
            this.PacketOrder = new int[5];
            this.cmbSource = this.addRows(this.gbSource, new string[] { "Fields", "Source ID", "Crop Name" }, iSource);
            this.cmbPacket = this.addRows(this.gbPacket, new string[] { "Fields", "Packet ID", "Source ID" }, iPacket);
            foreach (char c in sp.Delimited)
            {
                this.cmbDelimited.Items.Add((c == ' ') ? "Space" : c.ToString());
            }
        }

        private ComboBox[] addRows(GroupBox box, string[] captions, int n)
        {
            ComboBox[] cmb = new ComboBox[captions.Length];
            for (int i = 0; i < captions.Length; i++)
            {
                Label lbl = new Label();
                lbl.Location = new Point(15, 45 + i * 60);
                lbl.Size = new Size(150, 30);
                lbl.Text = captions[i];
                cmb[i] = new ComboBox();
                cmb[i].DropDownStyle = ComboBoxStyle.DropDownList;
                cmb[i].Location = new Point(175, 40 + i * 60);
                cmb[i].Name = box.Name + i;
                cmb[i].Size = new Size(90, 39);
                for (int k = 0; k < n; k++)
                {
                    cmb[i].Items.Add(k.ToString());
                }
                box.Controls.Add(lbl);
                box.Controls.Add(cmb[i]);
            }
            return cmb;
        }

        public void setSourcebarcodeFormat(int[] format)
        {
            Array.Copy(format, this.SourceOrder, 3);
            for (int i = 0; i < 3; i++)
            {
                this.cmbSource[i].SelectedIndex = format[i];
            }
        }

        public void setPacketbarcodeFormat(int[] format)
        {
            Array.Copy(format, this.PacketOrder, 5);
            for (int i = 0; i < 3; i++)
            {
                this.cmbPacket[i].SelectedIndex = format[i];
            }
        }

        public void setDelimited(int i)
        {
            this.iDelimited = i;
            this.cmbDelimited.SelectedIndex = i;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < 3; i++)
            {
                this.SourceOrder[i] = this.cmbSource[i].SelectedIndex;
                this.PacketOrder[i] = this.cmbPacket[i].SelectedIndex;
            }
            this.iDelimited = this.cmbDelimited.SelectedIndex;
        }

        private void InitializeComponent()
        {
            this.gbSource = new GroupBox();
            this.gbPacket = new GroupBox();
            this.lblDelimited = new Label();
            this.cmbDelimited = new ComboBox();
            this.btOK = new Button();
            this.btCancel = new Button();
            base.SuspendLayout();
            this.gbSource.Location = new Point(20, 15);
            this.gbSource.Name = "gbSource";
            this.gbSource.Size = new Size(290, 230);
            this.gbSource.TabIndex = 0;
            this.gbSource.TabStop = false;
            this.gbSource.Text = "Source Barcode";
            this.gbPacket.Location = new Point(330, 15);
            this.gbPacket.Name = "gbPacket";
            this.gbPacket.Size = new Size(290, 230);
            this.gbPacket.TabIndex = 1;
            this.gbPacket.TabStop = false;
            this.gbPacket.Text = "Packet Barcode";
            this.lblDelimited.Location = new Point(35, 270);
            this.lblDelimited.Name = "lblDelimited";
            this.lblDelimited.Size = new Size(150, 30);
            this.lblDelimited.TabIndex = 2;
            this.lblDelimited.Text = "Delimiter";
            this.cmbDelimited.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDelimited.Location = new Point(195, 265);
            this.cmbDelimited.Name = "cmbDelimited";
            this.cmbDelimited.Size = new Size(110, 39);
            this.cmbDelimited.TabIndex = 3;
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(160, 335);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(110, 45);
            this.btOK.TabIndex = 4;
            this.btOK.Text = "Ok";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(370, 335);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(110, 45);
            this.btCancel.TabIndex = 5;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.CancelButton = this.btCancel;
            base.ClientSize = new Size(640, 405);
            base.ControlBox = false;
            base.Controls.Add(this.btCancel);
            base.Controls.Add(this.btOK);
            base.Controls.Add(this.cmbDelimited);
            base.Controls.Add(this.lblDelimited);
            base.Controls.Add(this.gbPacket);
            base.Controls.Add(this.gbSource);
            base.Font = new Font("Microsoft Sans Serif", 18f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "BarcodeDef";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Text = "Barcode Format";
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
