/*
 * Event handlers for a seed-counting form that drives a counter device over `mySerialCom` and
 * records each sample or batch as a row in `lstvList`. They share form state: `iTotal` is the
 * number of rows added, `iCurrentNo`/`iBatchNo`/`iCountBatch` track batch position, `iDone` marks
 * that a count has finished, `iFile_Save` records whether counted data was saved, and `subItem`
 * points at the row being filled. Feeding starts with `SetSpeed` at a speed value and stops with
 * `SetSpeed("0")`. The admin menus accept a code only if it equals `cropData.authoAdmin`, then
 * save settings to text files under `cropData.Path_File`. Remote mode polls a second serial link
 * on the UI thread while helper threads show waiting messages and read data.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;

namespace ZendaRio
{
   public partial class Form1 : Form
    {
        #region settings of Properties

        public delegate void controlRemoveDelegate(int iFlag);
        public delegate void setNextVHDelegate(bool iF);
        public delegate void setClosingDelegate(bool iF);
        public delegate void setlblIDVHDelegate(bool iF);
        public delegate void setInputVHDelegate(bool iF);
        public delegate void setSaveasDelegate(bool iF);

        #endregion
    #region Methodenof Events

        /// <summary>
        /// Toggles between feeding and pausing, choosing the branch by the button's own text.
        /// "Pause" means a count is running, so a click stops the feed; any other text starts or
        /// resumes the feed.
        /// </summary>
        private void btStart_Click(object sender, EventArgs e)
        {
            try
            {
                if (btStart.Text == "Pause")
                {
                    // A non-zero return from `SetSpeed` is taken as failure. The method returns
                    // before changing the text, so the button still reads "Pause" and the user can
                    // click again.
                    if (mySerialCom.SetSpeed("0") != 0)
                    {
                        new Messageframe("Start failed! Try again!").ShowDialog();
                        return;
                    }
                    btStart.Text = "Start";
                    // Only mode '0' shows the Go Next button, so it is hidden again whenever
                    // counting pauses in that mode.
                    if (cpData.cMode == '0')
                    {
                        btGoNext.Visible = false;
                    }
                    setSampleState("Waiting...", origColor);

                }
                else
                { 
                    // `iDone` set means the previous count finished, so this start opens a new
                    // sample. A resume after a pause skips this block and keeps counting into the
                    // same row.
                    if(iDone)
                    {
                        iDone = false;
                        if (cpData.cMode == '0')
                        {
                            // Example: with `iTotal` 4 the new row is numbered "5" and gets source
                            // id "S0005".
                            sSourceId = "S000" + (iTotal + 1).ToString();                            
                            // Row columns in order are number, source id, crop name, location,
                            // count (left empty here) and remark. `btGoNext_Click` later writes
                            // the count into column 4.
                            subItem = lstvList.Items.Add((iTotal + 1).ToString());
                            bool isChecked = subItem.Checked;
                            subItem.SubItems.Add(sSourceId);
                            subItem.SubItems.Add(cpData.Cropname);
                            subItem.SubItems.Add(cpData.Location);
                            subItem.SubItems.Add("");
                            subItem.SubItems.Add(cpData.Remark);
                            
                            subItem.BackColor = Color.Red;
                           
                            // `iTotal` has not been incremented yet, so as a zero-based index it
                            // already points at the row just added.
                            lstvList.EnsureVisible(iTotal);
                            btDump.Enabled = false;
                            // Clears the device counter before feeding, so the new row's count
                            // starts from zero.
                            mySerialCom.SetCount(0);

                            iCurrentNo = 1;
                            // `iTotal` grows only after the row is added, which keeps row numbers
                            // starting at 1 and the index in `EnsureVisible` correct.
                            iTotal = iTotal + 1;
                        }
                    }
                    setDone(true);
                    setDump(false);


                    // The speed is sent exactly as typed in the feed-speed box; the return value
                    // is not checked on this path.
                    mySerialCom.SetSpeed(tbFeedSpeed.Text);
                    btStart.Text = "Pause";
                    lblBarcodeTotal.Text = "";

                    btStart.Focus();
                    if (cpData.cMode == '0')
                    {
                        btGoNext.Visible = true;
                        
                    }
                    
                    setSampleState("Counting...", Color.Green);

                    // Marks the newly counted data as unsaved; the view-data menu checks this flag
                    // before it opens.
                    iFile_Save = false;

                }
            }
            catch(Exception ex)
            {
                new Messageframe(ex.Message).ShowDialog();
            }
        }


        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            saveEfile();
        }

        /// <summary>
        /// Opens the inventory dialog only when inventory data exists. The file is rewritten only
        /// if the dialog returns OK and reports a deletion through `iDel`.
        /// </summary>
        private void checkEnventoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
               if(0==cpData.myInventory.Count)
                {  
                    new Messageframe("No Inventory Data !").ShowDialog();
                    return;
                }

                inventoryFrm inventoryForm = new inventoryFrm(cpData);
                if ((DialogResult.OK == inventoryForm.ShowDialog(this)) && inventoryForm.iDel)
                {
                    // This is the same inventory file that `Form1_FormClosing` writes on exit.
                    string invFile = cropData.Path_File + "\\Inventory_TS.txt";
                    cpData.writeInventory(invFile);
                }
            }
            catch (Exception ex)
            {
                new Messageframe(ex.Message).ShowDialog();
            }
        }

        /// <summary>
        /// Shows the compiled help file from a fixed path on drive C.
        /// </summary>
        private void manualToolStripMenuItem_Click(object sender, EventArgs e)
        {           
            string helpFileStr;

            helpFileStr = "c:\\Touch Screen Seed Counter\\Help File\\Seed Counter Help File.chm";            
            try
            {
                // A missing file is thrown as an exception so the shared catch block shows the
                // message to the user.
                if (File.Exists(helpFileStr)==false)
                {
                    throw new Exception("Help File is unavailable");
                }              
                
                Help.ShowHelp(this, helpFileStr);

            }
            catch (Exception ex)
            {
                new Messageframe(ex.Message).ShowDialog();
            
            }
        }

        /// <summary>
        /// Moves to the next sample or batch. Mode '0' counts directly. Any other mode (edit mode)
        /// either switches the screen to ID entry (pre-arranged) or appends a single-batch row and
        /// counts it. Errors, including a failed file open, end in a message box.
        /// </summary>
        private void btNext_Click(object sender, EventArgs e)
        {
            try
            {
                // When `iCountBatch` equals `iBatchNo` a new group of batches begins; otherwise
                // counting continues inside the current group.
                if (cpData.cMode == '0')
                {
                    //**********normal mode *****************
                    if (iCountBatch == iBatchNo)
                    {
                        tbFeedSpeed.Enabled = false;
                        // Pre-arranged mode takes feed speeds from the totalize dialog if one
                        // exists, opens the data sheet and makes sure the valve is open before
                        // counting.
                        if (fCountMode == CountMode.PreArranged)
                        {
                            if (totalizeDialog1 != null)
                            {
                                cpData.feedSpeed_h = totalizeDialog1.FeedValue_h;
                                cpData.feedSpeed_l = totalizeDialog1.FeedValue_l;
                            }
                            // A false result from `openEFile` is turned into an exception, so
                            // nothing after this point runs.
                            if (!openEFile("Sheet1"))
                            {
                                throw new Exception("Open File failed!");
                            }
                            if (mySerialCom.ValveState == EvlopeValve.CLOSED)
                            {
                                mySerialCom.OpenValve();
                            }
                            tbFeedSpeed.Text = cpData.feedSpeed_h;
                            lblBatchNo.Text = "1";
                            lblPacketNo.Text = "1";
                            //***** get to next record prepare to count ************
                            int iRow = 1 - iBatchNo + iTotal;
                            subItem = lstvList.FindItemWithText((iRow).ToString());
                            // The number of rows in the sub-batch comes from the source id text in
                            // column 1 of the group's first row.
                            subBatchNo = getsubBatchNo(subItem.SubItems[1].Text);

                            // Colors the `subBatchNo` consecutive rows from `iRow` onward, marking
                            // them as the current group.
                            for (int n = 0; n < subBatchNo; n++)
                            {
                                subItemFirst = lstvList.FindItemWithText((n + iRow).ToString());
                                subItemFirst.BackColor = Color.BlueViolet;
                            }

                            // `getNextItem` prepares the record to count; `subItemFirst` is then
                            // scrolled into view and marked red as the active row.
                            getNextItem(iRow);
                            subItemFirst.EnsureVisible();
                            subItemFirst.BackColor = Color.Red;


                            iCurrentNo = 1;
                            setCounter("0");

                            setSampleState("Counting...", Color.Green);

                            iFile_Save = false;

                            iDone = false;
                            // Feeding restarts at the high speed only after the labels, counter
                            // and flags have been reset for the new record.
                            mySerialCom.SetSpeed(cpData.feedSpeed_h);

                            setDone(true);
                            setDump(false);
                        }
                        else
                        {
                            // Other count modes append a new row numbered `iTotal + 1` with source
                            // id "B0" plus that number. Example: `iTotal` 3 gives row "4" and
                            // "B04".
                            subItem = lstvList.Items.Add((iTotal + 1).ToString());
                            lstvList.EnsureVisible(iTotal);
                            cpData.SourceID = "B0" + (iTotal + 1);
                            subItem.SubItems.Add(cpData.SourceID);

                            lblPacketNo.Text = "1";
                            lblBatchNo.Text = "1";
                            setCounter("0");

                            singleBatch1.SourceID = cpData.SourceID;
                            batchCount();
                            // While the batch count has not finished, Next is disabled so a second
                            // batch cannot start on top of it.
                            if (!iDone)
                            {
                                btNext.Enabled = false;
                            }

                        }
                    }
                    else
                    {
                        // Row of the next batch inside the group. Example: `iTotal` 12, `iBatchNo`
                        // 4 and `iCountBatch` 2 give row 11.
                        int iRow = iCountBatch - iBatchNo + iTotal + 1;

                        subItem = lstvList.FindItemWithText((iRow).ToString());
                        subBatchNo = getsubBatchNo(subItem.SubItems[1].Text);

                        for (int n = 0; n < subBatchNo; n++)
                        {
                            // Each pass points `subItemFirst` at row `iRow` and colors it through
                            // `setlstvColor`.
                            subItemFirst = lstvList.FindItemWithText((iRow).ToString());
                            setlstvColor(Color.BlueViolet);

                        }

                        getNextItem(iRow);

                        iCurrentNo = 1;
                        setlstvColor(Color.Red);


                        setSampleState("Counting...", Color.Green);

                        iFile_Save = false;
                        // Both counts are reset so that the change check in the counting code
                        // starts fresh for this batch.
                        newCount = 0;
                        oldCount = 0;


                        // The valve is opened only if the device reports it closed, so it is not
                        // toggled when already open.
                        if (mySerialCom.ValveState == EvlopeValve.CLOSED)
                        {
                            mySerialCom.OpenValve();
                        }
                        lblBatchNo.Text = "1";
                        lblPacketNo.Text = "1";
                        iDone = false;
                        setCounter("0");
                        mySerialCom.SetSpeed(cpData.feedSpeed_h);
                        setFeedSpeed(cpData.feedSpeed_h);
                        setDone(true);
                        setDump(false);
                    }
                }
                //*****************   edit mode ***********************
                else
                {
                    // In edit mode with a pre-arranged list, the sheet is opened and the screen
                    // switches to ID entry instead of starting the feed.
                    if (fCountMode == CountMode.PreArranged)
                    {
                        if (totalizeDialog1 != null)
                        {
                            cpData.feedSpeed_h = totalizeDialog1.FeedValue_h;
                            cpData.feedSpeed_l = totalizeDialog1.FeedValue_l;
                        }
                        if (!openEFile("Sheet1"))
                        {
                            throw new Exception("Open File failed!");
                        }

                        setSampleState("Waiting",origColor);

                        setNextVH(false);
                        setlblIDVH(true);

                        // Scrolls to the group's first row, using the same `1 - iBatchNo + iTotal`
                        // formula as the normal-mode branch.
                        lstvList.EnsureVisible(1 - iBatchNo + iTotal);
                        FocusID();
                    }
                    else
                    {
                        // Without a pre-arranged list, a new row is appended and counted as a
                        // single batch, like the normal-mode branch above.
                        subItem = lstvList.Items.Add((iTotal + 1).ToString());
                        lstvList.EnsureVisible(iTotal);
                        cpData.SourceID = "B0" + (iTotal + 1);
                        subItem.SubItems.Add(cpData.SourceID);
                        // The batch number shown comes from `iCurrentNo` before the packet and
                        // batch labels are reset to "1".
                        iBatch = iCurrentNo;
                        setBatchNo(iBatch.ToString());
                        lblPacketNo.Text = "1";
                        lblBatchNo.Text = "1";
                        setCounter("0");

                        // A fresh `SingleBatch` is created here, whereas the normal-mode branch
                        // reuses the existing `singleBatch1`. Its first packet id is always "P01".
                        singleBatch1 = new SingleBatch();
                        singleBatch1.SourceID = cpData.SourceID;
                        singleBatch1.PacketID = "P01";
                        batchCount();
                    }  
                }

                // After every branch, Next stays disabled until the current count reports that it
                // is done.
                if (!iDone)
                    btNext.Enabled = false;
            }

            catch (Exception ex)
            {
               new Messageframe(ex.Message).ShowDialog();

            }

        }

        /// <summary>
        /// Opens a read-only view of the counted samples. Nothing is shown if no rows exist or if
        /// the data has already been saved.
        /// </summary>
        private void viewDataCountedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int i, j;
            try
            {
                if (iTotal == 0)
                {
                    throw new Exception("No sample ready to view");
                }

                if (iFile_Save == true)
                {
                    throw new Exception("Sample has been saved, Please use Option->Open Tested Sample or Excel to view!");
                }

                viewcountSample viewcountsampleDialog;


                // The count mode is passed to the dialog as a signed byte, presumably to select
                // its column layout.
                viewcountsampleDialog = new viewcountSample((sbyte)fCountMode);

                viewcountsampleDialog.listControl();

                // Rows are looked up by their numbers 1 to `iTotal`. Only checked rows are passed
                // on; `btGoNext_Click` checks a row once its count has been recorded.
                for (i = 0; i < iTotal; i++)
                {
                    j = i + 1;
                    subItem = lstvList.FindItemWithText((j).ToString());
                    if (subItem.Checked)
                    {
                        viewcountsampleDialog.itemList(j, subItem);
                    }

                }

                viewcountsampleDialog.ShowDialog();

            }
            catch (Exception ex)
            {

                new Messageframe(ex.Message).ShowDialog();
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About aboutDialog = new About();
            aboutDialog.ShowDialog();
        }

        /// <summary>
        /// On closing, the feed is stopped first, but only when the port is open. Then the
        /// inventory, the count and the remaining files are written.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            string invFile;
            invFile = cropData.Path_File + "\\Inventory_TS.txt";
            
            if (mySerialCom.mySerialPort.IsOpen)
            {
                mySerialCom.SetSpeed("0");
            }
            cpData.writeInventory(invFile);

            writeCount();
            closeTFH();
            
        }

        

        //******************************************
        //            Bar code format setting
        //*******************************************

        private void menuBarcodeformat_Click(object sender, EventArgs e)
        {
            // Opens the barcode format editor after a valid admin code. On OK, it copies three
            // source and five packet order values into `cpData`, corrects the mode, and saves the
            // barcode and count-mode files.
            BarcodeDef barcodeDefDialog;
            int i;
            cropData myCrop;
            string barcodeFormatFile;
            authoDialog authoFormat = new authoDialog();
            if (authoFormat.ShowDialog() == DialogResult.OK)
            {
                if (cropData.authoAdmin == authoFormat.authoCode)
                {
                    barcodeFormatFile = cropData.Path_File + "\\barcode format.txt";

                    string CountmodeFile = cropData.Path_File + "\\count mode.txt";

                    //**************Bar code format setting
                    barcodeDefDialog = new BarcodeDef(5, 6, cpData);

                    barcodeDefDialog.setSourcebarcodeFormat(cpData.SourceBarcode);
                    barcodeDefDialog.setPacketbarcodeFormat(cpData.PacketBarcode);
                    barcodeDefDialog.initBarcode = cpData.initBarcode;
                    barcodeDefDialog.setDelimited(cpData.cDelimited);
                    barcodeDefDialog.iauthoFlag = false;                    

                    if (barcodeDefDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        cpData.initBarcode = barcodeDefDialog.initBarcode;
                        //**************Bar code format setting
                        for (i = 0; i < 3; i++)
                        {
                            // Copies the source barcode order back from the dialog, one entry at a
                            // time for indices 0 to 2.
                            cpData.SourceBarcode[i] = barcodeDefDialog.SourceOrder[i];
                        }
                        myCrop = cpData;

                        // Mode '1' needs a non-zero first source entry. If it is 0, the mode falls
                        // back to '0'.
                        if ((myCrop.SourceBarcode[0] == 0) && (myCrop.cMode == '1'))
                            myCrop.cMode = '0';

                        for (i = 0; i < 5; i++)
                        {
                            cpData.PacketBarcode[i] = barcodeDefDialog.PacketOrder[i];
                        }
                        myCrop = cpData;

                        // Mode '1' also needs a first packet entry of at least 2. A value of 0 or
                        // 1 sends the mode back to '0'.
                        if ((myCrop.cMode == '1') && (myCrop.PacketBarcode[0] < 2))
                            myCrop.cMode = '0';

                        cpData.cDelimited = barcodeDefDialog.iDelimited;

                        // Save failures only show a warning; the new settings stay in memory
                        // either way.
                        if (!cpData.writeBarcodeFile(barcodeFormatFile))
                        {
                            MessageBox.Show("Failed to save Barcode format file !", "Write File");
                        }

                       
                        if (!cpData.writeCountmode(CountmodeFile))
                        {
                            MessageBox.Show("Failed to save Countmode file !", "Write File");
                        }
                        
                    }
                    // The form's count mode is reapplied after a correct code even if the editor
                    // was cancelled.
                    setCountmode();
                }
                else
                    new Messageframe("Wrong Authorized Code !").ShowDialog();
            }
        }
        //*************************************************
        //             Count mode menu item
        //*************************************************
        private void menuCountmode_Click(object sender, EventArgs e)
        {
            // Edits count mode, packet count and batch number after a valid admin code. Choosing
            // mode '1' fills in the minimum barcode order the barcode menu requires, so saving
            // that menu later does not turn the mode back to '0'.
            CounterMode counterModeDialog;
            authoDialog authoFormat = new authoDialog();
            if (authoFormat.ShowDialog() == DialogResult.OK)
            {
                if (cropData.authoAdmin == authoFormat.authoCode)
                {

                    //**************count mode setting 
                    counterModeDialog = new CounterMode(cpData);

                    counterModeDialog.NoPacket = cpData.iNoPac;
                    counterModeDialog.BacNo = cpData.iBacNo;
                    counterModeDialog.Setcheck(cpData.cMode);

                    counterModeDialog.iauthoFlag = false;

                    if (counterModeDialog.ShowDialog(this) == DialogResult.OK)
                    {
                        string barcodeFormatFile = cropData.Path_File + "\\barcode format.txt";
                        string CountmodeFile = cropData.Path_File + "\\count mode.txt";

                        int[] sourceBarcode, packetBarcode;

                        if (counterModeDialog.iMode == '1')
                        {
                            sourceBarcode = cpData.SourceBarcode;
                            // For mode '1', a first source entry of 0 is replaced by 1 and the
                            // next entry is set to 1.
                            if (sourceBarcode[0] == 0)
                            {
                                sourceBarcode[0] = 1;
                                cpData.SourceBarcode[1] = 1;
                            }
                        }
                        if (counterModeDialog.iMode == '1')
                        {
                            packetBarcode = cpData.PacketBarcode;
                            // For mode '1', a first packet entry below 2 is raised to 2, with
                            // entries 1 and 2 set to 1 and 2.
                            if (packetBarcode[0] < 2)
                            {
                                packetBarcode[0] = 2;
                                cpData.PacketBarcode[1] = 1;
                                cpData.PacketBarcode[2] = 2;
                            }
                        }

                        // The dialog values are applied only after the barcode arrays have been
                        // adjusted, and then both files are written.
                        cpData.cMode = counterModeDialog.iMode;
                        cpData.iNoPac = counterModeDialog.NoPacket;
                        cpData.iBacNo = counterModeDialog.BacNo;
                        if (!cpData.writeCountmode(CountmodeFile))
                        {
                            MessageBox.Show("Failed to save Countmode file !", "Write File");
                        }
                        if (!cpData.writeBarcodeFile(barcodeFormatFile))
                        {
                            MessageBox.Show("Failed to save Barcode format file !", "Write File");
                        }
                    }
                    setCountmode();
                }
                else
                    new Messageframe("Wrong Authorized Code !").ShowDialog();
            }

        }
        //************************************************
        //             valve time control
        //************************************************
        private void menuValvetime_Click(object sender, EventArgs e)
        {
            // Edits the valve closing delay. No admin code is asked for here, unlike the barcode
            // and count-mode menus.
            CounterFormat valvecontrolDialog = new CounterFormat(cpData);

            valvecontrolDialog.valveClose = cpData.iDelaytime;

            if (valvecontrolDialog.ShowDialog(this) == DialogResult.OK)
            {
                cpData.iDelaytime = valvecontrolDialog.valveClose;
                // The new delay is sent to the device at once, even if saving the count-mode file
                // fails afterward.
                mySerialCom.SetCloseDelay(cpData.iDelaytime);

                string CountmodeFile = cropData.Path_File + "\\count mode.txt";

                if (!cpData.writeCountmode(CountmodeFile))
                {
                    new Messageframe("Warning !", "Failed to save Countmode file !", "Write File").ShowDialog();
                }
            }
        }

        //*******************************************
        //            Substitue code dialog
        //*******************************************

        private void menuSubstitute_Click(object sender, EventArgs e)
        {
            // Edits substitute codes. The dialog gets `cpData` and the delimiter character chosen
            // by `cDelimited`.
            subsIDlist substrCodeDialog = new subsIDlist();
            substrCodeDialog.passPoint(cpData);
            substrCodeDialog.listSubID(cpData.Delimited[cpData.cDelimited]);
            cropData cp = cpData;
                
            if (substrCodeDialog.ShowDialog() == DialogResult.OK)
            {
                int i = 0;
                cp = cpData;
                // The do-while would run once even with zero entries, so the `> 0` check keeps it
                // from copying when there are none. Example: `substiIDNo` 3 copies entries 0, 1
                // and 2.
                if (cp.substiIDNo > 0)
                {
                    do
                    {
                        cp.substiID[i] = substrCodeDialog.subIDList[i];
                        ++i;
                        cp = cpData;
                    }
                    while (i < cp.substiIDNo);
                    
                }
                //***** save substitute code ***********************
                string substitudeFile = cropData.Path_File + "\\Substitute code.txt";

                // The substitute file is written after OK whether or not any codes were copied.
                if (!cpData.writeSubstitute(substitudeFile))
                {
                    new Messageframe("Failed to save Substitute code !").ShowDialog();
                }
            }

            // The dialog's list is cleared whether the dialog was accepted or cancelled.
            if (null != substrCodeDialog.subIDList)
            {
                substrCodeDialog.subIDList = null;
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Finishes the current mode '0' sample and starts the next one straight away. It stops the
        /// feed, writes the count into column 4, marks the row green and checked, records inventory
        /// and remainder, appends a new red row and restarts feeding.
        /// </summary>
        private void btGoNext_Click(object sender, EventArgs e)
        {

            mySerialCom.SetSpeed("0");

            // Column 4 is the count column that `btStart_Click` left empty when it created this
            // row.
            subItem.SubItems[4].Text = lblCountNo.Text;

            subItem.BackColor = Color.Green;
            subItem.Checked = true;

            cpData.Inventory = lblCountNo.Text;

            DateTime t = DateTime.Now;
            // The remainder is stored under the row's source id (column 1), together with the
            // current time.
            cpData.storeRemainder(subItem.SubItems[1].Text, t);
           

            // The dump/done pair is set here and set back to the opposite values below. The final
            // state is done on and dump off.
            setDump(true);
            setDone(false);

            iDone = false;
            

            //***********new blank item for new sample ***************
            sSourceId = "S000" + (iTotal + 1).ToString();
           
            subItem = lstvList.Items.Add((iTotal + 1).ToString());
            subItem.Checked = false;
            subItem.SubItems.Add(sSourceId);
            subItem.SubItems.Add(cpData.Cropname);
            subItem.SubItems.Add(cpData.Location);
            subItem.SubItems.Add("");
            subItem.SubItems.Add(cpData.Remark);
            subItem.BackColor = Color.Red;
            // `iTotal` is still the old value, so it is the zero-based index of the row just
            // added.
            lstvList.EnsureVisible(iTotal);

            btDump.Enabled = false;
            lstvList.Update();

            mySerialCom.SetCount(0);
            setCounter("0");
            
            newCount = 0;
            oldCount = 0;

            iCurrentNo = 1;
            // The new row is counted from here, and Start shows "Pause" because feeding resumes
            // below.
            iTotal = iTotal + 1;
            btStart.Text = "Pause";

            btStart.Focus();

            setDone(true);
            setDump(false);
            
            // Blocks the UI thread for half a second between the reset and restarting the feed at
            // the high speed.
            Thread.Sleep(500);
            
            mySerialCom.SetSpeed(cpData.feedSpeed_h);

            setSampleState("Counting...", Color.Green);

            iFile_Save = false;


        }

        /// <summary>
        /// Logs an operator in or out, choosing the branch by the button text. An empty name entry
        /// falls back to "001". A cancelled entry disposes the keyboard and leaves the state as it
        /// was.
        /// </summary>
        private void btSignInOut_Click(object sender, EventArgs e)
        {
            if (btSignInOut.Text == "Log In")
            {
                keyboardDial = new Keyboard();
                keyboardDial.lblEntry.Text = "Operator: ";
                if (keyboardDial.ShowDialog() != DialogResult.OK)
                {
                    if (null != keyboardDial) keyboardDial.Dispose();
                    return;
                }

                cropData.Operator_Name = keyboardDial.textBoxNum;
                if (cropData.Operator_Name.Length > 0)
                {
                    operatorIDToolStripMenuItem.Text = "Operator: " + cropData.Operator_Name;
                    operatorIDToolStripMenuItem.Visible = true;
                }
                else
                {
                    cropData.Operator_Name = "001";
                    operatorIDToolStripMenuItem.Text = "Operator: " + cropData.Operator_Name;
                    operatorIDToolStripMenuItem.Visible = true;
                }

                btSignInOut.Text = "Log Out";
                keyboardDial.Dispose();


            }
            else
            {
                // Logging out also clears the stored authorization input.
                cropData.Operator_Name = "";
                operatorIDToolStripMenuItem.Text = "Operator: ";
                operatorIDToolStripMenuItem.Visible = false;
                btSignInOut.Text = "Log In";
                cropData.authoCode_input = "";
            }
        }

         /// <summary>
         /// Loads the stored crop programs and shows them. It copies the selected row into
         /// `storedData` and writes the file back when the dialog sets `iFlag`, whether the dialog
         /// returned OK or Cancel.
         /// </summary>
         private void editStoredParaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            cropData storedData;
            storedProgram storedprogramFrm;
            DialogResult dialogResult;
            try
            {
                storedData = new cropData();
                // The file is read by its bare name, while the write below uses the full path
                // under `cropData.Path_File`.
                if (storedData.readStoredPrm("stored program.txt"))
                {
                    storedprogramFrm = new storedProgram(true);
                    storedprogramFrm.setPara(storedData);

                    dialogResult = storedprogramFrm.ShowDialog();
                    if (DialogResult.OK == dialogResult)
                    {
                        // The columns of a program row are crop name, sensitivity, high speed, low
                        // speed and delay. The delay must parse as an integer, or the catch block
                        // reports the error.
                        storedData.Cropname = storedData.cropParam[storedprogramFrm.iSelected][0];
                        storedData.Sensi = storedData.cropParam[storedprogramFrm.iSelected][1];
                        storedData.feedSpeed_h = storedData.cropParam[storedprogramFrm.iSelected][2];
                        storedData.feedSpeed_l = storedData.cropParam[storedprogramFrm.iSelected][3];
                        storedData.iDelaytime = int.Parse(storedData.cropParam[storedprogramFrm.iSelected][4]);

                        if (storedprogramFrm.iFlag)
                        {
                         storedData.writeStoredPrm(cropData.Path_File + "\\stored program.txt",1);
                        }
                        

                    }
                    else if((DialogResult.Cancel==dialogResult) && (storedprogramFrm.iFlag))
                    {     
                        storedData.Cropname = storedData.cropParam[storedprogramFrm.iSelected][0];
                        storedData.Sensi = storedData.cropParam[storedprogramFrm.iSelected][1];
                        storedData.feedSpeed_h = storedData.cropParam[storedprogramFrm.iSelected][2];
                        storedData.feedSpeed_l = storedData.cropParam[storedprogramFrm.iSelected][3];
                        storedData.iDelaytime = int.Parse(storedData.cropParam[storedprogramFrm.iSelected][4]);
                        storedData.writeStoredPrm(cropData.Path_File + "\\stored program.txt",1);
                       

                    }

                    if (null != storedData) storedData.Dispose();


                }
                else
                {
                    // A failed read is reported through the shared catch block.
                    throw new Exception("No Stored program !");
                }
            }
            catch (Exception ex)
            {
                new Messageframe(ex.Message).ShowDialog();
            }

         }
    // ********************************************************
    //*            Remote connect and count 
    //********************************************************

        private void remote_Click(object sender, EventArgs e)
        {
            // Runs remote mode on the UI thread. It waits for the remote side to answer a ping,
            // then polls `Serialport_com3.eCommand` for Start, Disconnect, Dump and Error. After
            // Start it builds the list from the received batch data and returns, leaving
            // `remoteThread` running.
            mySerialCom.SetCloseDelay(cpData.iDelaytime);
            lblCountMode.Text = "Remote Mode";

            int i, highSpeed;
            bool isStill, isConnected;
            DateTime lastReadTime, stillSince;

            setSampleState("Waiting...", origColor);
            newCount = 0;
            oldCount = 0;

            // If the remote link cannot be set up, the normal count mode is restored and nothing
            // else happens.
            if (!initial_RemoteCounter())
            {
                setCountmode();
                return;
            }

           
            connectThread = new Thread(waitConnect);

            // Shows a waiting message on a separate thread while this loop keeps the UI thread
            // busy.
            connectThread.Start("Waiting for connect...");

            isConnected = false;
            // Each pass pings and then waits 50 ms. If the ping fails and `lbConnect` is still
            // false, the loop ends. If `lbConnect` is already true, it keeps pinging.
            while (true)
            {
                if (Serialport_com3.Ping())
                    isConnected = true;
                Thread.Sleep(50);

                if (isConnected)
                {
                    // Closes the waiting window on its own thread and joins that thread before
                    // touching the valve.
                    remote.Invoke(remote.Fclose);
                    connectThread.Join();     //waiting for connect thread exit

                    // Closes the valve, waits 350 ms and opens it again as soon as the link is
                    // confirmed.
                    mySerialCom.CloseValve();
                    Thread.Sleep(350);
                    mySerialCom.OpenValve();

                    lbConnect = true;
                }

                if (!lbConnect)
                    break;
                if (!isConnected)
                    continue;

                Thread.Sleep(200);

                connectThread = new Thread(waitConnect);

                connectThread.Start("Waiting for data...");
                isConnected = false;
                
                // Stops any reader left from an earlier connection before starting a new one, by
                // clearing `_sendContinue` and joining the thread.
                if (null != remoteThread)
                {
                    _sendContinue = false;
                    remoteThread.Join();
                    remoteThread = null;
                }

                iDone = false;

                remoteThread = new Thread(remoteRoutine);
                // The reader runs as a background thread, so it does not keep the process alive on
                // exit.
                remoteThread.IsBackground = true;
                remoteThread.Name = "Read Com2 Data";
                Thread.Sleep(50);
                remoteThread.Start();

                // Polls the command every 100 ms. Until Start arrives, `isConnected` stays false
                // and the `continue` below keeps the loop polling.
                while (true)
                {
                    Thread.Sleep(100);
                    if ("Start" == Serialport_com3.eCommand)
                    {
                        remote.Invoke(remote.Fclose);
                        connectThread.Join();     //waiting for connect thread exit
                        lbConnect = true;

                        // Clears the command so the next pass does not act on the same Start
                        // again.
                        Serialport_com3.eCommand = "";
                        Serialport_com3.eCommand = "";
                        iDone = true;

                        isConnected = true;
                    }

                    // Disconnect stops both helper threads, disposes the remote port and leaves
                    // remote mode.
                    if ("Disconnect" == Serialport_com3.eCommand)
                    {
                        remote.Invoke(remote.Fclose);
                        connectThread.Join();     //waiting for connect thread exit
                        Serialport_com3.eCommand = "";
                        lbConnect = false;

                        _sendContinue = false;
                        remoteThread.Join();
                        remoteThread = null;

                        if (null != Serialport_com3) Serialport_com3.Dispose();
                        Serialport_com3 = null;
                        return;
                    }
                    // Dump runs the feed at 200 and sends every changed count to the remote side.
                    // It then resets the device for the next sample.
                    if (Serialport_com3.eCommand == "Dump")
                    {
                        stillSince = default(DateTime);
                        lastReadTime = default(DateTime);
                        isStill = false;

                        Serialport_com3.eCommand = "";
                        setFeedSpeed("200");
                        oldCount = 0;

                        while (true)
                        {
                            newCount = mySerialCom.GetCount();
                            // A result of -1 is a failed read: it neither updates `lastReadTime`
                            // nor counts toward the still period, so a lost link keeps this loop
                            // running.
                            if (newCount != -1)
                            {
                                lastReadTime = DateTime.Now;
                                if (newCount != oldCount)
                                {
                                    oldCount = newCount;
                                    // Only changed counts are sent, and any change restarts the
                                    // still timer.
                                    Serialport_com3.sendData("Data", newCount.ToString(), 1);
                                    isStill = false;

                                }
                                else
                                {
                                    // stillSince marks when the count first stopped changing, and
                                    // lastReadTime is refreshed on every good read.
                                    if (false == isStill)
                                        stillSince = DateTime.Now;
                                    isStill = true;

                                    // Whole seconds between stillSince and lastReadTime, e.g.
                                    // stillSince 10:00:58 and lastReadTime 10:01:02 gives 4, also
                                    // across midnight.
                                    if ((int)(lastReadTime - stillSince).TotalSeconds > 3)
                                        break;
                                }
                            }
                        }

                        // After the count has stayed still for more than 3 seconds, the valve is
                        // cycled, feeding stops, "Dump" with 0 is sent and the device count is
                        // reset.
                        mySerialCom.CloseValve();
                        Thread.Sleep(350);
                        mySerialCom.OpenValve();

                        setFeedSpeed("0");
                        tbFeedSpeed.Text = "50";
                        Serialport_com3.sendData("Dump", "0", 1);
                        mySerialCom.SetCount(0);

                    }

                    // Error tears down the link like Disconnect does, then warns about the
                    // received data format.
                    if ("Error" == Serialport_com3.eCommand)
                    {
                        Serialport_com3.eCommand = "";
                        remote.Invoke(remote.Fclose);
                        connectThread.Join();     //waiting for connect thread exit

                        connectThread = null;
                        _sendContinue = false;
                        remoteThread.Join();
                        remoteThread = null;

                        if (null != Serialport_com3) Serialport_com3.Dispose();
                        Serialport_com3 = null;
                        new Messageframe("Warning !", "Received abnormal data", "Check the data format in Excel file !")
                            .ShowDialog();
                        return;
                    }

                    if (!lbConnect)
                        break;
                    if (!isConnected)
                        continue;

                    // Reached only after Start: the old rows are cleared and rebuilt from the
                    // remote settings.
                    deleteListitem();
                    // A first packet number of 0 selects totalize mode, which uses a single row
                    // "T001".
                    if (0 == Serialport_com3.packetNo[0])
                    {
                        fCountMode = CountMode.RemoteTotalize;

                        listControl();

                        hideFirstItems();
                        disablemenuItem();
                        cpData.Cropname = Serialport_com3.cropName;
                        subItem = lstvList.Items.Add((iTotal + 1).ToString());
                        lstvList.EnsureVisible(iTotal);

                        iCurrentNo = 1;
                        iTotal = 1;

                        sSourceId = "T001";
                        bool isChecked = subItem.Checked;
                        subItem.SubItems.Add(sSourceId);
                        subItem.SubItems.Add(cpData.Cropname);
                        subItem.SubItems.Add("");
                        subItem.SubItems.Add("Totalize");

                        setCounter("0");

                        subItemFirst = subItem;
                        subItemFirst.BackColor = Color.Red;

                        setPacketNo("1");
                        setBatchNo("0");
                        cpData.feedSpeed_h = Serialport_com3.speed;
                        setFeedSpeed(cpData.feedSpeed_h);
                        setExit(true);
                    }
                    else
                    {
                        // The remote batch number decides the mode: 1 means one batch row, any
                        // other value means one row per batch.
                        cpData.iBacNo = Serialport_com3.batchNo;
                        iBatchNo = cpData.iBacNo;
                        if (1 == iBatchNo)
                        {
                            fCountMode = CountMode.RemoteSingleBatch;
                            listControl();

                            hideFirstItems();

                            subItem = lstvList.Items.Add((iTotal + 1).ToString());
                            iTotal = 1;
                            iCurrentNo = 1;
                            bool isChecked = subItem.Checked;
                            cpData.SourceID = "B00" + iTotal;
                            subItem.SubItems.Add(cpData.SourceID);
                            cpData.PacketNo = Serialport_com3.packetNo[0].ToString();
                            subItem.SubItems.Add(cpData.PacketNo);

                            cpData.NoperPacket = Serialport_com3.Amount[0].ToString();
                            subItem.SubItems.Add(cpData.NoperPacket);

                            subItem.SubItems.Add("");
                            subItem.SubItems.Add("");
                        }
                        else
                        {
                            fCountMode = CountMode.RemoteMultiBatch;
                            listControl();
                            hideFirstItems();

                            // Creates rows 1 to `iBatchNo` with ids "B01", "B02" and so on,
                            // holding each batch's packet number and amount. `iCurbatch` keeps the
                            // row number for each batch index.
                            for (i = 0; i < iBatchNo; i++)
                            {
                                iTotal = i + 1;
                                subItem = lstvList.Items.Add((iTotal).ToString());
                                cpData.SourceID = "B0" + iTotal;
                                subItem.SubItems.Add(cpData.SourceID);
                                
                                subItem.SubItems.Add(Serialport_com3.packetNo[i].ToString());
                                subItem.SubItems.Add(Serialport_com3.Amount[i].ToString());

                                subItem.SubItems.Add("");
                                subItem.SubItems.Add("");
                                iCurbatch[i] = iTotal;
                            }
                            cpData.PacketNo = Serialport_com3.packetNo[0].ToString();
                            cpData.NoperPacket = Serialport_com3.Amount[0].ToString();


                        }
                        Serialport_com3.clearData();
                        setPacketNo("1");
                        iPacket = 1;
                        setBatchNo("1");
                        setCounter("0");
                        setExit(true);
                        cpData.feedSpeed_h = Serialport_com3.speed;
                        // Derives the low speed from the high speed: below 20 it is fixed at 8,
                        // otherwise it is a third using integer division. Example: 60 gives "20",
                        // 19 gives "8", 50 gives "16".
                        highSpeed = Int32.Parse(cpData.feedSpeed_h);
                        if (highSpeed < 20)
                        {
                            cpData.feedSpeed_l = "8";
                        }
                        else
                        {
                            cpData.feedSpeed_l = (highSpeed / 3).ToString();
                        }

                        cpData.Sensi = Serialport_com3.sensitivityStr;

                        // Selects row 1 as the first item to count and marks it red.
                        getNextItem(1);
                        subItemFirst.BackColor = Color.Red;
                        setFeedSpeed(cpData.feedSpeed_h);
                        oldfCountMode = fCountMode;

                        if (mySerialCom.ValveState == EvlopeValve.CLOSED)
                        {
                            mySerialCom.OpenValve();
                        }
                    }
                    // Leaves remote mode set up and ready to count; the reader thread keeps
                    // running after return.
                    iDone = false;
                    return;
                }

                // Reached when the inner loop ends because `lbConnect` became false. Both threads
                // are joined and the remote port is released.
                connectThread.Join();
                connectThread = null;
                _sendContinue = false;
                remoteThread.Join();
                remoteThread = null;
                if (null != Serialport_com3) Serialport_com3.Dispose();
                Serialport_com3 = null;
                return;
            }

            // Reached when the ping loop ends without a connection: the waiting thread is joined
            // and the remote port disposed.
            connectThread.Join();
            connectThread = null;
            if (null != Serialport_com3) Serialport_com3.Dispose();
            Serialport_com3 = null;
        }

    #endregion
    }
}
