/*
 * Shows pairs of source and substitute IDs, read through the cropData object given to passPoint,
 * in a list whose No column numbers rows 1 to substiIDNo. passPoint must run before listSubID or
 * any event, since every path reads spData. A code typed or scanned into tbSubID is split on the
 * configured delimiter by checkBarcode and getBarcode, and the chosen field is matched against the
 * Substitute ID column; the matching row is painted red. Add and Delete first pass
 * spData.isAutho(), prompting for a code if needed, and keep substiIDNo equal to the row count. OK
 * copies all rows into subIDList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZendaRio
{
    public class subsIDlist : Form
    {
        private ListView listVSub;
        private ListViewItem subItem;
        private ListViewItem subItemold;
        private Button button1;
        private Button button2;
        private Button button3;
        private Label lblSubID;
        private Button btOk;
        private Button btCancel;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        /// <summary>
        /// Back colour of the highlighted row before it turned red; it is restored when another row
        /// is highlighted.
        /// </summary>
        private Color orgiColor;
        /// <summary>
        /// Number of the last highlighted row; 0 means no row has been painted yet, so there is no
        /// old colour to restore.
        /// </summary>
        private int iLastno;
        private bool iaddFlag;
        /// <summary>
        /// Row number used by Delete: -1 until a row is selected or highlighted, and 0 after a
        /// delete, which removeInstitute treats as the last row.
        /// </summary>
        private int iSelected;

        /// <summary>
        /// Field taken from the entered code by getBarcode and matched against the Substitute ID
        /// column.
        /// </summary>
        public string subID;
        /// <summary>
        /// Filled by btOk_Click with one "source&lt;delimiter&gt;substitute" string per row, in
        /// list order.
        /// </summary>
        public string[] subIDList;
        private Button btAdd;
        private Button btDelete;
        private cropData spData;
        private Messageframe msgFrame;
        private TextBox tbSubID;
        /// <summary>
        /// Stays false when reading the file fails, so a later listSubID call tries again; once
        /// true, rows are never loaded twice.
        /// </summary>
        public bool isFileOpened;
        private System.ComponentModel.Container components;


        public subsIDlist()
        {
            InitializeComponent();
            iLastno = 0;            //last highlight position
            iaddFlag = false;        //this is for add action 
            iSelected = -1;
            isFileOpened = false;
        }
        public void passPoint(cropData p)
        {
            spData = p;
        }

        /// <summary>
        /// Splits each stored entry at the first c into Source ID and Substitute ID. With c ':' the
        /// entry "A12:B34" becomes row "1", "A12", "B34"; anything after the first c, further c's
        /// included, goes to the substitute column.
        /// </summary>
        public void listSubID(char c)
        {
            try
            {
                if (!isFileOpened)
                {
                    if (!spData.readSubstitute()) { throw new System.Exception("Open Substitute code file failed !"); }
                    isFileOpened = true;
                    if (spData.substiIDNo != 0)
                    {
                        for (int i = 1; i <= spData.substiIDNo; i++)
                        {
                            int entryIndex = i-1;
                            int dot = spData.substiID[entryIndex].IndexOf(c);
                            // Entries whose delimiter is missing (-1) or at index 0 are skipped;
                            // the rows after them take the next number, and substiIDNo is set to
                            // the rows listed once the loop ends.
                            if ((dot > 0) && (dot < spData.substiID[entryIndex].Length) )
                            {
                                subItem = listVSub.Items.Add((listVSub.Items.Count + 1).ToString());
                                subItem.SubItems.Add(spData.substiID[entryIndex].Substring(0, dot));
                                subItem.SubItems.Add(spData.substiID[entryIndex].Substring(dot + 1));
                            }
                        }
                        spData.substiIDNo = listVSub.Items.Count;
                    }
                }
            }
            catch (Exception exp) 
            {
                // The error is only shown; rows already added before the failure stay in the list.
                new Messageframe(exp.Message).ShowDialog();
                return; 
            }
        }

        //---get barcode/substituteID and judge if wrong barcode ?
        private bool checkBarcode()
        {
            int position, delimiters;
            delimiters = 0;
            // Counts the delimiter characters in the entered code. With a delimiter of ',' and
            // text "A,B,C", delimiters is 2, which gives 3 fields.
            position = tbSubID.Text.IndexOf(spData.Delimited[spData.cDelimited]);
            if (position != (-1))
            {
                do
                {
                    delimiters++;
                    position = tbSubID.Text.IndexOf(spData.Delimited[spData.cDelimited], position + 1);
                }
                while (position != (-1));
            }

            // SourceBarcode[0] holds the expected number of fields. If it is 3 and the text is
            // "A,B", there are 2 fields, so the code is rejected and subID is left untouched.
            if ((delimiters + 1) != spData.SourceBarcode[0])
            {
                return false;
            }
            else
            {
                getBarcode(delimiters);
                return true;
            }
        }
        /// <summary>
        /// Cuts tbSubID.Text into No + 1 fields and keeps the one chosen by SourceBarcode[1],
        /// counted from 1. With No 0 the whole text is the ID. For a No above 3, or a field number
        /// not listed in the switch, subID keeps its earlier value.
        /// </summary>
        private void getBarcode(int No)
        {
            int cnt = 0;
            int i, pre;

            string[] codeno = new string[No + 1];
            pre = 0; //--no dot
            if (No == 0)
            { subID = tbSubID.Text; }
            else
            {
                do
                {
                    i = tbSubID.Text.IndexOf(spData.Delimited[spData.cDelimited], pre);
                    // For "A,B,C" with No 2: i is 1 and gives "A", pre becomes 2; then i is 3 and
                    // gives "B", pre becomes 4.
                    codeno[cnt] = tbSubID.Text.Substring(pre, i - pre);//--copy code
                    cnt++;
                    pre = i + 1;
                }
                while (cnt < No);
                // i still holds the last delimiter's index, so this takes everything after it:
                // length 5 - 3 - 1 = 1, giving "C".
                codeno[cnt] = tbSubID.Text.Substring(pre, tbSubID.Text.Length - i - 1);
                switch (No)
                {
                    case 1:
                        switch (spData.SourceBarcode[1])
                        {
                            case 1:
                                subID = codeno[0];
                                break;
                            case 2:
                                subID = codeno[1];
                                break;
                        }; break;
                    case 2:
                        switch (spData.SourceBarcode[1])
                        {
                            case 1:
                                subID = codeno[0];
                                break;
                            case 2:
                                subID = codeno[1];
                                break;
                            case 3:
                                subID = codeno[2];
                                break;
                        }; break;
                    case 3:
                        switch (spData.SourceBarcode[1])
                        {
                            case 1:
                                subID = codeno[0];
                                break;
                            case 2:
                                subID = codeno[1];
                                break;
                            case 3:
                                subID = codeno[2];
                                break;
                            case 4:
                                subID = codeno[3];
                                break;
                        }; break;
                }
            }
        }



        /// <summary>
        /// Paints the row held in subItem, not the row at index, so callers must point subItem at
        /// the wanted row first; index only becomes iSelected and iLastno.
        /// </summary>
        private void setSelBackcolor(int index)
        {
            if (iLastno != 0)
            {
                subItemold.BackColor = orgiColor;
            }
            orgiColor = subItem.BackColor;
            subItem.BackColor = System.Drawing.Color.Red;
            subItem.EnsureVisible();
            iSelected = index;
            iLastno = index;
            subItemold = subItem;
        }

        /// <summary>
        /// Appends a row numbered one past the current count, highlights it and enables Delete.
        /// </summary>
        private void addInstitute(string SourceID, string SubstituteID)
        {
            // The count is raised first so the new row's number equals the new count.
            spData.substiIDNo += 1;
            subItem = listVSub.Items.Add(spData.substiIDNo.ToString());
            subItem.SubItems.Add(SourceID);
            subItem.SubItems.Add(SubstituteID);

            setSelBackcolor(spData.substiIDNo); //设置为选中的颜色
            iSelected = spData.substiIDNo;
            if (!btDelete.Enabled) btDelete.Enabled = true;

        }
        
        /// <summary>
        /// Removes the row whose No text is index and moves every later row's number down by one,
        /// so numbers stay 1 to substiIDNo. With rows 1 to 4 and index 2, row 3 becomes 2, row 4
        /// becomes 3, and the count drops to 3.
        /// </summary>
        private void removeInstitute(int index)
        {
            // 0 stands for the last row.
            if (index == 0)
                index = spData.substiIDNo;

            // FindItemWithText looks only at the No text of each row, for the exact number.
            subItem = listVSub.FindItemWithText(index.ToString(), false, 0, false);
            subItem.Remove();
            if (index < spData.substiIDNo)
            {
                do
                {  //as the list tab is ascending ordered !--if deleted some row,the following (not deleted) row's index need be modified ..same as source ID!
                    index++;
                    // Later rows are still found by their old number, which this loop has not yet
                    // changed.
                    subItem = listVSub.FindItemWithText(index.ToString(), false, 0, false);
                    subItem.SubItems[0].Text = (index - 1).ToString();
                }
                while (index < spData.substiIDNo);
            }
            
            spData.substiIDNo--;
            if (spData.substiIDNo == 0)
            { btDelete.Enabled = false; }
        }

        /// <summary>
        /// Clears and focuses the text box so the next code can be entered at once.
        /// </summary>
        private void inputFocuse()
        {
            tbSubID.Text = "";
            tbSubID.Focus();
        }
        /// <summary>
        /// Only btOk, btAdd and btDelete get Click handlers. AcceptButton and CancelButton map
        /// Enter and Esc to btOk and btCancel, whose DialogResult closes the form, except that
        /// Enter in tbSubID is caught first by ProcessCmdKey.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(subsIDlist));
            this.listVSub = new System.Windows.Forms.ListView();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.lblSubID = new System.Windows.Forms.Label();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.btAdd = new System.Windows.Forms.Button();
            this.btDelete = new System.Windows.Forms.Button();
            this.tbSubID = new System.Windows.Forms.TextBox();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listVSub
            // 
            this.listVSub.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.listVSub.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listVSub.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listVSub.FullRowSelect = true;
            this.listVSub.GridLines = true;
            this.listVSub.LabelEdit = true;
            this.listVSub.LabelWrap = false;
            this.listVSub.Location = new System.Drawing.Point(31, 65);
            this.listVSub.Margin = new System.Windows.Forms.Padding(6);
            this.listVSub.MultiSelect = false;
            this.listVSub.Name = "listVSub";
            this.listVSub.Size = new System.Drawing.Size(569, 309);
            this.listVSub.TabIndex = 5;
            this.listVSub.UseCompatibleStateImageBehavior = false;
            this.listVSub.View = System.Windows.Forms.View.Details;
            this.listVSub.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listVSub_ItemSelectionChanged);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(78, 804);
            this.button1.Margin = new System.Windows.Forms.Padding(6);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(150, 44);
            this.button1.TabIndex = 1;
            this.button1.Text = "edit";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(288, 804);
            this.button2.Margin = new System.Windows.Forms.Padding(6);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(150, 44);
            this.button2.TabIndex = 2;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(520, 810);
            this.button3.Margin = new System.Windows.Forms.Padding(6);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(150, 44);
            this.button3.TabIndex = 3;
            this.button3.Text = "Cancel";
            this.button3.UseVisualStyleBackColor = true;
            // 
            // lblSubID
            // 
            this.lblSubID.AutoSize = true;
            this.lblSubID.Location = new System.Drawing.Point(26, 21);
            this.lblSubID.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblSubID.Name = "lblSubID";
            this.lblSubID.Size = new System.Drawing.Size(134, 25);
            this.lblSubID.TabIndex = 4;
            this.lblSubID.Text = "Substitute ID";
            // 
            // btOk
            // 
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(309, 397);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 32);
            this.btOk.TabIndex = 1;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(432, 397);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(97, 32);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // btAdd
            // 
            this.btAdd.Location = new System.Drawing.Point(43, 397);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(75, 32);
            this.btAdd.TabIndex = 3;
            this.btAdd.Text = "Add";
            this.btAdd.UseVisualStyleBackColor = true;
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // btDelete
            // 
            this.btDelete.Enabled = false;
            this.btDelete.Location = new System.Drawing.Point(155, 397);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(94, 32);
            this.btDelete.TabIndex = 4;
            this.btDelete.Text = "Delete";
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // tbSubID
            // 
            this.tbSubID.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbSubID.Location = new System.Drawing.Point(201, 20);
            this.tbSubID.Name = "tbSubID";
            this.tbSubID.Size = new System.Drawing.Size(265, 26);
            this.tbSubID.TabIndex = 0;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "No";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Source ID";
            this.columnHeader2.Width = 244;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Substitute ID";
            this.columnHeader3.Width = 266;
            // 
            // subsIDlist
            // 
            this.AcceptButton = this.btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(12F, 25F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(646, 452);
            this.ControlBox = false;
            this.Controls.Add(this.tbSubID);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.btAdd);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.lblSubID);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.listVSub);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(6);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "subsIDlist";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "subsIDlist";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Enter in tbSubID runs the search and returns true, so the key does not reach
        /// AcceptButton and close the dialog. Every other key, or a key from another control, goes
        /// to the base handler.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            int i = 1;
            IntPtr hwnd = msg.HWnd;
            if (this.tbSubID.Handle == hwnd)
            {
                if (keyData == System.Windows.Forms.Keys.Enter)
                {
                    if (checkBarcode())
                    {
                        if (spData.substiIDNo == 0)
                        {
                            new Messageframe("No item in the list !").ShowDialog(); tbSubID.Text = ""; return (true);
                        }
                        do
                        {
                            // Rows are looked up by their No text from 1 upward; a number with no
                            // row is skipped. If subID is "B34" and row 2 holds it, the loop
                            // breaks with i 2 and subItem on that row.
                            subItem = listVSub.FindItemWithText(i.ToString(), false, 0, false);
                            if (subItem != null)
                            {
                                if (subItem.SubItems[2].Text == subID)
                                { break; }
                            }
                            i++;
                        }
                        while (i <= spData.substiIDNo);
                        // i past the count means no row matched.
                        if (i <= spData.substiIDNo)
                        {
                            setSelBackcolor(i);
                            btDelete.Enabled = true;
                            inputFocuse();
                        }
                        if (i > spData.substiIDNo)
                        {
                            new Messageframe("No Item in the list !").ShowDialog();
                            inputFocuse();
                        }
                    }
                    else
                    {
                        new Messageframe("Wrong Code Format !").ShowDialog();
                        inputFocuse();
                    }

                    return (true);
                }
                else
                    return base.ProcessCmdKey(ref msg, keyData);
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }
        /// <summary>
        /// Both branches run the same input step. When not yet authorized, the code from
        /// authoDialog is stored and isAutho() is asked again before input is allowed.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            if (spData.isAutho())
            {
                InputForm inFrm = new InputForm();

                inFrm.setInput("SourceID:", "SubstituteID:");
                inFrm.txtInput1 = ""; inFrm.txtInput2 = "";
                //----input is shown, now be initial status
                if (DialogResult.OK == inFrm.ShowDialog())
                {
                    addInstitute(inFrm.txtInput1, inFrm.txtInput2);
                    inputFocuse();
                    iaddFlag = true;
                }
            }
            else
            {
                //--please input autho. code first--//
                authoDialog authoFrm = new authoDialog();
                if (authoFrm.ShowDialog() == DialogResult.OK)
                {
                    // authoCode_input is set on the cropData type, so the entered code outlives
                    // this form.
                    cropData.authoCode_input = authoFrm.authoCode;
                    if (spData.isAutho())
                    {
                        InputForm inFrm = new InputForm();
                        inFrm.setInput("SourceID:", "SubstituteID:");
                        inFrm.txtInput1 = ""; inFrm.txtInput2 = "";
                        //----input is shown, now be initial status
                        if (DialogResult.OK == inFrm.ShowDialog())
                        {
                            addInstitute(inFrm.txtInput1, inFrm.txtInput2);
                            inputFocuse();
                            iaddFlag = true;
                        }
                    }
                    else
                    {
                        Messageframe msgFrame = new Messageframe("Wrong Authorized Code !");
                        msgFrame.ShowDialog();
                        return;
                    }

                }
            }
        }
        /// <summary>
        /// Asks for a Yes first, then for authorization, then removes the row numbered iSelected.
        /// </summary>
        private void btDelete_Click(object sender, EventArgs e)
        {
            Messageframe delFrame = new Messageframe("Are you sure ", "to delete this item ?");

            if (DialogResult.Yes == delFrame.ShowDialog())
            {
                if (spData.isAutho())
                {
                    removeInstitute(iSelected); iSelected = 0;
                    inputFocuse();
                }
                else
                {
                    //--please input autho. code first--//
                    authoDialog authoFrm = new authoDialog();
                    if (authoFrm.ShowDialog() == DialogResult.OK)
                    {
                        cropData.authoCode_input = authoFrm.authoCode;
                        if (spData.isAutho())
                        {
                            removeInstitute(iSelected); iSelected = 0;
                            inputFocuse();
                        }
                        else
                        {
                            Messageframe msgFrame = new Messageframe("Wrong Authorized Code!");
                            msgFrame.ShowDialog();
                        }

                    }
                }
            }
            // Delete is disabled after every outcome, a No included, so a row must be chosen again
            // before the next delete.
            btDelete.Enabled = false;
        }

        /// <summary>
        /// Converts the list's 0-based ItemIndex into the 1-based row number, which matches No
        /// while rows stay in ascending order.
        /// </summary>
        private void listVSub_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Deselection events are ignored, so iSelected keeps the last chosen row.
            if ((listVSub.GetType() == sender.GetType()) && e.IsSelected == true)
            {
                iSelected = e.ItemIndex + 1;
                btDelete.Enabled = true;
            }
        }

        /// <summary>
        /// Runs before the dialog closes, since btOk's DialogResult is OK. A row "A12", "B34" with
        /// delimiter ',' becomes "A12,B34". It reads rows by position, so substiIDNo must equal the
        /// row count.
        /// </summary>
        private void btOk_Click(object sender, EventArgs e)
        {
            subIDList = new string[spData.substiIDNo];
            string delimiter = new string(spData.Delimited[spData.cDelimited], 1);
            ListViewItem row;
            int i = 0;
            if (0 < spData.substiIDNo)
            {
                do
                {
                    row = listVSub.Items[i];
                    subItem = row;
                    subIDList[i] = subItem.SubItems[1].Text + delimiter + row.SubItems[2].Text;
                    i++;
                }
                while (i < spData.substiIDNo);
            }
        }

        /// <summary>
        /// Same search as Enter in tbSubID, but the code comes from the on-screen Keyboard dialog
        /// and rows are scanned by 0-based position instead of by No text.
        /// </summary>
        private void lblnSubID_Click_1(object sender, EventArgs e)
        {
            int i = 0;
            ListViewItem row;
            Keyboard numPad = new Keyboard();
            numPad.lblEntry.Text = lblSubID.Text;
            if (numPad.ShowDialog() == DialogResult.OK)
            {
                tbSubID.Text = numPad.textBoxNum;
                if (checkBarcode())
                {
                    if (spData.substiIDNo == 0)
                    {
                        new Messageframe("Item not in the list !").ShowDialog(); tbSubID.Text = ""; return;
                    }
                    do
                    {
                        row = listVSub.Items[i];
                        subItem = row;
                        if (row != null)
                        {
                            if (row.SubItems[2].Text == subID)
                            { break; }
                        }
                        i++;
                    }
                    while (i < spData.substiIDNo);
                    // Here i is a 0-based position, so setSelBackcolor records a number one lower
                    // than the row's No.
                    if (i < spData.substiIDNo)
                    { setSelBackcolor(i); }

                    // The not-found message appears only while iSelected is still -1, that is,
                    // before any row has been selected or highlighted in this form.
                    if (iSelected == -1)
                    {
                        new Messageframe(tbSubID.Text + " not in list !",
                            "Ensure input Substitute code rather than Source code ", "Try Again !").ShowDialog();
                    }
                }
                else
                {
                    new Messageframe("Wrong Code Format !").ShowDialog();
                    return;
                }
            }
        }

        /// <summary>
        /// On disposing, designer components are released and the result array is dropped;
        /// base.Dispose runs in every path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null) components.Dispose();
                    if (subIDList != null) subIDList = null;
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }
}
