/*
 * Shows a dialog that lists source and substitute ID pairs and lets the user confirm a substitute
 * code typed into the text box. The caller hands over the shared cropData with passPoint and then
 * calls listSubID, which reads the pairs through that object and fills the list. Pressing Return
 * in the text box looks up the code in the substitute column, highlights the matching row red and
 * asks for confirmation. bFlag becomes true only when a listed code is accepted. Clicking a row
 * highlights it the same way and copies its substitute code into the box. subID holds the result:
 * the raw text when OK is clicked, or one delimited field chosen by getBarcode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ZendaRio
{
    public class SubstituteD : Form
    {
        private Label label1;
        private TextBox tbSubID;
        private Button btOk;
        private Button btCancel;
        private Label label2;
        /// <summary>
        /// Shared data supplied by passPoint. The list entries, the delimiter and the IDs used here
        /// are all read from it, so it must be set before listSubID or any key handling runs.
        /// </summary>
        public cropData spData;
        private ListView lstvSubstitute;
        /// <summary>
        /// Row being worked on. setSelBackcolor paints whichever row this holds, so callers set it
        /// first.
        /// </summary>
        private ListViewItem subItem=null;
        /// <summary>
        /// Row highlighted last, kept so its colour can be restored when the highlight moves.
        /// </summary>
        private ListViewItem subItemold = null;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        /// <summary>
        /// Resulting code: the raw text when OK is clicked, or one delimited field when getBarcode
        /// picks it.
        /// </summary>
        public string subID;
        /// <summary>
        /// True once the user confirms a code found in the substitute column; set false when an
        /// unlisted code is confirmed.
        /// </summary>
        public bool bFlag;
        /// <summary>
        /// 1-based position of the highlighted row. 0 means no row is highlighted, which is why
        /// positions start at 1.
        /// </summary>
        public int iLastno;
        /// <summary>
        /// The row's position numbered from 1, unlike the ListView's own index.
        /// </summary>
        public int iSelected;
        /// <summary>
        /// Colour the highlighted row had before it turned red, given back when the highlight
        /// moves.
        /// </summary>
        public Color orgiColor;
        private System.ComponentModel.Container components = null;
        public SubstituteD()
        {
            InitializeComponent();
            iLastno = 0; bFlag = false;
            iSelected = -1;
        }
        /////////////////////////////////////////////
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /////////////////////////////////////////////
        public void passPoint(cropData p)
        {
            spData = p;
        }
        ////////////////////////////////////////////
        public void listSubID()
        {
            int i, iCommaposit;
            try
            {
                // readSubstitute fills substiID and substiIDNo. A false result becomes an
                // exception, so the catch below reports it and no rows are added.
                if(!spData.readSubstitute())
                    throw new Exception("Open Substitute code file failed !");
                if (spData.substiIDNo != 0)
                {
                    for (i = 1; i <= spData.substiIDNo; i++)
                    {
                        // Each entry is split at its first delimiter into source ID and substitute
                        // ID.
                        iCommaposit = spData.substiID[i - 1].IndexOf(spData.Delimited[spData.cDelimited]);
                        // An entry with no delimiter (-1) or one starting with it (0) adds no row,
                        // so the list can hold fewer rows than substiIDNo. With a comma as
                        // delimiter, the first entry "P7,S9" gives the row 1, P7, S9.
                        if ((iCommaposit > 0) && (iCommaposit < spData.substiID[i - 1].Length))
                        {
                            // The No column shows the entry's position from 1, even when earlier
                            // entries were skipped.
                            subItem = lstvSubstitute.Items.Add(i.ToString());
                            subItem.SubItems.Add(spData.substiID[i - 1].Substring(0, iCommaposit));
                            subItem.SubItems.Add(spData.substiID[i - 1].Substring(iCommaposit + 1));
                        }


                    }
                }
                tbSubID.Focus();
            }
            catch (Exception err)
            {
                // A failure while reading or listing is shown with the exception text, and the
                // dialog keeps any rows already added.
                MessageBox.Show(err.Message, "Read File Frame");
            }
        }


        //////////////////////////////////////////////////////////////////
        private bool checkBarcode()
        {
            // Counts the delimiters in the typed text. With none, the whole text is the code.
            int iPosit = tbSubID.Text.IndexOf(spData.Delimited[spData.cDelimited], 0);
            int iNoBarcode=0;
            if (iPosit == -1)
                subID = tbSubID.Text;
            else
            {
                do
                {
                    iNoBarcode++;
                    iPosit = tbSubID.Text.IndexOf(spData.Delimited[spData.cDelimited], iPosit + 1);
                } while (iPosit != -1);
                // Here iNoBarcode is at least 1, since the do loop counts once before testing.
                if (iNoBarcode == 0)
                    subID = tbSubID.Text;
                else
                    getBarcode(iNoBarcode); 
            }
             // Returns true whatever the text holds.
             return true;
        }
        /////////////////////////////////////////////////////////////////
        private void getBarcode(int No)
        {
            string[] strArray;
            int iBegin, iNext, i;
            iNext = 0;
            iBegin = 0;
            // One slot more than the count of delimiters, since n delimiters give n+1 fields. For
            // "A,B,C" with a comma delimiter, No is 2 and the fields are A, B and C;
            // SourceBarcode[1] = 2 then makes subID B.
            strArray = new string[No + 1];
            if (No == 0)
                subID = tbSubID.Text;
            else
            {
                i = 0;
                do
                {
                    // Each pass takes the text from iBegin up to the next delimiter, then moves
                    // past it.
                    iNext = tbSubID.Text.IndexOf(spData.Delimited[spData.cDelimited], iBegin);
                    strArray[i] = tbSubID.Text.Substring(iBegin, iNext - iBegin);
                    i++;
                    iBegin = iNext + 1;
                } while (i < No);
                // The last field runs from just after the final delimiter to the end. iBegin
                // equals iNext+1 here, so the length is the rest of the text.
                strArray[i] = tbSubID.Text.Substring(iBegin, tbSubID.Text.Length - iNext - 1);
                // SourceBarcode[1] names the field from 1. Only 1 to 3 delimiters are handled;
                // with more, or with a field number beyond the count, subID keeps its previous
                // value.
                switch (No)
                {
                    case 1:
                        switch (spData.SourceBarcode[1])
                        {
                            case 1:
                                subID = strArray[0];
                                break;
                            case 2:
                                subID = strArray[1];
                                break;
                        }
                        break;
                    case 2:
                        switch (spData.SourceBarcode[1])
                        {
                            case 1:
                                subID = strArray[0];
                                break;
                            case 2:
                                subID = strArray[1];
                                break;
                            case 3:
                                subID = strArray[2];
                                break;
                        }
                        break;
                    case 3:
                        switch (spData.SourceBarcode[1])
                        {
                            case 1:
                                subID = strArray[0];
                                break;
                            case 2:
                                subID = strArray[1];
                                break;
                            case 3:
                                subID = strArray[2];
                                break;
                            case 4:
                                subID = strArray[3];
                                break;
                        }
                        break;
                }
            }
        }
        ////////////////////////////////////////////////////////////////////////
        private bool compareID()
        {
            // checkBarcode fills subID, but the result compares only PacketSID with SourceID in
            // the shared data.
            if (!this.checkBarcode())
                return false;
            else
             return(spData.PacketSID == spData.SourceID);
        }
        /////////////////////////////////////////////////////////////////////
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            int i=1;
            // Only keys aimed at the code text box are handled here; the rest go to the base form.
            if (tbSubID.Handle == msg.HWnd)
            {
                if (keyData == System.Windows.Forms.Keys.Return)
                {
                    // With no substitute entries there is nothing to check, so Return closes the
                    // dialog and the key is consumed.
                    if (spData.substiIDNo == 0)
                    {
                        this.Close(); return true;
                    }
                    // Looks for the row whose substitute column equals the typed text, i being its
                    // position from 1. If the loop ends with i = substiIDNo+1, there was no match.
                    do
                    {
                        // listSubID may have skipped entries, so positions past the last row yield
                        // null instead of indexing out of range.
                        subItem = (i <= lstvSubstitute.Items.Count) ? lstvSubstitute.Items[i - 1] : null;

                        if (subItem != null && subItem.SubItems[2].Text == tbSubID.Text)
                            break;
                        i++;
                    } while (i <= spData.substiIDNo);

                    if (i <= spData.substiIDNo)
                    {
                        // i is 1-based, matching iSelected and iLastno.
                        iSelected = i;
                        setSelBackcolor(i);
                        // The source column equals the current SourceID, so the code is listed for
                        // this very source.
                        if (subItem.SubItems[1].Text == spData.SourceID)
                        {
                            this.setSelBackcolor(i);
                            if (new Messageframe("Substitute ID is in the list", "Are you sure to use this ID ?").ShowDialog() == DialogResult.Yes)
                                bFlag = true;
                            else
                            {
                                // Declining clears the box and consumes the key, so the dialog
                                // stays open for another try.
                                tbSubID.Text = ""; tbSubID.Focus();
                                return true;    
                            }
                        }
                        else
                        {
                            if (new Messageframe("Substitute ID is in the list but not match", "Are you sure to use this ID ?").ShowDialog() == DialogResult.Yes)
                                bFlag = true;
                            else
                            {   tbSubID.Text = ""; tbSubID.Focus();
                                return true;
                            }
                        }
                        // After a Yes, the key goes to the base handler instead of being consumed,
                        // so the form's usual Return processing still runs.
                        return base.ProcessCmdKey(ref msg, Keys.Return);
                    }

                    // No row matches, so only the row highlighted before gets its colour back. An
                    // unlisted code that the user confirms closes the dialog with bFlag false.
                    if (iLastno != 0) subItemold.BackColor = orgiColor;
                    if (DialogResult.Yes == new Messageframe("Substitute ID is not in the list or not match", "Are you sure to use this ID ?").ShowDialog())
                    {
                        bFlag = false;
                        this.Close();
                        return base.ProcessCmdKey(ref msg, Keys.Return);
                    }
                    else
                    { tbSubID.Text = ""; tbSubID.Focus(); 
                        return true;
                    }
                }
                // Call the base class
                return base.ProcessCmdKey(ref msg, keyData);
            } 
            else
                // Call the base class
                return base.ProcessCmdKey(ref msg, keyData);
        } 
        /////////////////////////////////////////////////////////////////////////////////
        private void btOk_Click(object sender, EventArgs e)
        {
            // OK copies the raw text as the result, replacing any field getBarcode chose; the
            // button's DialogResult then closes the dialog.
            subID = tbSubID.Text;
        }
        /// <summary>
        /// Moves the red highlight to subItem. The previous row gets back its saved colour,
        /// subItem's own colour is saved, it turns red and is scrolled into view, and index becomes
        /// iLastno. index must be the 1-based position so that 0 keeps meaning no highlight.
        /// </summary>
        private void setSelBackcolor(int index)
        {
            if (iLastno !=0)
                subItemold.BackColor = orgiColor;            
            orgiColor = subItem.BackColor;
            subItem.BackColor = System.Drawing.Color.Red;
            subItem.EnsureVisible();
            iLastno = index;
            subItemold = subItem;
        }

        /// <summary>
        /// Clicking a row highlights it and copies its substitute code into the text box, so a
        /// following Return finds that same row.
        /// </summary>
        private void lstvSubstitute_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // Deselect events are ignored.
            if ((lstvSubstitute.GetType() == sender.GetType()) && e.IsSelected)
            {
                // ItemIndex counts from 0, so 1 is added to keep iSelected 1-based.
                iSelected = e.ItemIndex + 1;
                subItem = e.Item;
                this.setSelBackcolor(iSelected);
                tbSubID.Text = subItem.SubItems[2].Text;
                
            }
        }

        /////////////////////////////////////////////////////////////////////////////////
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubstituteD));
            this.label1 = new System.Windows.Forms.Label();
            this.tbSubID = new System.Windows.Forms.TextBox();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.lstvSubstitute = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label1.Location = new System.Drawing.Point(37, 360);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(185, 29);
            this.label1.TabIndex = 0;
            this.label1.Text = "Substitute code:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // tbSubID
            // 
            this.tbSubID.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.tbSubID.Location = new System.Drawing.Point(239, 363);
            this.tbSubID.Name = "tbSubID";
            this.tbSubID.Size = new System.Drawing.Size(264, 26);
            this.tbSubID.TabIndex = 1;
            // 
            // btOk
            // 
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(99, 425);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 41);
            this.btOk.TabIndex = 2;
            this.btOk.Text = "OK";
            this.btOk.UseVisualStyleBackColor = true;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(333, 425);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(128, 41);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.label2.Location = new System.Drawing.Point(151, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(174, 25);
            this.label2.TabIndex = 4;
            this.label2.Text = "Substitute ID List";
            // 
            // lstvSubstitute
            // 
            this.lstvSubstitute.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.lstvSubstitute.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.lstvSubstitute.FullRowSelect = true;
            this.lstvSubstitute.GridLines = true;
            this.lstvSubstitute.LabelEdit = true;
            this.lstvSubstitute.LabelWrap = false;
            this.lstvSubstitute.Location = new System.Drawing.Point(42, 71);
            this.lstvSubstitute.Name = "lstvSubstitute";
            this.lstvSubstitute.Size = new System.Drawing.Size(461, 259);
            this.lstvSubstitute.TabIndex = 5;
            this.lstvSubstitute.UseCompatibleStateImageBehavior = false;
            this.lstvSubstitute.View = System.Windows.Forms.View.Details;
            this.lstvSubstitute.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lstvSubstitute_ItemSelectionChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "No";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Source ID";
            this.columnHeader2.Width = 200;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Substitute ID";
            this.columnHeader3.Width = 200;
            // 
            // SubstituteD
            // 
            this.AcceptButton = this.btOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(540, 478);
            this.ControlBox = false;
            this.Controls.Add(this.lstvSubstitute);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.tbSubID);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.Name = "SubstituteD";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Substitute";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
