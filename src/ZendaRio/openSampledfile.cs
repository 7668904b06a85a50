/*
 * A modal sheet of sample rows that the caller fills and reads back. The constructor lays out a No
 * column plus the data columns. Each row is then added by itemListRow, followed by one itemListCol
 * per cell, and cells are read back by getList. After the dialog, bModified tells whether any cell
 * was retyped or any row deleted, and iSum holds the row count.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    /// <summary>
    /// Rows of a tested-sample sheet, numbered from 1. While editing is on, a double tap on a
    /// cell retypes it and Delete removes the chosen row; both ask for the operator code.
    /// </summary>
    public class openSampledfile : Form
    {
        private ListView lstvList;
        private ListViewItem subItem;
        private Label lblEdit;
        private Button btDelete;
        private Button btOK;
        private Button btCancel;
        private cropData spData;
        private bool bEdit;
        private int iSelected;
        public int iSum;
        public bool bModified;
        private Container components = null;

        public openSampledfile(int columns, cropData sp)
        {
            this.InitializeComponent();
            this.spData = sp;
            this.iSum = 0;
            this.bModified = false;
            // Exactly 5 columns picks the five-title set; any other count uses the eight titles,
            // and columns past the chosen set get an empty header, so 10 columns give two blank
            // ones.
            string[] titles = (columns == 5) ? new string[] { "SourceID", "Seed", "Location", "Number", "Remark" }
                : new string[] { "SourceID", "PacketID", "PacketNo", "No/Packet", "Location", "Remarks", "Substitute", "Remainder" };
            this.lstvList.Columns.Add("No", 50);
            for (int i = 0; i < columns; i++)
            {
                this.lstvList.Columns.Add((i < titles.Length) ? titles[i] : "", 110);
            }
        }

        public void setEditFlag(bool editable)
        {
            this.bEdit = editable;
            this.lblEdit.Visible = editable;
            this.btDelete.Visible = editable;
        }

        public void itemListRow(int row)
        {
            // Kept so the following itemListCol calls append their cells to this row; itemListCol
            // needs at least one itemListRow before it.
            this.subItem = this.lstvList.Items.Add(row.ToString());
            this.iSum = row;
        }

        public void itemListCol(string text)
        {
            this.subItem.SubItems.Add(text);
        }

        public string getList(int row, int col)
        {
            // row counts from 1; col 0 is the row number in the No column, so the first data cell
            // is col 1.
            return this.lstvList.Items[row - 1].SubItems[col].Text;
        }

        private void lstvList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            if (e.IsSelected)
            {
                this.iSelected = e.ItemIndex;
                this.btDelete.Enabled = true;
            }
        }

        private void lstvList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewHitTestInfo hit = this.lstvList.HitTest(e.Location);
            // A tap on the No column or below the last row gives 0, and a hit with no cell gives
            // -1, so the col > 0 check below ignores all of them.
            int col = (hit.Item == null) ? 0 : hit.Item.SubItems.IndexOf(hit.SubItem);
            if (this.bEdit && (col > 0) && this.spData.askAutho())
            {
                Keyboard keybd = new Keyboard();
                keybd.lblEntry.Text = this.lstvList.Columns[col].Text;
                if (keybd.ShowDialog(this) == DialogResult.OK)
                {
                    hit.SubItem.Text = keybd.textBoxNum;
                    this.bModified = true;
                }
                keybd.Dispose();
            }
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            if ((DialogResult.Yes == new Messageframe("Are you sure ", "to delete this item ?").ShowDialog()) && this.spData.askAutho())
            {
                this.lstvList.Items.RemoveAt(this.iSelected);
                // Items after the removed one are renumbered: removing row 2 of 4 moves old rows 3
                // and 4 to indexes 1 and 2, which get the texts 2 and 3.
                for (int i = this.iSelected; i < this.lstvList.Items.Count; i++)
                {
                    this.lstvList.Items[i].Text = (i + 1).ToString();
                }
                this.iSum--;
                this.bModified = true;
            }
            this.btDelete.Enabled = false;
        }

        private void InitializeComponent()
        {
            this.lstvList = new ListView();
            this.lblEdit = new Label();
            this.btDelete = new Button();
            this.btOK = new Button();
            this.btCancel = new Button();
            base.SuspendLayout();
            this.lstvList.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lstvList.FullRowSelect = true;
            this.lstvList.GridLines = true;
            this.lstvList.HideSelection = false;
            this.lstvList.Location = new Point(12, 12);
            this.lstvList.MultiSelect = false;
            this.lstvList.Name = "lstvList";
            this.lstvList.Size = new Size(760, 370);
            this.lstvList.TabIndex = 0;
            this.lstvList.UseCompatibleStateImageBehavior = false;
            this.lstvList.View = View.Details;
            this.lstvList.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.lstvList_ItemSelectionChanged);
            this.lstvList.MouseDoubleClick += new MouseEventHandler(this.lstvList_MouseDoubleClick);
            this.lblEdit.Location = new Point(12, 388);
            this.lblEdit.Name = "lblEdit";
            this.lblEdit.Size = new Size(760, 30);
            this.lblEdit.TabIndex = 1;
            this.lblEdit.Text = "Double tap a cell to change it";
            this.lblEdit.Visible = false;
            this.btDelete.Enabled = false;
            this.btDelete.Location = new Point(100, 425);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new Size(110, 45);
            this.btDelete.TabIndex = 2;
            this.btDelete.Text = "Delete";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Visible = false;
            this.btDelete.Click += new EventHandler(this.btDelete_Click);
            this.btOK.DialogResult = DialogResult.OK;
            this.btOK.Location = new Point(335, 425);
            this.btOK.Name = "btOK";
            this.btOK.Size = new Size(110, 45);
            this.btOK.TabIndex = 3;
            this.btOK.Text = "Ok";
            this.btOK.UseVisualStyleBackColor = true;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new Point(570, 425);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new Size(110, 45);
            this.btCancel.TabIndex = 4;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.CancelButton = this.btCancel;
            base.ClientSize = new Size(784, 490);
            base.ControlBox = false;
            base.Controls.Add(this.btCancel);
            base.Controls.Add(this.btOK);
            base.Controls.Add(this.btDelete);
            base.Controls.Add(this.lblEdit);
            base.Controls.Add(this.lstvList);
            base.Font = new Font("Microsoft Sans Serif", 18f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "openSampledfile";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Text = "Tested Sample";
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
