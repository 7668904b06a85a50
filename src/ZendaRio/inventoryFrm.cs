/*
 * Shows the shared inventory as a numbered list of source ID, remainder and store time, and lets
 * the user find and delete entries. A source ID is typed into the text box followed by Return, or
 * entered through the on-screen Keyboard dialog opened by clicking the box. Either way the
 * matching row is highlighted red. Delete asks for confirmation and, unless cropData already
 * reports authority, an authority code. It then removes the entry from both the dictionary and the
 * list and renumbers the rows after it. Row numbers start at 0 and are kept equal to each row's
 * list index, which the highlight and delete code rely on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public class inventoryFrm : Form
    {
        private Label lblSOURCEID;
        private TextBox tbIDINPUT;
        /// <summary>
        /// Number of rows, and so one more than the highest row number.
        /// </summary>
        protected int iSize;
        /// <summary>
        /// Row number of the red highlighted row, or -1 when none is highlighted.
        /// </summary>
        protected int iFlag;
        /// <summary>
        /// Colour saved just before a row is painted red, used to restore a highlighted row.
        /// </summary>
        protected Color oldColor;
        private Button btClose;
        private ListView lstvList;
        private ListViewItem subinItem = null;
        private ColumnHeader columnNo;
        private ColumnHeader columnSourceID;
        private ColumnHeader columnRemainder;
        private ColumnHeader columnTime;
        private Button btDelete;
        /// <summary>
        /// Row number that Delete removes, set by a highlight or by selecting a row; -1 when
        /// nothing is chosen.
        /// </summary>
        private int iSelected;
        private cropData myInveP;
        private Messageframe msgFrm;
        /// <summary>
        /// Set once the user answers Yes to the delete prompt, whether or not the entry was then
        /// removed.
        /// </summary>
        public bool iDel;
        private System.ComponentModel.Container components = null;

        /////////////////////////////////////////////////////////////////////////
        public inventoryFrm(cropData sp)
        {
            InitializeComponent();
            iFlag = -1; iSelected = -1;
            myInveP = sp;
            // iSize mirrors the dictionary count. Initlist needs the controls built by
            // InitializeComponent, so it runs last.
            iSize = sp.myInventory.Count;
            iDel = false;
            Initlist();
        }
        /////////////////////////////////////////////////////////////////////////
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /////////////////////////////////////////////////////////////////////////
        protected void removeInstitute(int index)
        {
            // A negative index becomes iSize, a number no row has, so the lookup finds nothing and
            // no entry is removed.
            if (index < 0) index = iSize;
            // FindItemWithText looks only at the No text of each row, for the exact number.
            subinItem = lstvList.FindItemWithText(index.ToString(), false, 0, false);
            if (subinItem != null)
            {
                if (iFlag > -1) lstvList.Items[iFlag].BackColor = oldColor;
                // The inventory key is the row's SourceID text.
                myInveP.myInventory.Remove(subinItem.SubItems[1].Text);
                subinItem.Remove();
                // Renumbers the rows that followed. With 5 rows numbered 0 to 4 and index 2, rows
                // 3 and 4 become 2 and 3; removing the last row renumbers nothing.
                if (index < iSize - 1)
                    do
                    {
                        index++;
                        subinItem = lstvList.FindItemWithText(index.ToString(), false, 0, false);
                        subinItem.SubItems[0].Text = (index - 1).ToString();
                    } while (index < iSize - 1);
                iSize--;
                // The highlighted row may be the one just removed or may have been renumbered, so
                // its colour was given back above and the highlight is forgotten.
                iFlag = -1;
                // Nothing is chosen any more, so Delete stays off until another row is highlighted
                // or selected.
                btDelete.Enabled = false;
            }
        }
        /////////////////////////////////////////////////////////////////////////
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            int i;

            ListViewItem lastitem = null;
            // Only Return in the ID box is searched; other keys in the box go to the base class.
            if (tbIDINPUT.Handle == msg.HWnd)
            {
                if (keyData == System.Windows.Forms.Keys.Return)
                {
                    // Walks row numbers 0 to iSize-1 and highlights the row whose SourceID equals
                    // the typed text, unless it is already the highlighted one.
                    for (i = 0; i < iSize; i++)
                    {
                        // The highlighted row is looked up before a new one is painted, so it can
                        // be given a saved colour afterwards.
                        if (iFlag > -1) lastitem = lstvList.FindItemWithText(iFlag.ToString(), false, 0, false);
                        subinItem = lstvList.FindItemWithText(i.ToString(), false, 0, false);
                        if (subinItem != null)
                        {
                            if ((subinItem.SubItems[1].Text == tbIDINPUT.Text) && (iFlag != i))
                            {
                                oldColor = subinItem.BackColor;
                                subinItem.BackColor = System.Drawing.Color.Red;
                                iFlag = i;
                                if (lastitem != null) lastitem.BackColor = oldColor;
                                btDelete.Enabled = true;
                                iSelected = i;

                                // EnsureVisible takes the list index, which equals the row number.
                                lstvList.EnsureVisible(i);
                                btDelete.Enabled = true;
                            }

                        }
                    } //End for 
                    // The message is shown unless the highlighted row is the one asked for.
                    if (iFlag == -1 || lstvList.Items[iFlag].SubItems[1].Text != tbIDINPUT.Text)
                    {
                        new Messageframe("Source ID: " + tbIDINPUT.Text, " not in the list of inventory !", "Try Again ").ShowDialog();
                    }
                    // The box is cleared after every search, found or not.
                    tbIDINPUT.Text = "";
                    tbIDINPUT.Focus();
                    return true;  // indicate that you handled this keystroke
                }
                // Call the base class
                return base.ProcessCmdKey(ref  msg, keyData);
            }
            else
                return false;
        }
        /////////////////////////////////////////////////////////////////////////////////////
        private void tbIDINPUT_Click(object sender, EventArgs e)
        {
            // Clicking the box opens the on-screen Keyboard with the ID label's caption. On OK,
            // textBoxNum is searched exactly like typed text, though the box itself is not filled.
            int i;

            Keyboard keyboard = new Keyboard();
            ListViewItem lastitem = null;
            keyboard.lblEntry.Text = lblSOURCEID.Text;
            if (keyboard.ShowDialog(this) == DialogResult.OK)
            {
                for (i = 0; i < iSize; i++)
                {
                    if (iFlag > -1) lastitem = lstvList.FindItemWithText(iFlag.ToString(), false, 0, false);
                    subinItem = lstvList.FindItemWithText(i.ToString(), false, 0, false);
                    if (subinItem != null)
                    {
                        if ((subinItem.SubItems[1].Text == keyboard.textBoxNum) && (iFlag != i))
                        {
                            oldColor = subinItem.BackColor;
                            subinItem.BackColor = System.Drawing.Color.Red;
                            iFlag = i;
                            iSelected = i;
                            if (lastitem != null) lastitem.BackColor = oldColor;
                            subinItem.EnsureVisible();
                            btDelete.Enabled = true;
                        }

                    }
                } //End for 
                if (iFlag == -1 || lstvList.Items[iFlag].SubItems[1].Text != keyboard.textBoxNum)
                {
                    new Messageframe("Source ID: " + keyboard.textBoxNum, " not in the list of inventory !", "Try Again ").ShowDialog();
                }
            }
            // The keyboard form is disposed whether or not OK was chosen.
            keyboard.Dispose();
        }
        /////////////////////////////////////////////////////////////////////////////////
        private void Initlist()
        {
            // Rows are numbered from 0 in the dictionary's enumeration order, each showing the
            // key, the remainder text and the store time.
            int i = 0;
            foreach(KeyValuePair<string, remainderD> pair in myInveP.myInventory )
            {
                subinItem = lstvList.Items.Add(i.ToString());
                subinItem.SubItems.Add(pair.Key);
                subinItem.SubItems.Add(pair.Value.getRemainder());
                subinItem.SubItems.Add(pair.Value.getDt().ToString());
                i++;
            }
        }

        private void lstvList_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Selecting a row only chooses it for Delete; the red highlight and iFlag stay where
            // they were. ItemIndex serves as the row number because numbering follows the list
            // index.
            if ((sender.GetType() == lstvList.GetType()) && e.IsSelected)
            {
                iSelected = e.ItemIndex;
                btDelete.Enabled = true;
            }
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            authoDialog authoDlg;
            // After confirmation, iSelected is removed at once if authority is already granted.
            Messageframe msg = new Messageframe("Delete this item ?", "Are you sure");
            if (DialogResult.Yes == msg.ShowDialog())
            {
                if (myInveP.isAutho()) // check authority
                {
                    removeInstitute(iSelected);
                    iSelected = -1;
                    inputFocuse();
                }
                else
                {
                    // Otherwise the code from the authority dialog is stored in cropData's static
                    // authoCode_input, and isAutho is asked again.
                    authoDlg = new authoDialog();
                    if (authoDlg.ShowDialog() == DialogResult.OK)
                    {
                        cropData.authoCode_input = authoDlg.authoCode;
                        if (myInveP.isAutho())
                        {
                            removeInstitute(iSelected);
                            // After -1 is stored, a later call with no new choice passes -1, which
                            // removeInstitute turns into a lookup that finds nothing.
                            iSelected = -1;
                            inputFocuse();
                        }
                        else
                        {
                            new Messageframe("Authority code", " not accepted !", "Try Again ").ShowDialog();
                        }
                    }
                }
                iDel = true;
            }
        }
        /////////////////////////////////////////////////////////////////////////////
        protected void inputFocuse()
        {
            // Clears the ID box and gives it focus for the next search.
            tbIDINPUT.Text = "";
            tbIDINPUT.Focus();
        }
       
        private void btClose_Click(object sender, EventArgs e)
        {

        }

        private void inventoryFrm_Load(object sender, EventArgs e)

        {

        }
        /////////////////////////////////////////////////////////////////////////////
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(inventoryFrm));
            this.lblSOURCEID = new System.Windows.Forms.Label();
            this.tbIDINPUT = new System.Windows.Forms.TextBox();
            this.btClose = new System.Windows.Forms.Button();
            this.lstvList = new System.Windows.Forms.ListView();
            this.columnNo = new System.Windows.Forms.ColumnHeader();
            this.columnSourceID = new System.Windows.Forms.ColumnHeader();
            this.columnRemainder = new System.Windows.Forms.ColumnHeader();
            this.columnTime = new System.Windows.Forms.ColumnHeader();
            this.btDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSOURCEID
            // 
            this.lblSOURCEID.AutoSize = true;
            this.lblSOURCEID.Location = new System.Drawing.Point(49, 27);
            this.lblSOURCEID.Name = "lblSOURCEID";
            this.lblSOURCEID.Size = new System.Drawing.Size(100, 25);
            this.lblSOURCEID.TabIndex = 0;
            this.lblSOURCEID.Text = "SourceID";
            // 
            // tbIDINPUT
            // 
            this.tbIDINPUT.Location = new System.Drawing.Point(175, 21);
            this.tbIDINPUT.Name = "tbIDINPUT";
            this.tbIDINPUT.Size = new System.Drawing.Size(230, 31);
            this.tbIDINPUT.TabIndex = 1;
            this.tbIDINPUT.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.tbIDINPUT.Click += new System.EventHandler(this.tbIDINPUT_Click);
            // 
            // btClose
            // 
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btClose.Location = new System.Drawing.Point(347, 453);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(98, 34);
            this.btClose.TabIndex = 3;
            this.btClose.Text = "Close";
            this.btClose.UseVisualStyleBackColor = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // lstvList
            // 
            this.lstvList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNo,
            this.columnSourceID,
            this.columnRemainder,
            this.columnTime});
            this.lstvList.FullRowSelect = true;
            this.lstvList.GridLines = true;
            this.lstvList.Location = new System.Drawing.Point(12, 61);
            this.lstvList.Name = "lstvList";
            this.lstvList.Size = new System.Drawing.Size(684, 375);
            this.lstvList.TabIndex = 4;
            this.lstvList.UseCompatibleStateImageBehavior = false;
            this.lstvList.View = System.Windows.Forms.View.Details;
            this.lstvList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstvList_ItemSelectionChanged);
            // 
            // columnNo
            // 
            this.columnNo.Text = "No";
            // 
            // columnSourceID
            // 
            this.columnSourceID.Text = "SourceID";
            this.columnSourceID.Width = 231;
            // 
            // columnRemainder
            // 
            this.columnRemainder.Text = "Remainder";
            this.columnRemainder.Width = 139;
            // 
            // columnTime
            // 
            this.columnTime.Text = "Store  Time";
            this.columnTime.Width = 255;
            // 
            // btDelete
            // 
            this.btDelete.Enabled = false;
            this.btDelete.Location = new System.Drawing.Point(54, 453);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(96, 34);
            this.btDelete.TabIndex = 5;
            this.btDelete.Text = "Delete";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // inventoryFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(708, 499);
            this.ControlBox = false;
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.lstvList);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.tbIDINPUT);
            this.Controls.Add(this.lblSOURCEID);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Margin = new System.Windows.Forms.Padding(6);
            this.Name = "inventoryFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Inventory Form";
            this.Load += new System.EventHandler(this.inventoryFrm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
