/*
 * A read-only dialog showing counted sample rows. The constructor records the count mode. The
 * caller then calls listControl once to lay out the columns for that mode, and itemList once per
 * row, before showing the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public class viewcountSample : Form
    {
        private ListView lstvView;
        private Button btClose;
        private CountMode fCountMode;
        private Container components = null;

        public viewcountSample(sbyte mode)
        {
            this.InitializeComponent();
            // The sbyte is cast without a check; a value matching no case below leaves only the No
            // and SourceID columns.
            this.fCountMode = (CountMode)mode;
        }

        public void listControl()
        {
            this.lstvView.Columns.Add("No", 50);
            this.lstvView.Columns.Add("SourceID", 180);
            // The remote modes show fewer columns than their local counterparts: no Location, and
            // for the batch modes no PacketID or SubstituteID, with Remainder ahead of Remarks.
            switch (this.fCountMode)
            {
                case CountMode.TotalizedCounting:
                    this.lstvView.Columns.Add("Seed", 130);
                    this.lstvView.Columns.Add("Location", 150);
                    this.lstvView.Columns.Add("Count", 100);
                    this.lstvView.Columns.Add("Remarks", 220);
                    break;
                case CountMode.SingleBatchCounting:
                case CountMode.MultiBatchCounting:
                case CountMode.PreArranged:
                    this.lstvView.Columns.Add("PacketID", 150);
                    this.lstvView.Columns.Add("Packet No", 60);
                    this.lstvView.Columns.Add("No/Packet", 80);
                    this.lstvView.Columns.Add("Location", 150);
                    this.lstvView.Columns.Add("Remarks", 220);
                    this.lstvView.Columns.Add("SubstituteID", 120);
                    this.lstvView.Columns.Add("Remainder", 120);
                    break;
                case CountMode.RemoteTotalize:
                    this.lstvView.Columns.Add("Seed", 160);
                    this.lstvView.Columns.Add("Count", 160);
                    this.lstvView.Columns.Add("Remarks", 220);
                    break;
                case CountMode.RemoteSingleBatch:
                case CountMode.RemoteMultiBatch:
                    this.lstvView.Columns.Add("Packet No", 120);
                    this.lstvView.Columns.Add("No/Packet", 130);
                    this.lstvView.Columns.Add("Remainder", 120);
                    this.lstvView.Columns.Add("Remarks", 220);
                    break;
            }
        }

        public void itemList(int rowNo, ListViewItem row)
        {
            // The source row's own first text is replaced by rowNo, and its subitems from index 1
            // on are copied as text in order. A row with five subitems therefore adds rowNo and
            // four cells, which fall under the columns in that order whatever the mode.
            ListViewItem item = this.lstvView.Items.Add(rowNo.ToString());
            for (int i = 1; i < row.SubItems.Count; i++)
            {
                item.SubItems.Add(row.SubItems[i].Text);
            }
        }

        private void InitializeComponent()
        {
            this.lstvView = new ListView();
            this.btClose = new Button();
            base.SuspendLayout();
            this.lstvView.Font = new Font("Microsoft Sans Serif", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lstvView.FullRowSelect = true;
            this.lstvView.GridLines = true;
            this.lstvView.Location = new Point(12, 12);
            this.lstvView.Name = "lstvView";
            this.lstvView.Size = new Size(760, 400);
            this.lstvView.TabIndex = 0;
            this.lstvView.UseCompatibleStateImageBehavior = false;
            this.lstvView.View = View.Details;
            this.btClose.DialogResult = DialogResult.OK;
            this.btClose.Location = new Point(335, 425);
            this.btClose.Name = "btClose";
            this.btClose.Size = new Size(110, 45);
            this.btClose.TabIndex = 1;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            base.AcceptButton = this.btClose;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            base.CancelButton = this.btClose;
            base.ClientSize = new Size(784, 490);
            base.ControlBox = false;
            base.Controls.Add(this.btClose);
            base.Controls.Add(this.lstvView);
            base.Font = new Font("Microsoft Sans Serif", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "viewcountSample";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.Text = "Counted Samples";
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
