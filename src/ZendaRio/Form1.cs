/*
 * Main window of a counting program that drives a counter card and serial devices, and swaps its
 * screen layout by counting mode. The constructor builds the designer controls and soft keyboards,
 * then loads crop parameters, barcode format, count mode, authorization and inventory through
 * cropData, and initialises the counter card and STups. Each step that fails shows a modal
 * warning, but construction still goes on. listControl builds the layout for the current
 * fCountMode, and listControlRemove or listControlRemove_remote take it down again. Both teardowns
 * read fCountMode, so a mode change must remove the old layout before fCountMode is changed.
 * hideFirstItems and ShowFirstItems switch the start-screen buttons off and on around a counting
 * session.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.IO.Ports;


namespace ZendaRio
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Created in the signaled state in the constructor, so the first wait passes at once.
        /// Being an AutoResetEvent, it drops back to non-signaled after each released waiter.
        /// </summary>
        protected AutoResetEvent myFormResetEvent;
        private System.Windows.Forms.Button ID_bnTOTALIZE;
        private System.Windows.Forms.Button ID_bnBATCH;
        private System.Windows.Forms.Button ID_bnCOUNTERSTATE;
        private System.Windows.Forms.Button btIncrease;
        private System.Windows.Forms.Button btDecrease;
        private System.Windows.Forms.Button btNext;
        private System.Windows.Forms.Label lblClosing;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem toolSetCounter;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.ComponentModel.IContainer components;       
        public ListView lstvList;
        public ListViewItem subItem, subItemFirst;
        private System.Windows.Forms.Button btDump;
        private System.Windows.Forms.Button btDone;
        private System.Windows.Forms.Button btStart;
        private System.Windows.Forms.Button btExit;
        private System.Windows.Forms.TextBox tbIDinput;
        private System.Windows.Forms.Label lblID;
        public Label lblCountNo;
        private Label lblPacketNo;
        private Label lblBatchNo;
        private Label lblCount;
        private Label lblPacket;
        private Label lblBatch;
        private Label lblCountMode;
        private Label lblSampleState;
        private Label lblBarcodeTotal;
        private ColumnHeader clnhdSourceID;
        private ColumnHeader clnhdPacketID;
        private ColumnHeader clnhdPacketNo;
        private ColumnHeader clnhdNoPerPacket;
        private ColumnHeader clnhdLocation;
        private ColumnHeader clnhdRemarks;
        private ColumnHeader clnhdSubstituteID;
        private ColumnHeader clnhdRemainder;    
        private ColumnHeader clnhdNo;
        private ToolStripMenuItem menuCounter;
        private ToolStripMenuItem loadFileToolStripMenuItem;
        private ToolStripMenuItem operatorIDToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem printToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem editSeedParaToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem menuBarcodeformat;
        private ToolStripMenuItem menuCountmode;
        private ToolStripMenuItem menuValvetime;
        private ToolStripMenuItem menuSubstitute;
        private ToolStripMenuItem viewDataCountedToolStripMenuItem;
        private ToolStripMenuItem checkEnventoryToolStripMenuItem;
        private ToolStripMenuItem manualToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private Label lblFeedSpeed;
        private TextBox tbFeedSpeed;
        private Label lblFeedSpeedRange;
        private Button ID_btnLoadfile;
        public sampleready sprd;
        public  Remote remote;
        private TOTATLIZEDIAL1 totalizeDialog1;
        private SingleBatch singleBatch1;
        private DigitkeyBoard1 digitkeyBoard;
        private Keyboard keyboardDial;
        public Remote remoteDia;
        public  cropData cpData;
        /// <summary>
        /// Status flags for operator ID, substitution and scanner input. The constructor starts all
        /// three at false.
        /// </summary>
        public bool m_bIDstatus,m_bSubstitute,m_bScanner;
        private CounterCard mySerialCom;
        private RemoteStd Serialport_com3;
        private STups Serialport_com2;
        private bool iDone,_sendContinue,bPowerFlag;
        private int iCodeinput_Flag;
        private bool bIDFlag;
        private bool bEnvelopFlag;
        private bool ExittoDesk;
        private bool powerFlag;
        private bool bFeedAdjust;
        private bool lbConnect;
        public int iCurrentNo;
        public int iPacket;
        public string  sSourceId;
        public int iTotal,iBatchNo,iCountBatch;
        public int iBatch;
        public Color origColor;
        /// <summary>
        /// fCountMode picks which controls and columns listControl adds and which ones the teardown
        /// methods remove. It must still hold the mode being torn down when a remove method runs.
        /// </summary>
        public CountMode fCountMode,oldfCountMode;
        private Thread sendThread, powerThread, powerWarning, warningThread,connectThread,remoteThread;
        private enBarcodeType iBtype;
        public Messageframe messFrame;
        private int itPacketNo,itNoperPacket,subBatchNo;
        /// <summary>
        /// Per-batch values sized to 1020 entries. The constructor zeroes them all, and
        /// ReleaseResources drops the array.
        /// </summary>
        private int[] iCurbatch;
        private bool iFile_Save,idumpFlag;
        private int newCount, oldCount;
        private bool b_substituteFlag;
        private System.Windows.Forms.Label lblExceFile;
        private System.Windows.Forms.Button btGoNext;
        private System.Windows.Forms.Button btMore;
        private System.Windows.Forms.Button btSignInOut;
        private System.Windows.Forms.ToolStripMenuItem editStoredParaToolStripMenuItem;
        private System.Windows.Forms.Button ID_btnRemote;
        private bool bWarningFrame;
        /// <summary>
        /// Order matters here: InitializeComponent must run first, because later steps read
        /// lblSampleState.BackColor and append to menuCounter.Text. The data files are read only
        /// after cpData exists.
        /// </summary>
        public Form1()
        {
            
            InitializeComponent();
            // Soft keyboards are created once here and disposed in ReleaseResources.
            digitkeyBoard = new DigitkeyBoard1();
            keyboardDial = new Keyboard();
            //keyboarddial Soft keyboard initial finished
            
            powerFlag = true;
            //crop data initial
            cpData = new cropData();
            // An empty counter number becomes " 1", with its leading space. The value is then
            // appended to the designer text of menuCounter, so the menu shows that text followed
            // by " 1".
            if (cpData.Counter_No == "")
                cpData.Counter_No = " 1";
            menuCounter.Text += cpData.Counter_No;
            m_bIDstatus = false;
            m_bSubstitute = false;
            m_bScanner = false;
            iBtype = enBarcodeType.BarcodeNone;
            iCurrentNo = 0;
            iTotal = 0;
            iBatchNo = 0;    
            iDone = true;
            bIDFlag = false;
            bEnvelopFlag = false;
            // Keeps the label's default background so the sample-state colour can be restored
            // later.
            origColor = lblSampleState.BackColor;
            // Stores the working directory as it is at construction time in cpData.curFold.
            cpData.curFold = System.IO.Directory.GetCurrentDirectory();
            connectThread = null;
            remoteThread = null;
            sendThread = null;
            //Initial counter card
            if (!initial_Counter())
            {
                // If the counter card fails to start, the counter-state button is disabled and a
                // warning is shown, but the form still finishes building.
                ID_bnCOUNTERSTATE.Enabled = false;
                new Messageframe("Warning !",
                    "Initinal Countercard Failed !", " Please Exit Program !").ShowDialog();
            }
            //Read corp parameter information from Seedpara_TS
            if (!cpData.readCropFile("SeedPara_TS.txt"))
            {
                new Messageframe("Warning !",
                    "Failed to Load Crop Parameter file !", " Please Exit Program !").ShowDialog();
            }
            //Read Barcode information
            if (!cpData.readBarcodeFile())
            {
                new Messageframe("Warning !",
                    "Failed to Load Barcode format file !", " Please Exit Program !").ShowDialog();
            }
            //Read Countmode information
            if (!cpData.readCountmode())
            {
                new Messageframe("Warning !",
                    "Failed to Load Counting Mode file !", " Please Exit Program !").ShowDialog();
            }
            //Read operator's authorization information
            if (!cpData.readAuthorized())
            {
                new Messageframe("Warning !",
                    "Failed to read authorized file !", " Please Exit Program !").ShowDialog();
            }
            // read inventory for check Enventory file
            if (!cpData.readInventory())
            {
                new Messageframe("Warning !",
                    "Failed to Load Inventory File !", " Please Exit Program !").ShowDialog();
            }
            //Initial STups
            if (!initial_stups())
            {
                new Messageframe("Warning !",
                    "Initial STups Failed !", " Please Exit Program !").ShowDialog();
            }
            //Make shared status not scanned pressed.
            myFormResetEvent = new AutoResetEvent(true);
            // no message window calling
            messFrame = null;
            // batch current setting
            iCurbatch = new int[1020];
            // Clears all 1020 batch entries so each batch count starts from zero.
            for (int iIndex = 0; iIndex < 1020; iIndex++)
                iCurbatch[iIndex] = 0;
            subBatchNo = 0;
            iCodeinput_Flag = 0;
            iCountBatch = 0;
            // iFile_Save starts true, and the dump and exit-to-desktop flags start false.
            iFile_Save = true;
            idumpFlag = false;
            ExittoDesk = false;
            // the flag for feeder speed limitation
            bFeedAdjust = false;
            newCount = 0;
            oldCount = 0;
            // initial batch No.
            iBatch = 1;
            bWarningFrame = false;
            sprd = null;
            // substitute flag
            b_substituteFlag = false;
            // setCountmode runs before the next line, so whatever it leaves in fCountMode is
            // overwritten. The form always ends construction in Idle mode.
            setCountmode();
            //set default mode(temp mode)
            fCountMode = CountMode.Idle;
            
        }
        /// <summary>
        /// Disposes the objects the form creates or owns: the designer component container, both
        /// soft keyboards, cpData, the totalize dialog and the reset event. Each is checked for
        /// null first, since some may never have been created. iCurbatch is released by dropping
        /// the reference.
        /// </summary>
        private void ReleaseResources()
        {
            if (components != null)
            {
                components.Dispose();
            }

            if (digitkeyBoard != null)
                digitkeyBoard.Dispose();

            if (keyboardDial != null)
                keyboardDial.Dispose();

            if (cpData != null)
                cpData.Dispose();

            if (totalizeDialog1 != null)
                totalizeDialog1.Dispose();

            if (myFormResetEvent != null)
                myFormResetEvent.Dispose();
            iCurbatch = null;
            
        }

        #region control define and initial in different count mode
        /// <summary>
        /// Builds the counting screen in two parts. First come the list view settings and the
        /// controls shared by every mode, then the controls and columns for fCountMode. Column
        /// order in the list is the order of the Add calls. The same ColumnHeader objects are
        /// relabelled per mode: for example, clnhdPacketID shows "Seed" in totalize modes and
        /// "PacketID" in batch modes.
        /// </summary>
        protected void listControl()
        {
            clnhdNo.Text = "No";
            clnhdNo.Width = 50;
            clnhdSourceID.Text = "SourceID";
            clnhdSourceID.Width = 180;
            clnhdLocation.Text = "Location";
            clnhdLocation.Width = 150;
            clnhdRemarks.Text = "Remarks";
            clnhdRemarks.Width = 220;
            // Fixed position and size put the list below the top controls, at 8,170 with a size of
            // 775 by 330.
            lstvList.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            lstvList.GridLines = true;
            lstvList.Location = new System.Drawing.Point(8, 170);
            lstvList.Name = "lstvList";
            lstvList.Size = new System.Drawing.Size(775, 330);
            lstvList.TabIndex = 4;
            lstvList.UseCompatibleStateImageBehavior = false;
            lstvList.View = System.Windows.Forms.View.Details;
            // LabelEdit lets the operator edit the first-column text in place. CheckBoxes adds a
            // tick box to each row. With FullRowSelect off, only the first column highlights when
            // a row is selected.
            lstvList.LabelEdit = true;
            lstvList.CheckBoxes = true;
            lstvList.FullRowSelect = false;

            
            // These controls are added in every mode, including Idle.
            Controls.Add(tbFeedSpeed);
            Controls.Add(lblFeedSpeed);
  
            Controls.Add(lblCountNo);
            Controls.Add(lstvList);
            Controls.Add(lblCountMode);
            Controls.Add(lblSampleState);
            Controls.Add(lblFeedSpeedRange);
            // Done starts disabled whenever a layout is built.
            btDone.Enabled = false;
            switch (fCountMode)
            {
                case CountMode.TotalizedCounting:
                    // Totalized layout: six columns, No, SourceID, Seed, Location, Count and
                    // Remarks, plus start, dump, more and the increase and decrease buttons.
                    Controls.Add(btMore);
                    Controls.Add(lblCount);
                    Controls.Add(btDone);
                    Controls.Add(btDump);
                    Controls.Add(btStart);
                    Controls.Add(btDecrease);
                    Controls.Add(btIncrease);
                    // cMode is compared as a character. '0' adds the go-next button; any other value
                    // adds nothing here.
                    if (cpData.cMode == '0')
                    {
                        Controls.Add(btGoNext);
                        btGoNext.Visible = false;
                    }
                    // clnhdPacketID and clnhdRemainder are reused here under the labels "Seed" and
                    // "Count".
                    clnhdPacketID.Text = "Seed";
                    clnhdPacketID.Width = 130;
                    clnhdRemainder.Text = "Count";
                    clnhdRemainder.Width = 100;
                    lstvList.Columns.Add(clnhdNo);
                    lstvList.Columns.Add(clnhdSourceID);
                    lstvList.Columns.Add(clnhdPacketID);
                    lstvList.Columns.Add(clnhdLocation);
                    lstvList.Columns.Add(clnhdRemainder);
                    lstvList.Columns.Add(clnhdRemarks);
                    Controls.Add(lblBarcodeTotal);
                    PerformLayout();
                    break;
                //SingleBatchCounting and MultiBatchCounting
                case CountMode.SingleBatchCounting:
                // The three local batch modes share one nine-column layout, from No to Remainder,
                // plus the batch and packet labels.
                case CountMode.MultiBatchCounting:
                case CountMode.PreArranged:
                    clnhdPacketID.Text = "PacketID";
                    clnhdPacketID.Width = 150;
                    clnhdPacketNo.Text = "Packet No";
                    clnhdPacketNo.Width = 60;
                    clnhdNoPerPacket.Text = "No/Packet";
                    clnhdNoPerPacket.Width = 80;
                    clnhdRemainder.Text = "Remainder";
                    clnhdRemainder.Width = 120;
                    clnhdSubstituteID.Text = "SubstituteID";
                    clnhdSubstituteID.Width = 120;
                    
                    ColumnHeader[] clmnhArray  = {clnhdNo, 
                                                    clnhdSourceID,clnhdPacketID,
                                                   clnhdPacketNo,clnhdNoPerPacket,clnhdLocation,
                                                    clnhdRemarks,clnhdSubstituteID,clnhdRemainder};
                    // AddRange keeps the array order, so Remainder ends up as the last column in
                    // these modes.
                    lstvList.Columns.AddRange(clmnhArray);
                    
                    ////control operation
                    Controls.Add(btMore);
                    Controls.Add(lblCount);
                    Controls.Add(btDone);
                    Controls.Add(btDump);
                    Controls.Add(lblBatch);
                    Controls.Add(lblPacket);
                    Controls.Add(lblBatchNo);
                    Controls.Add(lblPacketNo);
                    Controls.Add(btDone);
                    Controls.Add(btDump);
                    ////different on cMode
                    if (cpData.cMode == '0')
                    {
                        Controls.Add(btNext);
                    }
                    else
                    {
                        Controls.Add(lblID);
                        Controls.Add(tbIDinput);
                        tbIDinput.Text = "";
                        Controls.Add(btNext);
                    }
                    PerformLayout();
                    break;
                //  Remote count mode
                case CountMode.Idle:
                    // Idle adds nothing beyond the shared controls and list settings above.
                    break;
                //RemoteTotalize
                case CountMode.RemoteTotalize:
                    // Remote totalize shows five columns. Feed speed cannot be edited because the
                    // speed comes from the remote side, and Exit is added hidden.
                    clnhdRemainder.Text = "Count";
                    clnhdRemainder.Width = 160;
                    clnhdPacketID.Text = "Seed";
                    clnhdPacketID.Width = 160;
                    Controls.Add(btExit);
                    btExit.Hide();
                    lstvList.Columns.Add(clnhdNo);
                    lstvList.Columns.Add(clnhdSourceID);
                    lstvList.Columns.Add(clnhdPacketID);
                    lstvList.Columns.Add(clnhdRemainder);
                    lstvList.Columns.Add(clnhdRemarks);
                    tbFeedSpeed.Enabled = false;
                    PerformLayout();
                    break;
                // RemoteSingleBatch and RemoteMultiBatch share a packet-based layout without a PacketID
                // column.
                case CountMode.RemoteSingleBatch:
                case CountMode.RemoteMultiBatch:
                    // Exit is placed on the form but starts hidden. It is removed again in
                    // listControlRemove_remote.
                    Controls.Add(btExit);
                    btExit.Hide();
                    clnhdPacketNo.Text = "Packet No";
                    clnhdPacketNo.Width = 120;
                    clnhdNoPerPacket.Text = "No/Packet";
                    clnhdNoPerPacket.Width = 130;
                    clnhdRemainder.Text = "Remainder";
                    clnhdRemainder.Width = 120;
                    lstvList.Columns.Add(clnhdNo);
                    lstvList.Columns.Add(clnhdSourceID);
                    lstvList.Columns.Add(clnhdPacketNo);
                    lstvList.Columns.Add(clnhdNoPerPacket);
                    lstvList.Columns.Add(clnhdRemainder);
                    lstvList.Columns.Add(clnhdRemarks);
                    Controls.Add(lblBatch);
                    Controls.Add(lblPacket);
                    Controls.Add(lblBatchNo);
                    Controls.Add(lblPacketNo);
                    // Feed speed is locked in remote batch modes as well.
                    tbFeedSpeed.Enabled = false;
                    PerformLayout();
                    break;
            }
           
        }
        /// <summary>
        /// Undoes listControl for the local modes and Idle. It removes all nine column headers
        /// whatever the mode, then the shared controls, then the controls that belong to
        /// fCountMode. lblCountMode is not removed, because the start screen hides and shows it
        /// itself.
        /// </summary>
        protected void listControlRemove()
        {
            lstvList.Columns.Remove(clnhdNo);
            lstvList.Columns.Remove(clnhdSourceID);
            lstvList.Columns.Remove(clnhdPacketID);
            lstvList.Columns.Remove(clnhdPacketNo);
            lstvList.Columns.Remove(clnhdNoPerPacket);
            lstvList.Columns.Remove(clnhdLocation);
            lstvList.Columns.Remove(clnhdRemainder);
            lstvList.Columns.Remove(clnhdRemarks);
            lstvList.Columns.Remove(clnhdSubstituteID);
            Controls.Remove(btMore);
            Controls.Remove(lblCount);
            Controls.Remove(lblCountNo);
            Controls.Remove(btDone);
            Controls.Remove(btDump);
            Controls.Remove(lstvList);
            Controls.Remove(lblFeedSpeedRange);
            Controls.Remove(lblSampleState);
            Controls.Remove(lblFeedSpeed);
            Controls.Remove(tbFeedSpeed);
            switch (fCountMode)
            {
                // Totalized teardown also removes lblID and tbIDinput, and it removes btGoNext
                // under the same cMode '0' test that added it.
                case CountMode.TotalizedCounting:
                    Controls.Remove(btStart);
                    if (cpData.cMode == '0')
                    {
                        Controls.Remove(btGoNext);
                    }
                    Controls.Remove(btIncrease);
                    Controls.Remove(btDecrease);
                    Controls.Remove(lblID);
                    Controls.Remove(tbIDinput);
                    Controls.Remove(lblBarcodeTotal);
                    break;
                case CountMode.SingleBatchCounting:
                case CountMode.MultiBatchCounting:
                case CountMode.PreArranged:
                    Controls.Remove(lblBatch);
                    Controls.Remove(lblPacket);
                    Controls.Remove(lblBatchNo);
                    Controls.Remove(lblPacketNo);
                    // Must match the cMode test in listControl so the same set of ID controls is
                    // removed as was added.
                    if (cpData.cMode == '0')
                    {
                        Controls.Remove(btNext);
                    }
                    else
                    {
                        Controls.Remove(lblID);
                        Controls.Remove(tbIDinput);
                        Controls.Remove(btNext);
                    }
                    break;
                
            }

        }
        /// <summary>
        /// Teardown for the RemoteTotalize, RemoteSingleBatch and RemoteMultiBatch layouts, which use btExit and
        /// fewer columns. Like listControlRemove, it depends on fCountMode still naming the mode
        /// being torn down.
        /// </summary>
        protected void listControlRemove_remote()
        {
            // Columns used by all three remote layouts.
            lstvList.Columns.Remove(clnhdNo);
            lstvList.Columns.Remove(clnhdSourceID);
            lstvList.Columns.Remove(clnhdRemainder);
            lstvList.Columns.Remove(clnhdRemarks);
            
            Controls.Remove(lblCount);
            Controls.Remove(lblCountNo);
            Controls.Remove(lstvList);
            Controls.Remove(lblFeedSpeedRange);
            Controls.Remove(lblSampleState);
            Controls.Remove(lblFeedSpeed);
            Controls.Remove(tbFeedSpeed);
            // btExit is only added by the remote layouts, so only this teardown removes it.
            Controls.Remove(btExit);
            switch (fCountMode)
            {
                case CountMode.RemoteSingleBatch:
                case CountMode.RemoteMultiBatch:
                    // Batch and packet labels and the packet columns exist only in the two remote
                    // batch layouts.
                    Controls.Remove(lblBatch);
                    Controls.Remove(lblPacket);
                    lstvList.Columns.Remove(clnhdPacketNo);
                    lstvList.Columns.Remove(clnhdNoPerPacket);
                    Controls.Remove(lblBatchNo);
                    Controls.Remove(lblPacketNo);
                    break;
                case CountMode.RemoteTotalize:
                    // RemoteTotalize is the only one in this group that added the PacketID (Seed)
                    // column.
                    lstvList.Columns.Remove(clnhdPacketID);
                    break;
            }
        }
        /// <summary>
        /// Hides and disables every start-screen button and the count-mode label. This way none of
        /// them can be clicked while a counting layout is on screen.
        /// </summary>
        protected void hideFirstItems()
        {
            ID_bnTOTALIZE.Hide();
            ID_bnBATCH.Hide();
            ID_bnCOUNTERSTATE.Hide();
            ID_btnLoadfile.Hide();
            ID_btnRemote.Hide();
            ID_bnTOTALIZE.Enabled = false;
            ID_bnBATCH.Enabled = false;
            ID_bnCOUNTERSTATE.Enabled = false;
            ID_btnLoadfile.Enabled = false;
            ID_btnRemote.Enabled = false;
            btSignInOut.Hide();
            btSignInOut.Enabled = false;
            lblCountMode.Hide();
        }
        /// <summary>
        /// Reverses hideFirstItems when the form returns to the start screen.
        /// </summary>
        protected void ShowFirstItems()
        {
            ID_bnTOTALIZE.Show();
            ID_bnBATCH.Show();
            ID_bnCOUNTERSTATE.Show();
            ID_btnLoadfile.Show();
            ID_btnRemote.Show(); 
            ID_bnTOTALIZE.Enabled = true ;
            ID_bnBATCH.Enabled = true;
            // The counter-state button is enabled only while the counter card's serial port is
            // open. This reads mySerialCom.mySerialPort, so mySerialCom must already be set when
            // this runs.
            ID_bnCOUNTERSTATE.Enabled = mySerialCom.mySerialPort.IsOpen;
            ID_btnLoadfile.Enabled = true;
            ID_btnRemote.Enabled = true;
            lblCountMode.Show();
            // The sign-in/out button and the count-mode label are shown and re-enabled together
            // with the mode buttons.
            lblCountMode.Enabled = true;
            btSignInOut.Show();
            btSignInOut.Enabled = true;
        }
        #endregion
       
        
    }
}
