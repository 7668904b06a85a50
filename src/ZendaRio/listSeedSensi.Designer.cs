namespace ZendaRio
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	
	
	public class listSeedSensi : global::System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btSelect;

		private System.Windows.Forms.Button btExit;

		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.ListView listView1;

		private System.Windows.Forms.ColumnHeader columnHeader1;

		private System.Windows.Forms.ColumnHeader columnHeader2;

		private System.Windows.Forms.ColumnHeader columnHeader3;

		protected System.Windows.Forms.ListViewItem subItem;

		protected int indexItem;

		protected int iSize;

		protected cropData crpData;

		public bool iFlag;

		private System.ComponentModel.Container components;

		public int iSelected
		{
			get
			{
				return this.indexItem;
			}
			set
			{
				this.indexItem = value;
			}
		}

		public listSeedSensi(cropData sp)
		{
			bool built = false;
			try
			{
				this.InitializeComponent();
				this.crpData = sp;
				this.setPara();
				this.iFlag = false;
				built = true;
			}
			finally
			{
				if (!built)
				{
					base.Dispose(true);
				}
			}
		}

		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeComponents();
					return;
				}
				finally
				{
					base.Dispose(true);
				}
			}
			base.Dispose(false);
		}

		private void setPara()
		{
			int row = 0;
			if (0 < this.crpData.m_iSize)
			{
				do
				{
					ListViewItem item = this.listView1.Items.Add(row.ToString());
					this.subItem = item;
					item.SubItems.Add(this.crpData.cropParam[row][0]);
					this.subItem.SubItems.Add(this.crpData.cropParam[row][1]);
					row++;
				}
				while (row < this.crpData.m_iSize);
			}
			this.subItem = this.listView1.FindItemWithText("0");
			this.iSelected = 0;
			if (this.subItem != null)
				this.subItem.BackColor = System.Drawing.Color.BlueViolet;
			this.iSize = this.crpData.m_iSize;
		}

		private void InitializeComponent()
		{
			global::System.Windows.Forms.ColumnHeader[] columnHeaders = new global::System.Windows.Forms.ColumnHeader[3];
			this.btSelect = new global::System.Windows.Forms.Button();
			this.btExit = new global::System.Windows.Forms.Button();
			this.label1 = new global::System.Windows.Forms.Label();
			this.listView1 = new global::System.Windows.Forms.ListView();
			this.columnHeader1 = new global::System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new global::System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new global::System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			this.btSelect.DialogResult = global::System.Windows.Forms.DialogResult.OK;
			this.btSelect.Location = new global::System.Drawing.Point(84, 446);
			this.btSelect.Name = "btSelect";
			this.btSelect.Size = new global::System.Drawing.Size(110, 46);
			this.btSelect.TabIndex = 1;
			this.btSelect.Text = "Select";
			this.btSelect.UseVisualStyleBackColor = true;
			this.btSelect.Click += new global::System.EventHandler(btSelect_Click);
			this.btExit.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
			this.btExit.Location = new global::System.Drawing.Point(319, 446);
			this.btExit.Name = "btExit";
			this.btExit.Size = new global::System.Drawing.Size(98, 44);
			this.btExit.TabIndex = 2;
			this.btExit.Text = "Exit";
			this.btExit.UseVisualStyleBackColor = true;
			this.label1.AutoSize = true;
			this.label1.Location = new global::System.Drawing.Point(100, 26);
			this.label1.Name = "label1";
			this.label1.Size = new global::System.Drawing.Size(277, 33);
			this.label1.TabIndex = 3;
			this.label1.Text = "Seed Sensitivity List";
			this.listView1.BackColor = System.Drawing.Color.DarkSalmon;
			columnHeaders[0] = this.columnHeader1;
			columnHeaders[1] = this.columnHeader2;
			columnHeaders[2] = this.columnHeader3;
			this.listView1.Columns.AddRange(columnHeaders);
			this.listView1.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 20.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new global::System.Drawing.Point(47, 76);
			this.listView1.Name = "listView1";
			this.listView1.Size = new global::System.Drawing.Size(419, 352);
			this.listView1.TabIndex = 4;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = global::System.Windows.Forms.View.Details;
			this.listView1.ItemSelectionChanged += new global::System.Windows.Forms.ListViewItemSelectionChangedEventHandler(listView1_ItemSelectionChanged);
			this.columnHeader1.Text = "No";
			this.columnHeader2.Text = "Seed Name";
			this.columnHeader2.Width = 202;
			this.columnHeader3.Text = "Sensitivity";
			this.columnHeader3.Width = 180;
			this.AcceptButton = this.btSelect;
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(17f, 33f);
			this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btExit;
			this.ClientSize = new global::System.Drawing.Size(512, 512);
			this.ControlBox = false;
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btExit);
			this.Controls.Add(this.btSelect);
			this.Font = new global::System.Drawing.Font("Microsoft Sans Serif", 21.75f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, 0);
			this.Margin = new global::System.Windows.Forms.Padding(9, 8, 9, 8);
			this.Name = "listSeedSensi";
			this.Text = "listSeedSensi";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void btSelect_Click(object sender, EventArgs e)
		{
			if (!this.iFlag)
			{
				this.iSelected = 0;
			}
			this.Close();
		}

		private void listView1_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			if (sender.GetType() != this.listView1.GetType() || !e.IsSelected)
			{
				return;
			}
			this.subItem.BackColor = this.listView1.BackColor;
			this.iSelected = e.ItemIndex;
			this.iFlag = true;
		}
	}
}
