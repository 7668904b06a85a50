/*
 * Holds the form's power-monitoring thread, its cross-thread control setters, its list-view row
 * bookkeeping and its plain-text export of counts. initial_stups opens COM2 to the STups unit,
 * checks it, and starts powerHandler, which polls COM2 until a press lasting more than 1000 of the
 * unit's time counts. It then offers to save unsaved counts, writes the inventory file and, unless
 * exiting to the desktop, powers off and shuts Windows down. The list view's current row is shared
 * through subItemFirst: a lookup (getNextItem, getcurrentItem, getsubBatchNo or setlstvNewrow)
 * must set it before setRemainder, setRemark, setPacketID, setlstvState or setlstvColor write to
 * it. closeinitObject stops the send and power threads before closing both serial ports.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using Excel=Microsoft.Office.Interop.Excel;
using System.Threading;
using System.Media;

namespace ZendaRio

{  
    public partial class Form1 : Form
    {
        #region Declaration
        /// <summary>
        /// Each delegate matches the signature of one setter below, so that setter can re-invoke
        /// itself through Control.Invoke when a worker thread calls it.
        /// </summary>
        private delegate void SetTextDelegate(string text);
        private delegate void SetIDinputDelegate();
        private delegate void SetStatesDelegate(string text);
        private delegate void SetFeedDelegate(string text);
        private delegate void SetFeedenableDelegate(bool f);
        private delegate void SetPacketDelegate(string text);
        private delegate void SetBatchDelegate(string text);
        private delegate void setNextDelegate(bool f);
        private delegate void setStartDelegate(bool f);
        private delegate void setExitDelegate(bool f);
        private delegate void setMoreDelegate(bool f);
        private delegate void setDoneDelegate(bool f);
        private delegate void setDumpDelegate(bool f);
        private delegate void SetSampleStateDelegate(string text, Color cl);

        private delegate void SetRemainderDelegate(string str);
        private delegate void SetlstvPackNoDelegate(string str);
        private delegate void setlstvStateDelegate(bool iF);
        private delegate void setlstvColorDelegate(Color clr);
        private delegate void getnextRowDelegate(int index);
        private delegate void getpreviousRowDelegate(int index);
        private delegate void getcurrentRowDelegate(int index);
        private delegate void setRemarkDelegate(string str);
        private delegate void setPacketIDDelegate(string str);
        private delegate void setIDLabelDelegate(string str);
        private delegate void setlstvNewrowDelegate(string str);
        #endregion
        #region Helper

        /// <summary>
        /// Runs the checks in order: open the port, ping, then get status. The first failure
        /// throws, shows a modal warning and returns false, so later steps and the power thread are
        /// skipped. The thread is started only when all three succeed.
        /// </summary>
        protected Boolean initial_stups()
        {
            try
            {               
                // Serialport_com2 is assigned before any check, so closeinitObject finds it
                // non-null and can close its port even when a later step fails.
                Serialport_com2 = new STups();		
                bool bStates;

                bStates = Serialport_com2.Init_Com2();
                if(!bStates)
                    throw new Exception("Open serial port COM2 failed!");

                bStates = Serialport_com2.send_Ping();
                if(!bStates)
                    throw new Exception("Communication with STups has be not established");

                bStates = Serialport_com2.send_getstatus("getstatus\r");
                if(!bStates)
                    throw new Exception("STups is abnormal !");

                // bPowerFlag must be true before Start: powerHandler tests it once on entry, and
                // if it is false it skips polling and goes straight to the save and shutdown
                // steps.
                powerThread = new Thread(new ParameterizedThreadStart(powerHandler));
                Thread.Sleep(100);
                bPowerFlag = true;
                // The thread later shows a SaveFileDialog, and WinForms common dialogs need a
                // single-threaded apartment, so the apartment is set before Start.
                powerThread.SetApartmentState(ApartmentState.STA);
                powerThread.Start();
            }
            catch(Exception e)
            {
                new Messageframe("Warning !", e.Message," Please Exit Program !").ShowDialog();			
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Watches for a held press. memPower is a latch: 0 means no press is being timed, and 1
        /// means the press start time is held in iMemsec. Example: blips become non-zero when
        /// iTotal_sec reads 5000, so iMemsec is 5000. If blips stay non-zero until iTotal_sec
        /// reaches 6001, the difference of 1001 is over 1000 and the loop ends. A read_Com2 that
        /// returns false leaves the latch as it was.
        /// </summary>
        protected void powerHandler(Object data)
        {
            int memPower=0;
            int iMemsec=0;

            if(bPowerFlag)
            {

            	do{
                	if(Serialport_com2.read_Com2())			
                	{
                        if(Serialport_com2.com2_blips > 0 && memPower == 0)
                        {
                            // On the first reading of a press, the thread waits 50 ms and then
                            // records the start time. The check below also runs on this same pass,
                            // but its difference is near zero, so it cannot end the loop yet.
                            Thread.Sleep(50);
                            iMemsec = Serialport_com2.iTotal_sec;
                            memPower = 1;
                        }
                        
                        if(Serialport_com2.com2_blips > 0 && memPower == 1)
                        {
                            
                                if((Serialport_com2.iTotal_sec - iMemsec) > 1000 )
                                {
                                    // Clearing bPowerFlag ends the loop. powerFlag is what
                                    // isPowerOn returns, so the shutdown branch below and other
                                    // callers see the power as off.
                                    bPowerFlag = false;
                                    powerFlag = false;                                    
                                }
                        }
                        else
                        {
                            // Any reading with no blips resets the latch, so the press must stay
                            // continuous across readings to reach the 1000 threshold.
                            memPower = 0;                          
                            iMemsec = 0;
                        }			                                   
                	}
	               Thread.Sleep(100);			  
            	}while(bPowerFlag);
            
            }               

            // iFile_Save is set only by a successful writeCount, so the save prompt appears only
            // when counts were not already written and at least one row exists (iTotal above 0).
            if(!iFile_Save)
            {
				if(iTotal>0)
				{
	                SaveFileDialog fDlg = new SaveFileDialog();					
	                fDlg.CreatePrompt = true;
	                fDlg.OverwritePrompt = true;
	                fDlg.FileName="Esc2_1000";
	                fDlg.DefaultExt = "xlsx";	                
                    fDlg.Filter = "Excel file |*.xlsx| Excel file (*.xls)|*.xls|Text files (*.txt)|*.txt";
                    fDlg.InitialDirectory = "c:\\Touch Screen Seed Counter\\Counter Data";
	                if(fDlg.ShowDialog() == DialogResult.OK)
	                {
	                    string fileName = fDlg.FileName;
	                    
	                    // Takes the text after the last dot. Only an exact lowercase "txt" goes to
	                    // saveTextF, and every other extension, including xls, goes to saveExcelF.
	                    // A name with no dot makes LastIndexOf return -1, so the whole name is
	                    // compared and Excel is chosen.
	                    if(fileName.Substring(fileName.LastIndexOf('.')+1)=="txt")
	                    {
	                        saveTextF(fileName);
	                    }
	                    else
	                    {
	                        saveExcelF(fileName);
	                    }
	                }
				}			
	        }

            //save fiile as Inventory count 
            string inventoryFile = cropData.Path_File +"\\Inventory_TS.txt";
            // The inventory file is written on every path out of the handler, whether the user
            // saved, cancelled or was never asked.
            cpData.writeInventory(inventoryFile);

            //Power off or exit to desktop
            if(!ExittoDesk)
            {
                // Runs when powerFlag is false, as the long-press branch leaves it. Clearing
                // _sendContinue stops the send loop (closeinitObject stops that thread through the
                // same flag), and the pause comes before setClose.
                if( !isPowerOn())     //De-active socket
                {
                    _sendContinue = false;
                    Thread.Sleep(200);
                    setClose(true);
                }
            // The power-off command is sent to STups, and then Windows shuts down at once: /s
            // shuts down, /f forces applications closed and /t 0 gives no delay. Neither runs when
            // ExittoDesk is set.
            Serialport_com2.send_poweroff("poweroff time 60\r\n");
            Process.Start("shutdown", "/s /f /t 0");
            }
        }

        /// <summary>
        /// Pattern shared by every setter below: from a worker thread it re-calls itself through
        /// Invoke, which blocks until the UI thread has run it. On the UI thread it sets the
        /// control directly.
        /// </summary>
        protected void setCounter(string text)
        {
            if(this.lblCountNo.InvokeRequired)
            {
                Invoke(new SetTextDelegate(setCounter), new object[] { text } );
            }
            else
                this.lblCountNo.Text = text;		
        }

        protected void sendMessage(string cmd, string data, int val)
        {
            Serialport_com3.sendData(cmd, data, val);        
        }

        /// <summary>
        /// Besides updating the text box, it pushes the same speed text to mySerialCom on the UI
        /// thread, so the display and the device change together.
        /// </summary>
        protected void setFeedSpeed(string text)
        {
            if(this.tbFeedSpeed.InvokeRequired)
            {
                Invoke(new SetFeedDelegate(setFeedSpeed), new object[] { text } );
            }
            else
            {
                this.tbFeedSpeed.Text = text; 
                mySerialCom.SetSpeed(text);
            }
        }

        /// <summary>
        /// Enabling or disabling the box also resets its text to the stored feedSpeed_h, so any
        /// value typed but not applied is discarded.
        /// </summary>
        protected void setFeedSpeedenable(bool f)
        {
            if(this.tbFeedSpeed.InvokeRequired)
            {
                Invoke(new SetFeedenableDelegate(setFeedSpeedenable), new object[] { f} );
            }
            else
            {
                this.tbFeedSpeed.Enabled = f;
                tbFeedSpeed.Text = cpData.feedSpeed_h;			
            }
        }

        /// <summary>
        /// Caps feedSpeed_h only when a packet holds 25 or fewer seeds, and never raises it.
        /// Example: sensitivity 4, speed 35 and 20 per packet match the second branch, so the speed
        /// becomes "20". With 30 per packet nothing changes. It updates only cpData, not the
        /// device, and Int32.Parse throws if Sensi or feedSpeed_h is not numeric.
        /// </summary>
        protected void adjustSpeed()
        { 
            int tsapNo, memFeedSpeed, ap_sensitivity;
            
            ap_sensitivity = Int32.Parse(cpData.Sensi);
            
            memFeedSpeed = Int32.Parse(cpData.feedSpeed_h);
            
            tsapNo = itNoperPacket;
            if(tsapNo <= 25 && ap_sensitivity > 5 && memFeedSpeed>30)
                cpData.feedSpeed_h = "30";
            else if(tsapNo <= 25 && (ap_sensitivity > 2 && ap_sensitivity<= 5) && memFeedSpeed>20)
                cpData.feedSpeed_h = "20";
            else if(tsapNo <= 25 && ap_sensitivity <= 2 && memFeedSpeed>10)
                cpData.feedSpeed_h = "10";
        }

        /// <summary>
        /// Reports the feeder as running whenever the device speed read back from mySerialCom is
        /// non-zero.
        /// </summary>
        protected bool isfeedRun()
        {
            int  iStates;

            if(mySerialCom.GetSpeed() != 0)
                iStates=1;
            else
                iStates = 0;
            return (iStates!= 0);
        }

        protected void setPacketNo(string text)
        {
            if(this.lblPacketNo.InvokeRequired)
            {
                Invoke(new SetPacketDelegate(setPacketNo), new object[] { text } );
            }
            else
                this.lblPacketNo.Text = text;		
        }

        protected void setBatchNo(string text)
        {
            if(this.lblBatchNo.InvokeRequired)
            {
                Invoke(new SetBatchDelegate(setBatchNo), new object[] { text } );
            }
            else
            this.lblBatchNo.Text = text;		
        }

        /// <summary>
        /// Reads powerFlag, which the power thread clears after a long press.
        /// </summary>
        protected bool isPowerOn()
        {
            return powerFlag;
        }        

        protected void setNext(bool f)
        {
            if(this.btNext.InvokeRequired)
            {
                Invoke(new setNextDelegate(setNext), new object[] { f } );
            }
            else
                this.btNext.Enabled = f;		
        }

        protected void setStart(bool f)
        {
            if(this.btStart.InvokeRequired)
            {
                Invoke(new setStartDelegate(setStart), new object[] { f } );
            }
            else
                this.btStart.Enabled = f;
        }

        /// <summary>
        /// The Exit button is shown or hidden rather than enabled or disabled.
        /// </summary>
        protected void setExit(bool f)
        {
            if(this.btExit.InvokeRequired)
            {
                Invoke(new setExitDelegate(setExit), new object[] { f } );
            }
            else
            {
                if(f)
                    this.btExit.Show();
                else
                    this.btExit.Hide();
            }
        }

        protected void setMore(bool f)
        {
            if(this.btMore.InvokeRequired)
            {
                Invoke(new setMoreDelegate(setMore), new object[] { f } );
            }
            else
                this.btMore.Enabled = f;
        }
        
        
        /// <summary>
        /// When Done is enabled in cMode '0', the ID label is also relabelled.
        /// </summary>
        protected void setDone(bool f)
        {
            if(this.btDone.InvokeRequired)
            {
                Invoke(new setDoneDelegate(setDone), new object[] { f } );
            }
            else
            {
                this.btDone.Enabled = f;
                if(cpData.cMode == '0' && f)
                {
                    this.lblID.Text = "Source Code";	// Set packetID Label					
                }
            }
        }

        protected void setDump(bool f)
        {
            if(this.btDump.InvokeRequired)
            {
                Invoke(new setDumpDelegate(setDump), new object[] { f } );
            }
            else
                this.btDump.Enabled = f;
        }
        /// <summary>
        /// Colour and text are set in the same UI-thread call, so the label never shows new text
        /// with the old colour.
        /// </summary>
        protected void setSampleState(String text, Color cl)
        {
            if(this.lblSampleState.InvokeRequired) 
       	    {         	

                Invoke(new SetSampleStateDelegate(setSampleState), new object[] { text,cl } );
            } else
            {
                this.lblSampleState.BackColor = cl;
                this.lblSampleState.Text = text;          		
            }
        }

        /// <summary>
        /// The column that holds the remainder depends on the mode the current rows were built in
        /// (oldfCountMode), not on the mode selected now. In TotalizedCounting the text is added as a new
        /// subitem instead of overwriting one.
        /// </summary>
        protected void setRemainder(string str)
        {
            // Each column index matches the layout setlstvNewrow built for that mode. Batch-style
            // rows have subitems 1 to 8, so the remainder goes in 8. RemoteSingleBatch and
            // RemoteMultiBatch rows end at subitem 5, so it goes in 4. subItemFirst must already
            // point to the target row.
            if(this.lstvList.InvokeRequired) 
       	    {            

                Invoke(new SetRemainderDelegate(setRemainder), new object[] { str } );
            } else
            {
                
                switch (oldfCountMode)
                {
                    case CountMode.TotalizedCounting://"Normal seed":
                        this.subItemFirst.SubItems.Add(str);
                        break;
                    case CountMode.SingleBatchCounting://"Multipack":
                        this.subItemFirst.SubItems[8].Text = str;                        
                        break;
                    case CountMode.MultiBatchCounting://Insert":
                        this.subItemFirst.SubItems[8].Text = str;                        
                        break;
                    case CountMode.PreArranged://Trial":
                        this.subItemFirst.SubItems[8].Text = str;                        
                        break;
                    case CountMode.RemoteTotalize://Bulk":
                        subItemFirst.SubItems[3].Text = str;
                        break;
                    case CountMode.RemoteSingleBatch://Batch":
                    case CountMode.RemoteMultiBatch://Seed Treatment":
                        subItemFirst.SubItems[4].Text = str;
                        break;
                    default:                       
                        this.subItemFirst.SubItems[8].Text = str;                     
                        break;
                }
                
            }
                      
        }

        /// <summary>
        /// Writes the packet number into the current row chosen by an earlier lookup.
        /// </summary>
        protected void setlstvPackNo(string str)
        {
            if(this.lstvList.InvokeRequired) 
       	    {
                Invoke(new SetlstvPackNoDelegate(setlstvPackNo), new object[] { str } );
            } else
            {
                // RemoteSingleBatch and RemoteMultiBatch rows keep the packet number in column 2; other modes
                // keep it in column 3.
                switch (fCountMode)
                {   
                    case CountMode.RemoteSingleBatch://Batch":
                    case CountMode.RemoteMultiBatch://Seed Treatment":
                        subItemFirst.SubItems[2].Text = str;
                        break;
                    default:
                        subItemFirst.SubItems[3].Text = str;
                        break;
                }
            }
        }

        /// <summary>
        /// The check mark matters elsewhere: writeCount exports only checked rows, and
        /// getsubBatchNo in matching mode passes over checked ones.
        /// </summary>
        protected void setlstvState(bool iF)
        {
            if(this.lstvList.InvokeRequired) 
       	    {

                Invoke(new setlstvStateDelegate(setlstvState), new object[] { iF } );
            } else
            {
                this.subItemFirst.Checked = iF;
            }
        }

        protected void setlstvColor(Color clr)
        {
            if(this.lstvList.InvokeRequired) 
       	    {
                Invoke(new setlstvColorDelegate(setlstvColor), new object[] { clr } );
            } else
            {
                this.subItemFirst.BackColor = clr;
            }
        }

        /// <summary>
        /// Makes the row whose text is index the current row. For batch-style rows it then loads
        /// that row's packet number and per-packet count into itPacketNo and itNoperPacket, and
        /// applies the speed cap. Last, it scrolls to the row and tells the device to close the
        /// valve once itNoperPacket seeds are counted. If no row matches, subItemFirst becomes null
        /// and a message is shown.
        /// </summary>
        protected void getNextItem(int index) 
        {
            if(this.lstvList.InvokeRequired) 
       	    {            

                Invoke(new getnextRowDelegate(getNextItem), new object[] { index } );
            } else
            {
                this.subItemFirst = this.lstvList.FindItemWithText(index.ToString());
                if(subItemFirst != null)
                {
                    switch (fCountMode)
                    {
                        // RemoteTotalize rows hold no packet data, so only the valve call below runs, using
                        // the count kept from before.
                        case CountMode.RemoteTotalize://Bulk":
                            break;
                        case CountMode.RemoteSingleBatch://Batch":
                        case CountMode.RemoteMultiBatch://Seed Treatment":
                            // Int32.Parse throws if these cells are empty or not numeric, so rows
                            // built with blank packet columns (setlstvNewrow with str other than
                            // "0") must be filled before they are passed here.
                            itPacketNo = Int32.Parse(this.subItemFirst.SubItems[2].Text);
                            cpData.NoperPacket = this.subItemFirst.SubItems[3].Text;
                            itNoperPacket = Int32.Parse(cpData.NoperPacket);
                            adjustSpeed();		// adjust speed
                            break;
                        default:                            
                            itPacketNo = Int32.Parse(subItemFirst.SubItems[3].Text);
                            cpData.NoperPacket = this.subItemFirst.SubItems[4].Text;
                            itNoperPacket = Int32.Parse(cpData.NoperPacket);
                            adjustSpeed();		// adjust speed							
                            break;
                    }
                    
                    this.subItemFirst.EnsureVisible(); 
                    mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);      
                }
                else
                    new Messageframe(" Item does not Find!").ShowDialog();	
            }

        }

        /// <summary>
        /// Only moves subItemFirst. A missing row leaves it null with no message, so a setter
        /// called afterwards would hit a null reference.
        /// </summary>
        protected void getPreviousItem(int index) 
        {
            if(this.lstvList.InvokeRequired) 
        	{            

                Invoke(new getpreviousRowDelegate(getPreviousItem), new object[] { index } );
            }else
            {
                this.subItemFirst = this.lstvList.FindItemWithText(index.ToString());
            }        
        }

        /// <summary>
        /// Same lookup as getPreviousItem: it selects the row to write to without loading counts or
        /// touching the valve.
        /// </summary>
        protected void getcurrentItem(int index) 
        {
            if(this.lstvList.InvokeRequired) 
       	    {

                Invoke(new getcurrentRowDelegate(getcurrentItem), new object[] { index } );
            } else
            {
                this.subItemFirst = this.lstvList.FindItemWithText(index.ToString());
            }
        }

        /// <summary>
        /// Writes into whichever row subItemFirst points to, so the matching lookup must come
        /// first.
        /// </summary>
        protected void setRemark(string str)
        {
            if(this.lstvList.InvokeRequired) 
       	    {
                Invoke(new setRemarkDelegate(setRemark), new object[] { str } );
            } else
            {
               // RemoteSingleBatch and RemoteMultiBatch rows keep remarks in column 5; other modes keep them in
               // column 6.
               switch (fCountMode)
               {
                    case CountMode.RemoteSingleBatch://Batch":
                    case CountMode.RemoteMultiBatch://Seed Treatment":
                        this.subItemFirst.SubItems[5].Text = str;
                        break;
                    default:
                        this.subItemFirst.SubItems[6].Text = str;
                        break;                 
               }
            }
        }
        
        /// <summary>
        /// Writes column 2 in every mode. For RemoteSingleBatch and RemoteMultiBatch rows, that is
        /// the column setlstvNewrow fills with the packet number.
        /// </summary>
        protected void setPacketID(string str)
        {
            if(this.lstvList.InvokeRequired) 
       	    {
            	
                Invoke(new setPacketIDDelegate(setPacketID), new object[] { str } );
            } else
            {
                this.subItemFirst.SubItems[2].Text = str;
            }
        }

        /// <summary>
        /// The same label is also set by setDone when Done is enabled in cMode '0'.
        /// </summary>
        protected void setIDLabel(string str)
        {
            if(this.lblID.InvokeRequired) 
       	    {

                Invoke(new setIDLabelDelegate(setIDLabel), new object[] { str } );
            } else
            {
                lblID.Text = str;
            }

        }
        /// <summary>
        /// Adds rows for the current mode. Each row's text is its 1-based running number, which the
        /// FindItemWithText lookups rely on. The RemoteTotalize and RemoteSingleBatch branches raise iTotal here; the
        /// default branch leaves iTotal unchanged.
        /// </summary>
        protected void setlstvNewrow(string str)
        {
            // Row text is always the new running number, so a row's text equals its 1-based
            // position only while rows are never removed or reordered between calls.
            if(this.lstvList.InvokeRequired) 
			{            	
                Invoke(new setlstvNewrowDelegate(setlstvNewrow), new object[] { str } );
            } else
            {
                switch (fCountMode)
                {                    
                    case CountMode.RemoteTotalize://Bulk":
                        // The row text is iTotal+1 and iTotal is raised right after, so the text
                        // equals the new iTotal. Example: iTotal 4 gives row "5", and
                        // EnsureVisible(4) is its zero-based index.
                        subItem = this.lstvList.Items.Add((iTotal + 1).ToString());
                        iTotal = iTotal + 1;
                        iCurrentNo =1;
                        // iCurrentNo was just set to 1, so the RemoteTotalize source ID is always "T001".
                        sSourceId = "T00" + iCurrentNo;
                        bool iF = subItem.Checked;
                        subItem.SubItems.Add(sSourceId);
                        subItem.SubItems.Add(cpData.Cropname);
                        subItem.SubItems.Add("");
                        subItem.SubItems.Add("Totalize");
                        // In RemoteTotalize the feed speed comes from the value last received on
                        // COM3, not from the local setting.
                        cpData.feedSpeed_h = Serialport_com3.speed;
                        subItem.BackColor = Color.Red;
                        subItemFirst = subItem;
                        this.lstvList.EnsureVisible(iTotal-1);
                        break;
                    case CountMode.RemoteSingleBatch://Batch":

                        int rowNumber;

                        // The source ID is "B00" plus the new iTotal. Example: iTotal 7 gives
                        // "B007" and iTotal 12 gives "B0012". The row gets subitems 1 to 5, the
                        // layout that setRemainder, setRemark and getNextItem index into for this
                        // mode.
                        subItem = this.lstvList.Items.Add((iTotal + 1).ToString());
                        iTotal = iTotal + 1;
                        iCurrentNo = 1;

                        bool iTF = subItem.Checked;						
                        cpData.SourceID = "B00"+ iTotal;					
                        subItem.SubItems.Add(cpData.SourceID);     //1             		

                        // Batch takes only the first packet count and amount received on COM3.
                        cpData.PacketNo = Serialport_com3.packetNo[0].ToString();
						subItem.SubItems.Add(cpData.PacketNo);		//2

                        cpData.NoperPacket = Serialport_com3.Amount[0].ToString();
                        subItem.SubItems.Add(cpData.NoperPacket);		//3
                        subItem.SubItems.Add("");		//4
                        subItem.SubItems.Add("");		//5

                        // iBatchNo is later used by getsubBatchNo to choose how many trailing rows
                        // make up the batch.
                        iBatchNo = cpData.iBacNo;	// record the No. of batch 
                        subItem.BackColor = Color.Red;  
                        
                        // getNextItem on the new row makes it current, reads back its packet
                        // number and count, and arms the valve. The labels then restart at packet
                        // 1, batch 1, count 0.
                        getNextItem(iTotal); 

                        setPacketNo("1");
                        setBatchNo("1");
                        setCounter("0");
                        break;
                    case CountMode.RemoteMultiBatch://Seed Treatment":                       
                        int iCount=0;                        

                        // RemoteMultiBatch adds one row per received batch and records each row
                        // number in iCurbatch. The received arrays and iCurbatch must hold at
                        // least batchNo entries.
                        if(0 < Serialport_com3.batchNo)
                        {

                            // Example: iTotal 10 and batchNo 3 add rows 11, 12 and 13 with source
                            // IDs "B011" to "B013", and iCurbatch holds 11, 12 and 13. With
                            // batchNo 0 no rows are added.
                            do
                            {
                                rowNumber = iTotal + 1;                              
                                this.iTotal = rowNumber;
                                this.subItem = this.lstvList.Items.Add((rowNumber).ToString());
                                cpData.SourceID = "B0"+ iTotal;					
                                this.subItem.SubItems.Add(cpData.SourceID);     //1             		

                                subItem.SubItems.Add(Serialport_com3.packetNo[iCount].ToString());		//2

                                subItem.SubItems.Add(Serialport_com3.Amount[iCount].ToString());		//3
                                subItem.SubItems.Add("");		//4
                                subItem.SubItems.Add("");		//5
                                iCurbatch[iCount] = iTotal;
                                iCount++;

                            } while(iCount < Serialport_com3.batchNo);
                        }
                        // The current packet data is taken from the first received batch, whatever
                        // the loop added.
                        cpData.PacketNo = Serialport_com3.packetNo[0].ToString();
                        cpData.NoperPacket = Serialport_com3.Amount[0].ToString();
                        iBatchNo = cpData.iBacNo;
                        // Selects the first row of the batch counted back from the end. Example:
                        // iTotal 13 and iBatchNo 3 give row 11, which is the first of the three
                        // rows just added when iBacNo matches batchNo.
                        getNextItem((iTotal-iBatchNo+1));
                        subItemFirst.BackColor = Color.Red;    
                        
                        setPacketNo("1");
                        setBatchNo("1");
                        setCounter("0");
                        break;
                    default:
                        // The row text and source ID use iTotal+1, but iTotal is not raised here.
                        // Example: iTotal 5 gives row "6" and source ID "B06".
                        this.subItem = this.lstvList.Items.Add((iTotal + 1).ToString());
                        cpData.SourceID = "B0"+ (iTotal+1);					
                        subItem.SubItems.Add(cpData.SourceID);     //1             		

                        // With "0", the new row copies the packet ID from the current row and the
                        // packet data from cpData, so subItemFirst must be non-null. Any other
                        // value leaves subitems 2 to 8 blank. Both paths create subitems 1 to 8,
                        // which the index 8 used by setRemainder needs.
                        if(str == "0")
                        {
                            subItem.SubItems.Add(subItemFirst.SubItems[2].Text);		//2
                            subItem.SubItems.Add(cpData.PacketNo);		//3
                            subItem.SubItems.Add(cpData.NoperPacket);		//4
                            subItem.SubItems.Add("");		//5
                            subItem.SubItems.Add("");		//6
                            subItem.SubItems.Add("");		//7
                            subItem.SubItems.Add("");		//8
                        }
                        else
                        {
                            subItem.SubItems.Add("");		//2
                            subItem.SubItems.Add("");		//3
                            subItem.SubItems.Add("");		//4
                            subItem.SubItems.Add("");		//5
                            subItem.SubItems.Add("");		//6
                            subItem.SubItems.Add("");		//7
                            subItem.SubItems.Add("");		//8
                        }
                        subItem.BackColor = Color.Red;      // When new batch ,listview return original item
                        subItemFirst = subItem;
                        break;
                }
                
                oldfCountMode = fCountMode;  // This use for saving correct data when read from file.
                this.lstvList.Update();
            }
            
        }

        /// <summary>
        /// Builds a sampleready dialog over cpData, enlarges it by 30 pixels for the verify-packet
        /// title, passes the mode as a signed byte and shows it modally. bIDFlag is read from the
        /// dialog only while it is false, so once set it stays true here. The dialog is then
        /// disposed.
        /// </summary>
        protected void samready(object name)
        {
        	this.sprd = new sampleready(cpData);
            Size currentSize;            			
			if((string)name == "Verify Packet Code !")
            {               	
                currentSize = this.sprd.Size;
     			this.sprd.Size = new Size(currentSize.Width , currentSize.Height+30); // After Open Dlg, the dlg size chanaged
            }                       
            this.sprd.setDia((string)name,(sbyte)fCountMode);
                                
            this.sprd.ShowDialog();
            if(!bIDFlag)
                bIDFlag = this.sprd.stateBar();	                  	
            if(sprd !=null)
            {
                sprd.Dispose();
                sprd=null;
            }
        }
        /// <summary>
        /// Expects a string array of one to three entries, and its length picks the matching
        /// Messageframe constructor. The new string[3] is replaced at once by the cast argument.
        /// </summary>
        protected void messgF(object name)
        {
        	string[] stg = new string[3];
        	stg = (string[])name;
        	
			switch(stg.Length)
			{
				case 1:	messFrame = new Messageframe(stg[0]);
						break;
				case 2:	messFrame = new Messageframe(stg[0],stg[1]);
						break;
				case 3:	messFrame = new Messageframe(stg[0],stg[1],stg[2]);
						break;
			}
			
			messFrame.lbLocation();
			messFrame.ShowDialog();
			
			if(messFrame!=null)
			{
				messFrame.Dispose();
				messFrame=null;	
			}
        }
        /// <summary>
        /// lbConnect is true while the Remote dialog is open, and ends false only when the dialog
        /// returns Cancel.
        /// </summary>
        protected void waitConnect(object name)
        {
            this.remote = new Remote((string)name);
            lbConnect = true;
            if(DialogResult.Cancel == this.remote.ShowDialog())
                lbConnect = false;     //message is close          	
            else
                lbConnect = true;
            if(remote !=null )
            {
                remote.Dispose();
                remote=null;
            }
            	
        }

        /// <summary>
        /// Makes the ID box visible, enabled and empty, and gives it focus, ready for new input.
        /// </summary>
        protected void FocusID()
        {
            if(this.tbIDinput.InvokeRequired)
            {
                Invoke(new SetIDinputDelegate(FocusID));
            }
            else
            {
                tbIDinput.Visible = true;
                tbIDinput.Enabled = true;
                tbIDinput.Text = "";
                tbIDinput.Focus();             
            }
        }

        /// <summary>
        /// Clears the subitems of both held rows and then every list item. subItem and subItemFirst
        /// still hold references to the removed rows afterwards.
        /// </summary>
        protected void deleteListitem()
        {
            if(subItem != null)
                subItem.SubItems.Clear();
            if(subItemFirst != null)
                subItemFirst.SubItems.Clear();
		this.lstvList.Items.Clear();
        }
        
        /// <summary>
        /// Marks the rows of the last iBatchNo rows that belong to this batch and stores their row
        /// numbers in iCurbatch, then returns how many were stored. In matching mode or PreArranged, only
        /// unchecked rows whose source ID equals str are taken. Otherwise all iBatchNo rows are
        /// taken. With iTotal 10 and iBatchNo 3, that gives rows 8, 9 and 10.
        /// </summary>
        protected int getsubBatchNo(string str)
        {
            // iCurrentNo is reset here. The matching branch stores rows in iCurbatch in list
            // order, so the result counts only rows that matched, from 0 up to iBatchNo.
            int iBatNo;			
            int iCount=0;

            iCurrentNo = 0;
            if(cpData.cMode != '0' || fCountMode == CountMode.PreArranged)  //"Matching Mode" or "Trial"
            {            

                for(iBatNo = 0; iBatNo < iBatchNo; iBatNo++)
                {
                   this.subItemFirst = this.lstvList.FindItemWithText((this.iTotal+(iBatNo - this.iBatchNo) + 1).ToString());
                   if (this.subItemFirst != null)
                   {				
                        // A row joins the batch only if its column 1 (source ID) equals str and it
                        // is not yet checked. Matched rows are coloured BlueViolet and scrolled
                        // into view at once.
                        if (this.subItemFirst.SubItems[1].Text == str && this.subItemFirst.Checked != true)
                        {
                            this.iCurbatch[iCount] = Int32.Parse(this.subItemFirst.SubItems[0].Text);
                            iCount++;
                            this.subItemFirst.BackColor = Color.BlueViolet;
                            this.subItemFirst.EnsureVisible();
                            this.lstvList.Update();
                        }
                   }
                }
            }else
            {
                for(iBatNo = 0; iBatNo < iBatchNo; iBatNo++)
                {
                    // Row number iTotal - iBatchNo + 1 + iBatNo. Example: iTotal 10 and iBatchNo 3
                    // give 8, 9 and 10.
                    this.iCurbatch[iBatNo] = this.iTotal+(iBatNo - this.iBatchNo) + 1;
                }
                iCount = this.iBatchNo;
            }
        	return iCount; 
        }

        /// <summary>
        /// Order matters. Clearing _sendContinue and joining sendThread stops sending before
        /// anything else. Clearing bPowerFlag then lets powerHandler leave its loop. Its Join waits
        /// for the rest of that method too: the save prompt, the inventory write and, unless
        /// ExittoDesk is set, the shutdown branch. Only after both threads end are the ports
        /// closed.
        /// </summary>
        protected void closeinitObject()
        {
            _sendContinue = false;         
            Thread.Sleep(100);
            if(sendThread!=null)
            {
                sendThread.Join();
               
            }
            bPowerFlag = false;
            Thread.Sleep(100);
            if(powerThread!=null)
            {
                powerThread.Join();
            }

            if (mySerialCom.mySerialPort.IsOpen)
             {
                mySerialCom.mySerialPort.Close();
            }

            if(Serialport_com2 != null)
            {
                if(Serialport_com2.com2SerialPort.IsOpen)
                {
                    Serialport_com2.com2SerialPort.Close();
                }
            }
        }
        
        /// <summary>
        /// Same as closeinitObject.
        /// </summary>
        protected void closeTFH()
        {
            closeinitObject();
        }
                  
        /// <summary>
        /// Overwrites Esc2_Data.txt in Path_Data only when iTotal is above 0, writing a comment
        /// header and a column header for the mode. It looks up rows 1 to iTotal and writes only
        /// checked rows: five fields for TotalizedCounting, eight for the batch modes, and none for
        /// the remote modes. Success sets iFile_Save, so powerHandler skips its save prompt. It
        /// returns true when there is nothing to write.
        /// </summary>
        protected bool writeCount()
        {	
            StreamWriter sw = null;
			
            if(this.iTotal > 0)
            {
				 
                string strFileName = cropData.Path_Data + "\\Esc2_Data.txt";
                try
                    {
                        sw = new StreamWriter(strFileName);
                        sw.WriteLine("//----------------------------------------------------------------//");
                            sw.WriteLine("// \t\tLansalia Inc                                           //");
                            sw.WriteLine("//\tStore counting data                                         //");
                            sw.WriteLine("//----------------------------------------------------------------//");
                            sw.WriteLine("//The file modified at {0} by Authrized Person             //",DateTime.Now);
                            sw.WriteLine("//----------------------------------------------------------------//");
                            sw.WriteLine("// First column is SourceID,                                      //");
                            sw.WriteLine("// Incomplte means batch count not finish                         //");
                            sw.WriteLine("// Substitute means ...........                                   //");
                            sw.WriteLine("// Delimited: , tab                                                  //");
                            sw.WriteLine("//---------------------------------------------------------------//");
                        if(this.fCountMode == CountMode.TotalizedCounting)
                            sw.WriteLine("{0},\t{1},\t{2},\t{3},\t{4}", "SOurceID", "Seed", "Location", "Number", "Remark");
                        else
                            sw.WriteLine("{0},\t{1},\t{2},\t{3},\t{4},\t{5},\t{6},\t{7}","SourceID", "PacketID", "PackeyNo","No/Packet", "Location", "Remarks", "Remainder", "Substitute");
                        for(int iCount = 0; iCount < iTotal; iCount++)
                        {
                            // Rows are found by their running-number text, which setlstvNewrow
                            // assigns as 1 to iTotal.
                            subItem = this.lstvList.FindItemWithText((iCount +1).ToString()); // for listview item index
                            if(subItem != null)
                            {
                            if(subItem.Checked == true)
                            {
                                cpData.SourceID = subItem.SubItems[1].Text;
                                cpData.PacketID = subItem.SubItems[2].Text;
                                switch (fCountMode)
                                {
                                    case CountMode.TotalizedCounting://"Normal seed":
                                        cpData.Location = subItem.SubItems[3].Text;
                                        cpData.Remark = "";
                                        sw.WriteLine("{0},\t{1},\t{2},\t{3},\t{4}", cpData.SourceID, cpData.PacketID, cpData.Location, subItem.SubItems[4].Text, cpData.Remark);
                                        break;
                                    case CountMode.SingleBatchCounting://"Multipack":
                                    case CountMode.MultiBatchCounting://Insert":
                                    case CountMode.PreArranged://Trial":
                                        cpData.PacketNo = subItem.SubItems[3].Text;
                                        cpData.NoperPacket = subItem.SubItems[4].Text; // send to USB and hex data		
                                        cpData.Location = subItem.SubItems[5].Text;
                                        cpData.Remark = subItem.SubItems[6].Text;
                                        cpData.Substitute = subItem.SubItems[7].Text; // This data use S command/not used now                                    
                                        // Column 8 holds the remainder written by setRemainder,
                                        // and it is written straight from the row, not through
                                        // cpData.
                                        sw.WriteLine("{0},\t{1},\t{2},\t{3},\t{4},\t{5},\t{6},\t{7}", cpData.SourceID, cpData.PacketID, cpData.PacketNo, cpData.NoperPacket, cpData.Location, cpData.Remark, subItem.SubItems[8].Text, cpData.Substitute);
                                        break;
                                    default:
                                        break;
                                }											
                            }
                        }
                    }				
                        sw.Close();
                        iFile_Save=true;
                    }

                    catch (Exception e)
                    {
                        // The exception is not rethrown. The caller sees false, iFile_Save is left
                        // unchanged, and the finally block still closes the writer.
                        Console.WriteLine("Warning !", e.Message,"Exit Program !");
                        
                        return false;
                    }
                    finally
                    {
                        if (sw != null)
                            sw.Close();
                    }
            }
            return true;
              
        }
        #endregion
    
    }
}
