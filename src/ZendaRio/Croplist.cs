using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Lists the crop table (name, sensitivity) and sets the chosen crop into cropData. In mode 1
    /// the stored programs can be listed instead; choosing one sets iFlag to "storePrm".
    /// Back closes with DialogResult.Retry and iFlag "Back".
    /// </summary>
    public class Croplist : Form
    {
        private Label lblTitle;
        private ListView lvCrop;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private Button btOk;
        private Button btStored;
        private Button btBack;
        private cropData spData;
        private cropData storedData;
        private string[][] rows;
        private int iRow;
        private bool bStored;

        public string iFlag;
        private System.ComponentModel.Container components = null;

        public Croplist(int mode)
        {
            InitializeComponent();
            iFlag = "Back";
            btStored.Visible = (mode == 1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void setCropPara(cropData p)
        {
            spData = p;
            listRows(p.cropParam, p.m_iSize, p.iSelected);
        }

        private void listRows(string[][] r, int size, int selected)
        {
            rows = r;
            iRow = selected;
            lvCrop.Items.Clear();
            for (int i = 0; i < size; i++)
            {
                ListViewItem item = lvCrop.Items.Add((i + 1).ToString());
                item.SubItems.Add(r[i][0]);
                item.SubItems.Add(r[i][1]);
            }
            lvCrop.Items[selected].Selected = true;
            lvCrop.EnsureVisible(selected);
        }

        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.lvCrop = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.btOk = new System.Windows.Forms.Button();
            this.btStored = new System.Windows.Forms.Button();
            this.btBack = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(30, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(160, 29);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "Crop List";
            this.lvCrop.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lvCrop.FullRowSelect = true;
            this.lvCrop.HideSelection = false;
            this.lvCrop.Location = new System.Drawing.Point(30, 55);
            this.lvCrop.MultiSelect = false;
            this.lvCrop.Name = "lvCrop";
            this.lvCrop.Size = new System.Drawing.Size(620, 380);
            this.lvCrop.TabIndex = 1;
            this.lvCrop.UseCompatibleStateImageBehavior = false;
            this.lvCrop.View = System.Windows.Forms.View.Details;
            this.lvCrop.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvCrop_ItemSelectionChanged);
            this.columnHeader1.Text = "No";
            this.columnHeader1.Width = 70;
            this.columnHeader2.Text = "Crop Name";
            this.columnHeader2.Width = 330;
            this.columnHeader3.Text = "Sensitivity";
            this.columnHeader3.Width = 190;
            this.btOk.Location = new System.Drawing.Point(30, 455);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(150, 60);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            this.btStored.Location = new System.Drawing.Point(215, 455);
            this.btStored.Name = "btStored";
            this.btStored.Size = new System.Drawing.Size(250, 60);
            this.btStored.TabIndex = 3;
            this.btStored.Text = "Stored Program";
            this.btStored.UseVisualStyleBackColor = true;
            this.btStored.Click += new System.EventHandler(this.btStored_Click);
            this.btBack.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.btBack.Location = new System.Drawing.Point(500, 455);
            this.btBack.Name = "btBack";
            this.btBack.Size = new System.Drawing.Size(150, 60);
            this.btBack.TabIndex = 4;
            this.btBack.Text = "Back";
            this.btBack.UseVisualStyleBackColor = true;
            this.AcceptButton = this.btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btBack;
            this.ClientSize = new System.Drawing.Size(680, 540);
            this.ControlBox = false;
            this.Controls.Add(this.btBack);
            this.Controls.Add(this.btStored);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.lvCrop);
            this.Controls.Add(this.lblTitle);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Croplist";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Select Crop";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void lvCrop_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                iRow = e.ItemIndex;
            }
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            string[] row = rows[iRow];
            spData.Cropname = row[0];
            spData.Sensi = row[1];
            spData.feedSpeed_h = row[2];
            if (bStored)
            {
                // Stored program rows: name, sensitivity, high speed, low speed, delay.
                spData.feedSpeed_l = row[3];
                spData.iDelaytime = int.Parse(row[4]);
                iFlag = "storePrm";
            }
            else
            {
                spData.iSelected = iRow;
                spData.iDelaytime = int.Parse(row[3]);
                iFlag = "OK";
            }
            this.DialogResult = DialogResult.OK;
        }

        private void btStored_Click(object sender, EventArgs e)
        {
            if (bStored)
            {
                bStored = false;
                lblTitle.Text = "Crop List";
                btStored.Text = "Stored Program";
                listRows(spData.cropParam, spData.m_iSize, spData.iSelected);
                return;
            }
            if (storedData == null)
            {
                storedData = new cropData();
                if (!storedData.readStoredPrm("stored program.txt") || storedData.m_iSize == 0)
                {
                    storedData = null;
                    new Messageframe("No Stored program !").ShowDialog();
                    return;
                }
            }
            bStored = true;
            lblTitle.Text = "Stored Program";
            btStored.Text = "Crop List";
            listRows(storedData.cropParam, storedData.m_iSize, 0);
        }
    }
}
