/*
 * A dialog over the stored programs in a shared cropData. setPara must be called before the dialog
 * is shown; it fills one list row per cropParam entry and selects the first. Edit copies the
 * chosen row's seven fields into an addCrop dialog and, on OK, writes the result back into both
 * cropParam and the list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Lists the stored programs (cropParam rows: name, sensitivity, high speed, low speed,
    /// delay, horizontal gate, vertical gate); Edit changes the chosen row through addCrop mode 2
    /// and sets iFlag so the caller writes the file.
    /// </summary>
    public class storedProgram : Form
    {
        private ListView lstvPrm;
        private Button btEdit;
        private Button btOK;
        private Button btCancel;
        private cropData spData;
        /// <summary>
        /// Starts at 0 to match the row setPara selects; it follows later selections but not
        /// deselections.
        /// </summary>
        public int iSelected;
        public bool iFlag;
        private Container components = null;

        public storedProgram(bool bEdit)
        {
            this.InitializeComponent();
            this.btEdit.Visible = bEdit;
            this.iSelected = 0;
            this.iFlag = false;
        }

        public void setPara(cropData sp)
        {
            this.spData = sp;
            // Rows come from the first m_iSize entries; at least one must exist, because the first
            // row is then selected.
            for (int i = 0; i < sp.m_iSize; i++)
            {
                this.lstvPrm.Items.Add(new ListViewItem(sp.cropParam[i]));
            }
            this.lstvPrm.Items[0].Selected = true;
        }

        private void lstvPrm_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                this.iSelected = e.ItemIndex;
            }
        }

        private void btEdit_Click(object sender, EventArgs e)
        {
            addCrop ed = new addCrop(this.spData, 2);
            ed.Text = "Edit Stored Program";
            for (int i = 0; i < 7; i++)
            {
                ed.strCrop[i] = this.spData.cropParam[this.iSelected][i];
            }
            ed.setPara(2);
            if (ed.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK replaces the stored row and sets iFlag; a cancelled edit leaves
                // cropParam and the list unchanged.
                this.spData.cropParam[this.iSelected] = ed.strCrop;
                for (int i = 0; i < 7; i++)
                {
                    this.lstvPrm.Items[this.iSelected].SubItems[i].Text = ed.strCrop[i];
                }
                this.iFlag = true;
            }
            ed.Dispose();
        }

        private void InitializeComponent()
        {
            this.lstvPrm = new ListView();
            this.btEdit = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            base.SuspendLayout();
            this.lstvPrm.Columns.Add("Name", 150);
            this.lstvPrm.Columns.Add("Sensitivity", 110);
            this.lstvPrm.Columns.Add("High", 80);
            this.lstvPrm.Columns.Add("Low", 80);
            this.lstvPrm.Columns.Add("Delay", 80);
            this.lstvPrm.Columns.Add("HoriGate", 110);
            this.lstvPrm.Columns.Add("VerGate", 110);
            this.lstvPrm.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lstvPrm.FullRowSelect = true;
            this.lstvPrm.GridLines = true;
            this.lstvPrm.HideSelection = false;
            this.lstvPrm.Location = new Point(12, 12);
            this.lstvPrm.MultiSelect = false;
            this.lstvPrm.Name = "lstvPrm";
            this.lstvPrm.Size = new Size(760, 400);
            this.lstvPrm.TabIndex = 0;
            this.lstvPrm.UseCompatibleStateImageBehavior = false;
            this.lstvPrm.View = View.Details;
            this.lstvPrm.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lstvPrm_ItemSelectionChanged);
            this.btEdit.Location = new Point(100, 435);
            this.btEdit.Name = "btEdit";
            this.btEdit.Size = new Size(110, 45);
            this.btEdit.TabIndex = 1;
            this.btEdit.Text = "Edit";
            this.btEdit.UseVisualStyleBackColor = true;
            this.btEdit.Click += new EventHandler(this.btEdit_Click);
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(335, 435);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(110, 45);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "Ok";
            this.btOK.UseVisualStyleBackColor = true;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(570, 435);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(110, 45);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.CancelButton = this.btCancel;
            base.ClientSize = new Size(784, 500);
            base.ControlBox = false;
            base.Controls.Add(this.btCancel);
            base.Controls.Add(this.btOK);
            base.Controls.Add(this.btEdit);
            base.Controls.Add(this.lstvPrm);
            base.Font = new Font("Microsoft Sans Serif", 18f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "storedProgram";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Text = "Stored Program";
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
