/*
 * Runs the polling loop that drives local counting. sendRoutine reads a count from mySerialCom
 * over and over and, depending on fCountMode, updates the counter display, switches the feed
 * between high, low and zero speed, opens and re-arms the envelope valve, and moves the packet and
 * batch labels forward. A drop in the count marks a finished packet, and the envelope sensor
 * together with the Chamber and ValveState values kept on mySerialCom decides when the next packet
 * starts. The three batch modes stay in their own inner loops until an exit condition is met and
 * then call Dump. DumpMode waits for the count to stand still, restores oldfCountMode and resets
 * the form; all state lives in form fields that are shared with the setters and with the samready
 * and messgF threads started here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO.Ports;
using System.Threading;
using Microsoft.Win32;

using System.Data.SqlClient;


namespace ZendaRio
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Polls the device until _sendContinue is false. Each pass of the outer do-while runs the
        /// case for the current fCountMode once. TotalizedCounting and DumpMode take one reading
        /// per pass. The three batch modes hold the thread inside their own inner while loops for a
        /// whole run, so the outer loop only moves on for them once a run has ended and iDone is
        /// true.
        /// </summary>
        protected void sendRoutine(Object data)
        {
            // Setting the flag here means the check below passes on entry unless something clears
            // it in between, and the do-while keeps polling until other code sets it to false.
            this._sendContinue = true;
            // lastPkg marks that the final packet of the run is being filled. bcountFlag records
            // that the feed has already been slowed or paused for the current packet, so the
            // threshold checks act only once per packet. drop marks that DumpMode has seen an
            // unchanged count and started timing.
            bool lastPkg = false, bcountFlag = false, drop = false; ;
            // runspd holds the speed text to restore after the feed has been paused with "0";
            // until a branch stores a real speed it restores "0".
            string runspd = "0";
            // Time of the first unchanged reading in DumpMode; it is only meaningful while drop is
            // true.
            DateTime dumptime = default(DateTime);
            // Scratch value used only in PreArranged to build label text and list indexes.
            int iCount_current = 0;

            // Clears the counter display before the first reading so an old value from a previous
            // run is not shown.
            setCounter("0");
            if (_sendContinue)
            {
                do
                {

                    // fCountMode is read again on every outer pass, so when DumpMode restores the
                    // previous mode the next pass goes straight to that mode's case.
                    switch (fCountMode)
                    {
                        #region 0 Count Only
                        // Counts only: there is no valve or speed control. The display changes
                        // only when the reading differs from oldCount, and a reading of -1 leaves
                        // both oldCount and the display as they were.
                        case CountMode.TotalizedCounting:
                            // Once iDone is true this case does nothing, and the outer loop just
                            // sleeps between passes.
                            if ( !iDone )
                            {
                                newCount = newCount = mySerialCom.GetCount();
                                if ( newCount != -1 ) 
                                {
                                    if ( newCount != oldCount )
                                    {
                                        oldCount = newCount;
                                        setCounter(newCount.ToString());
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region 1 Count and Packing

                        // Counts one batch of itPacketNo packets of itNoperPacket items each. It
                        // feeds at high speed, drops to low speed near the target, pauses the feed
                        // while the bottom chamber is full, and starts each packet again when the
                        // envelope sensor fires.
                        case CountMode.SingleBatchCounting:
                            if (!iDone)
                            {
                                // Leaves only through the break below, once the last packet has
                                // gone out, or through the iDone check at the bottom of the loop.
                                while ( true )
                                {
                                    // Read about every 50 ms because of the sleep at the bottom of
                                    // the loop. A reading of -1 skips all count and sensor
                                    // handling for that pass.
                                    newCount = newCount = mySerialCom.GetCount();

                                    if (newCount != -1)
                                    {
                                        // Exit test: the last packet is flagged and the stored
                                        // chamber and valve states read Empty and OPENED. The
                                        // open-valve step near the bottom of the loop is what
                                        // follows the last packet when the valve is still closed.
                                        if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.OPENED && lastPkg)
                                        {
                                            break;
                                        }
                                        // Nothing in this block runs when the count is unchanged,
                                        // so the display and all threshold checks react only to
                                        // new readings.
                                        if (newCount != oldCount)
                                        {
                                            String aString = newCount.ToString();
                                            setCounter(aString);

                                            // A count lower than the previous one means the
                                            // counter has started again from a lower value, and
                                            // this is taken as the end of a packet. A count that
                                            // rises goes to the else branch with the speed
                                            // thresholds.
                                            if (newCount < oldCount)
                                            {
                                                // oldCount is set to the lower value so the next
                                                // rise is measured from it. bcountFlag is cleared so
                                                // the speed thresholds can act again for the new
                                                // packet.
                                                oldCount = newCount;
                                                bcountFlag = false;
                                                // Chamber and ValveState are written here by this
                                                // loop rather than read from the device. Full with
                                                // CLOSED is the state the pause rule below looks
                                                // for.
                                                mySerialCom.Chamber = (int)ChamberState.Full;
                                                aString = lblPacketNo.Text;        // Separate Packet
                                                // The packet number comes back from the on-screen
                                                // label, so the label text must hold an integer for
                                                // int.Parse. It is increased a few lines down.
                                                iPacket = int.Parse(aString);
                                                setDone(false);
                                                // In cMode '0' and '1' the operator always gets
                                                // "Discharge Sample !". In any other cMode the
                                                // message depends on bIDFlag: with an ID scanned it
                                                // is the same message, and without one PacketID is
                                                // cleared and "Verify Packet Code !" is shown. Each
                                                // samready thread is stored in warningThread so the
                                                // envelope handler can Join it after closing the
                                                // window.
                                                switch (cpData.cMode)
                                                {
                                                    case '0':
                                                    case '1':
                                                        setSampleState("", System.Drawing.Color.Green);
                                                        warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                        warningThread.Start("Discharge Sample !");
                                                        break;

                                                    default:
                                                        if (bIDFlag)
                                                        {
                                                            setSampleState("", System.Drawing.Color.Green);
                                                            warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                            warningThread.Start("Discharge Sample !");
                                                            System.Threading.Thread.Sleep(50);
                                                        }
                                                        else
                                                        {
                                                            setSampleState("", System.Drawing.Color.Green);
                                                            cpData.PacketID = "";
                                                            warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                            warningThread.Start("Verify Packet Code !");
                                                            System.Threading.Thread.Sleep(50);
                                                        }
                                                        break;
                                                }
                                                // Example: label "3" gives iPacket 4, the number of
                                                // the packet that now starts filling.
                                                iPacket = iPacket + 1;
                                                mySerialCom.ValveState = EvlopeValve.CLOSED;
                                                // With itPacketNo 5 and the label at 5, iPacket
                                                // becomes 6, which is greater than 5. The feed is
                                                // then stopped, lastPkg is set and iCurrentNo moves
                                                // on, so no further packet is started.
                                                if (iPacket <= itPacketNo)
                                                {
                                                    setPacketNo(iPacket.ToString());
                                                    // The list entry is the packet code followed by "| "
                                                    // and the new packet number, e.g. ending in "| 4".
                                                    setlstvPackNo(cpData.PacketNo + "| " + iPacket.ToString());
                                                    // Each new packet starts at the high feed speed. The
                                                    // low speed is only chosen later by the thresholds.
                                                    setFeedSpeed(cpData.feedSpeed_h);

                                                }
                                                else
                                                {
                                                    setFeedSpeed("0");
                                                    lastPkg = true;
                                                    iCurrentNo = iCurrentNo + 1;
                                                }
                                            }
                                            else
                                            {
                                                // The count is still rising, so the current packet
                                                // is filling. The checks below may pause or slow the
                                                // feed for it.
                                                oldCount = newCount;
                                                // Pause rule: the feed is running, the chamber is
                                                // marked Full, the valve is closed, and more than a
                                                // third has been counted (integer division, so with
                                                // 100 per packet that means from 34). The running
                                                // speed is saved in runspd before the feed is set to
                                                // "0".
                                                if ((tbFeedSpeed.Text != "0") && (mySerialCom.Chamber == (int)ChamberState.Full) && (newCount > (itNoperPacket / 3)) && (mySerialCom.Chamber == (int)ChamberState.Full) && (mySerialCom.ValveState == EvlopeValve.CLOSED))
                                                {
                                                    runspd = tbFeedSpeed.Text;
                                                    setFeedSpeed("0");
                                                    bcountFlag = true;
                                                }

                                                // While the envelope sensor reads 1, the feed is
                                                // paused once at least half is counted with the
                                                // chamber marked Empty and the valve closed; with
                                                // 100 per packet that is from 50.
                                                if (mySerialCom.GetEnvelopeSensorState() == 1)
                                                {
                                                    if ((newCount >= (itNoperPacket / 2)) && (mySerialCom.Chamber == (int)ChamberState.Empty) && (mySerialCom.ValveState == EvlopeValve.CLOSED) && (tbFeedSpeed.Text != "0"))
                                                    {
                                                        runspd = tbFeedSpeed.Text;
                                                        setFeedSpeed("0");
                                                        bcountFlag = true;
                                                    }
                                                }else if ( !bcountFlag )
                                                {
                                                    // For 50 or more per packet, low speed starts 18
                                                    // short of the target. With 100 per packet it starts
                                                    // at a count of 83.
                                                    if (itNoperPacket >= 50)
                                                    {
                                                        if (newCount > (itNoperPacket - 18))
                                                        {
                                                            setFeedSpeed(cpData.feedSpeed_l);
                                                            runspd = cpData.feedSpeed_l;
                                                            bcountFlag = true;
                                                        }
                                                    }
                                                    else if (itNoperPacket < 50 && itNoperPacket > 25)
                                                    {
                                                        if (newCount > (itNoperPacket - 12))
                                                        {
                                                            this.setFeedSpeed(cpData.feedSpeed_l);
                                                            runspd = cpData.feedSpeed_l;
                                                            bcountFlag = true;
                                                        }
                                                    }
                                                    else if (itNoperPacket <= 25)
                                                    {
                                                        if (newCount > (itNoperPacket - 8))
                                                        {
                                                            setFeedSpeed(cpData.feedSpeed_l);
                                                            runspd = cpData.feedSpeed_l;
                                                            bcountFlag = true;
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }

                                    // The envelope sensor reading 1 starts the hand-over to a new
                                    // envelope. This is checked on every valid reading, whether or
                                    // not the count changed.
                                    if (mySerialCom.GetEnvelopeSensorState() == 1)
                                    {
                                        // bcountFlag is cleared so the next packet starts with its
                                        // speed thresholds armed again.
                                        bcountFlag = false;
                                        // With b_substituteFlag set, the speed restore, the
                                        // chamber reset and the closing of the sample window are
                                        // all skipped. The warning-frame handling below still
                                        // runs.
                                        if (!b_substituteFlag)
                                        {
                                            // Only a paused feed with the valve open and more
                                            // packets to come is restarted. In this mode the saved
                                            // runspd goes straight to the device through SetSpeed
                                            // instead of through setFeedSpeed.
                                            if (tbFeedSpeed.Text == "0" && !lastPkg && mySerialCom.ValveState == EvlopeValve.OPENED)
                                            {
                                                mySerialCom.SetSpeed( runspd);
                                            }
                                            mySerialCom.Chamber = (int)ChamberState.Empty;
                                            // The field is copied into a local so that the null
                                            // test and the Invoke use the same reference, even if
                                            // another thread changes sprd in between.
                                            sampleready srp = sprd;
                                            if (srp != null)
                                            {
                                                srp.Invoke(srp.Fclose);
                                                // Waits for the samready thread to end after its
                                                // window has been told to close, so a new
                                                // warningThread is not started while the old one is
                                                // still running.
                                                warningThread.Join();
                                            }
                                            // bEnvelopFlag records that an envelope was taken
                                            // after at least one item had been counted. The
                                            // opened-valve branches later use it to reset the ID
                                            // state.
                                            if (newCount > 0)
                                            {
                                                bEnvelopFlag = true;
                                            }
                                        }
                                        // A non-null messFrame means the overcount warning is
                                        // open. Its presence turns this sensor event into an
                                        // aborted packet followed by new parameters from the
                                        // operator.
                                        Messageframe mfe = messFrame;
                                        if (mfe != null)
                                        {
                                            mfe.Invoke(mfe.Fclose);
                                            warningThread.Join();
                                            // The device count is zeroed and the row is marked
                                            // "inComplete" with the remainder "Empty", because the
                                            // packet did not reach its target.
                                            mySerialCom.SetCount(0);
                                            System.Threading.Thread.Sleep(50);
                                            setlstvPackNo(cpData.PacketNo + "| " + iPacket.ToString());
                                            setRemark("inComplete"); setRemainder("Empty");
                                            cpData.Inventory = "Empty";
                                            // The valve is opened and the row is closed off, in
                                            // green if an ID had been scanned, before the operator
                                            // is asked for new settings.
                                            mySerialCom.OpenValve();
                                            setlstvState(true);
                                            if (bIDFlag)
                                            {
                                                this.setlstvColor(System.Drawing.Color.Green);
                                            }
                                            bIDFlag = false;
                                            bcountFlag = false;
                                            // The dialog comes pre-filled with the current high
                                            // speed and count per packet. Its result is read from
                                            // DialogResult after showForNumbers returns.
                                            InputForm input = new InputForm("Adjust parameters");
                                            input.setInput("Feeding Speed", "No per Paqcket");
                                            input.txtInput1 = cpData.feedSpeed_h;
                                            input.txtInput2 = itNoperPacket.ToString();
                                            input.setSize();
                                            input.showForNumbers();
                                            if (input.DialogResult == System.Windows.Forms.DialogResult.OK)
                                            {
                                                // On OK a new list row is started, iTotal goes up,
                                                // the packet and batch labels go back to 1 and both
                                                // counts are zeroed, so the next drop or rise is
                                                // measured from zero.
                                                setlstvNewrow("0");
                                                iTotal++;
                                                setPacketNo("1");
                                                setBatchNo("1");
                                                setCounter("0"); newCount = 0; oldCount = 0;
                                                mySerialCom.Chamber = (int)ChamberState.Empty;

                                                cpData.feedSpeed_h = input.txtInput1;
                                                // The low speed is derived from the high speed
                                                // entered. At 20 or below it is fixed at "8"; above
                                                // 20 it is a third, rounded down, so 30 gives "10"
                                                // and 47 gives "15". Both inputs must parse as
                                                // integers.
                                                int highSpeed = int.Parse(cpData.feedSpeed_h);
                                                if (highSpeed <= 20)
                                                    cpData.feedSpeed_l = "8";
                                                else
                                                    cpData.feedSpeed_l = (highSpeed / 3).ToString();

                                                itNoperPacket = int.Parse(input.txtInput2);
                                                runspd = cpData.feedSpeed_h;
                                                // iPacket is set to 0, the device is armed for the
                                                // new per-packet count and the feed restarts at the
                                                // new high speed.
                                                iPacket = 0;
                                                mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
                                                setFeedSpeed(runspd);
                                            }
                                            else
                                            {
                                                // On cancel, iDone ends the inner loop at its bottom
                                                // check, and the shared end-of-run steps after the
                                                // loop then run.
                                                setMore(true);
                                                iDone = true;
                                            }
                                            // The dialog is disposed in both the OK and the cancel
                                            // case.
                                            input.Dispose();
                                        }
                                    }
                                    else if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED && !lastPkg)
                                    {
                                        // While a warning frame is referenced, nothing is started
                                        // here, so the warning stays up until the envelope handler
                                        // closes it.
                                        if ( messFrame == null)
                                        {
                                            // More than 5 over the target counts as an overcount;
                                            // with 100 per packet that means 106 or more. The
                                            // array carries the title and two lines of text to
                                            // messgF on its own thread.
                                            if (newCount > (itNoperPacket + 5))
                                            {
                                                string[] msg = new string[3];
                                                msg[0] = "Warning";
                                                msg[1] = "Speed or feeding size of gates need for adjusting";
                                                msg[2] = "Empty seed in bottom chamber";
                                                Thread thrMesg = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(messgF));
                                                // warningThread is assigned before Start so that the
                                                // Join in the envelope handler waits on this
                                                // warning's thread.
                                                warningThread = thrMesg;
                                                thrMesg.Start(msg);
                                            }
                                            else
                                            {
                                                // The waits around OpenValve space the valve
                                                // commands before the device is armed to close at
                                                // itNoperPacket.
                                                System.Threading.Thread.Sleep(120);

                                                setSampleState("Counting...", System.Drawing.Color.Green);
                                                mySerialCom.OpenValve();
                                                System.Threading.Thread.Sleep(20);
                                                // If arming fails, a modal Messageframe is shown
                                                // from this thread. ShowDialog blocks the polling
                                                // loop until it is closed.
                                                if (!mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket))
                                                {
                                                    new Messageframe("Send Close valve at Zero failed").ShowDialog();
                                                }
                                                // Restarts the device with the saved speed only when
                                                // it reports a speed of 0.
                                                if (mySerialCom.GetSpeed() == 0)
                                                    mySerialCom.SetSpeed(runspd);
                                            }
                                        }
                                    }
                                    else if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.OPENED && !lastPkg)
                                    {
                                        if (tbFeedSpeed.Text == "0")
                                            setFeedSpeed(runspd);
                                    }
                                    
                                    // After the last packet, a closed valve is opened. The next
                                    // passes can then meet the exit test at the top of the loop.
                                    if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED && lastPkg)
                                    {
                                        mySerialCom.OpenValve();
                                        System.Threading.Thread.Sleep(50);
                                    }
                                    // Poll interval for the inner loop.
                                    System.Threading.Thread.Sleep(50);
                                    if (iDone)
                                        break;                                  
                                }
                                // End of run: the valve is opened, the list row is closed off
                                // (green when an ID was scanned), the ID flag is cleared, iDone is
                                // set, and only then is Dump called.
                                System.Threading.Thread.Sleep(150);
                                mySerialCom.OpenValve();
                                setlstvState(true);
                                if (bIDFlag)
                                {
                                    this.setlstvColor(Color.Green);
                                }
                                bIDFlag = false;
                                setMore(false);
                                iDone = true;
                                Dump("Dumping...");
                            }
                            break;
                        #endregion

                        #region 2 Count then adjust to next packet and continue
                        // Counts several batches in a row. When a batch's packets are done it
                        // moves to the next batch taken from iCurbatch, and in cMode '2' it checks
                        // each packet against a scanned ID.
                        case CountMode.MultiBatchCounting:                             /*for Id scan*/
                            if (!iDone)
                            {
                                while (true)
                                {
                                    // Read about every 50 ms. A -1 reading skips the whole pass
                                    // apart from the sleep.
                                    newCount = newCount = mySerialCom.GetCount();
                                    if (newCount != -1)
                                    {
                                        // Same exit test as in SingleBatchCounting: last packet
                                        // flagged, chamber Empty, valve OPENED.
                                        if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.OPENED && lastPkg)
                                        {
                                            break;
                                        }
                                        if (newCount != oldCount)
                                        {
                                            String aString = newCount.ToString();
                                            setCounter(aString);
                                            // A lower count ends the packet, as in
                                            // SingleBatchCounting, but here the packet number is
                                            // raised at once while it is parsed.
                                            if (newCount < oldCount)
                                            {
                                                oldCount = newCount;
                                                bcountFlag = false;
                                                mySerialCom.Chamber = (int)ChamberState.Full;
                                                aString = lblPacketNo.Text;
                                                mySerialCom.ValveState = EvlopeValve.CLOSED;
                                                // Example: label "4" gives iPacket 5 straight away;
                                                // SingleBatchCounting raises it only after the
                                                // messages.
                                                iPacket = int.Parse(aString) + 1;
                                                setDone(false);
                                                // cMode '0' always shows "Discharge Sample !". Other
                                                // cModes show "ID Ok,Discharge Sample !" when an ID
                                                // was scanned; otherwise they clear PacketID and ask
                                                // for the code to be checked.
                                                if (cpData.cMode == '0')
                                                {
                                                    setSampleState("", System.Drawing.Color.Green);
                                                    warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                    warningThread.Start("Discharge Sample !");
                                                }
                                                else 
                                                {
                                                    if ( bIDFlag )
                                                    {
                                                        setSampleState("", System.Drawing.Color.Green);
                                                        warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                        warningThread.Start("ID Ok,Discharge Sample !");
                                                        System.Threading.Thread.Sleep(50);
                                                    }else
                                                    {
                                                        setSampleState("", System.Drawing.Color.Green);
                                                        cpData.PacketID = "";
                                                        warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                        warningThread.Start("Verify Packet Code !");
                                                        System.Threading.Thread.Sleep(50);
                                                    }
                                                    }

                                                // The back colour then turns red, set through the
                                                // setter on the form's thread.
                                                setSampleState("", System.Drawing.Color.Red);
                                                // While packets remain in the batch, the packet
                                                // label moves on and the feed goes back to high
                                                // speed. The list entry is written only in cMode
                                                // '0'.
                                                if (iPacket <= itPacketNo)
                                                {
                                                    setPacketNo(iPacket.ToString());
                                                    if (cpData.cMode == '0')
                                                        setlstvPackNo(cpData.PacketNo + "| " + iPacket.ToString());
                                                    setFeedSpeed(cpData.feedSpeed_h);

                                                }
                                                else
                                                {
                                                    // The batch is finished, and iPacket is briefly used
                                                    // as the next batch position. With iCurrentNo 0 and
                                                    // iBatchNo 3 it becomes 1, and 1 < 3 moves on to
                                                    // batch 2. With iCurrentNo 1 it becomes 2, moving on
                                                    // to batch 3. With iCurrentNo 2 it becomes 3, which
                                                    // is not below 3, so that is the last batch.
                                                    iPacket = iCurrentNo + 1;
                                                    iCurrentNo = iPacket;

                                                    if (iPacket < iBatchNo)   //move to next batch
                                                    {
                                                        // The batch label shows the position plus one, and
                                                        // then the packet label is reset to 1.
                                                        iPacket = iPacket + 1;
                                                        setBatchNo(iPacket.ToString());
                                                        iPacket = 1;
                                                        iPacket = 1;
                                                        setPacketNo(iPacket.ToString());
                                                        setlstvColor(System.Drawing.Color.Green);
                                                        setlstvState(true);
                                                        // The next list item is looked up through iCurbatch
                                                        // at the new iCurrentNo. cMode's packet code is then
                                                        // taken from the fourth sub-item of subItemFirst,
                                                        // read right after getNextItem.
                                                        getNextItem(iCurbatch[iCurrentNo]);
                                                        cpData.PacketNo = this.subItemFirst.SubItems[3].Text;
                                                        // The previous row was marked green and done before
                                                        // the lookup; the row now being counted is marked
                                                        // red.
                                                        setlstvColor(Color.Red);
                                                        if (cpData.cMode == '0')
                                                            setlstvPackNo(cpData.PacketNo + "| " + "1");
                                                        setFeedSpeed(cpData.feedSpeed_h);
                                                    }
                                                    else      //the last packet
                                                    {

                                                        // No batch is left, so the feed stops, the row is
                                                        // closed off in green and lastPkg lets the loop
                                                        // finish.
                                                        setFeedSpeed("0");
                                                        setlstvColor(Color.Green);
                                                        setlstvState(true);
                                                        lastPkg = true;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                oldCount = newCount;
                                                // The same pause rule as in SingleBatchCounting:
                                                // feed running, chamber Full, valve closed and more
                                                // than a third counted.
                                                if ((tbFeedSpeed.Text != "0") && (mySerialCom.Chamber == (int)ChamberState.Full) && (newCount > (itNoperPacket / 3)) && (mySerialCom.ValveState == EvlopeValve.CLOSED))
                                                {

                                                    runspd = tbFeedSpeed.Text;
                                                    setFeedSpeed("0");
                                                    bcountFlag = true;
                                                }

                                                // With the sensor at 1, the feed is paused from half
                                                // the target while the chamber is Empty and the
                                                // valve closed.
                                                if (mySerialCom.GetEnvelopeSensorState() == 1)
                                                {
                                                    if ((newCount >= (itNoperPacket / 2)) && (mySerialCom.Chamber == (int)ChamberState.Empty) && (mySerialCom.ValveState == EvlopeValve.CLOSED) && (tbFeedSpeed.Text != "0"))
                                                    {

                                                        runspd = tbFeedSpeed.Text;
                                                        setFeedSpeed("0");
                                                        bcountFlag = true; ;
                                                    }

                                                }else
                                                    if (!bcountFlag)
                                                    {
                                                        int packetno = itNoperPacket;
                                                        if (packetno >= 50)
                                                        {
                                                            if ((newCount) > ((packetno) - 18))    // set the second spd
                                                            {
                                                                this.setFeedSpeed(cpData.feedSpeed_l);
                                                                runspd = cpData.feedSpeed_l;
                                                                bcountFlag = true;
                                                            }
                                                        }
                                                        else if (packetno < 50 && packetno > 20)
                                                        {
                                                            if ((newCount) > ((packetno) - 12))    // set the second spd
                                                            {
                                                                this.setFeedSpeed(cpData.feedSpeed_l);
                                                                runspd = cpData.feedSpeed_l;
                                                                bcountFlag = true;
                                                            }
                                                        }
                                                        else if (packetno <= 20)
                                                        {
                                                            if ((newCount) > (packetno - 8))    // set the second spd
                                                            {
                                                                this.setFeedSpeed(cpData.feedSpeed_l);
                                                                runspd = cpData.feedSpeed_l;
                                                                bcountFlag = true;
                                                            }
                                                        }
                                                    }

                                                // During the last packet the feed is stopped again
                                                // once more than a third is counted in a Full
                                                // chamber behind a closed valve, so the final packet
                                                // is not fed further.
                                                if (!iDone && lastPkg)
                                                {
                                                    if ((newCount > (itNoperPacket / 3)) && (mySerialCom.ValveState == EvlopeValve.CLOSED) && (mySerialCom.Chamber == (int)ChamberState.Full))
                                                    {
                                                        setFeedSpeed("0");
                                                    }
                                                }
                                            }
                                        }

                                        // Envelope hand-over, as in SingleBatchCounting, with an
                                        // added ID check for cMode '2'. Unlike that mode, a paused
                                        // feed is restarted through setFeedSpeed.
                                        if (mySerialCom.GetEnvelopeSensorState() == 1)
                                        {
                                            bcountFlag = false;
                                            if (!b_substituteFlag)
                                            {
                                                if (tbFeedSpeed.Text == "0" && !lastPkg && mySerialCom.ValveState == EvlopeValve.OPENED)
                                                {
                                                    this.setFeedSpeed(runspd);
                                                }
                                                mySerialCom.Chamber = (int)ChamberState.Empty;
                                                sampleready srp = sprd;
                                                if (srp != null)
                                                {
                                                    srp.Invoke(srp.Fclose);
                                                    warningThread.Join();
                                                }
                                                // In cMode '2' every envelope that held items is
                                                // checked for a scanned ID, and failures are written
                                                // to the list.
                                                if (cpData.cMode == '2')
                                                {
                                                    if ((bIDFlag == false) && (newCount > 0))
                                                    {
                                                        // With the valve closed, the check is made on the
                                                        // previous list item. subItemFirst is saved in
                                                        // subItem first and put back afterwards, so later
                                                        // code still points at the current row.
                                                        if (mySerialCom.ValveState == EvlopeValve.CLOSED)
                                                        {
                                                            subItem = subItemFirst;
                                                            // Math.Max keeps the index at 0 or above: with
                                                            // iCurrentNo 0 it looks up iCurbatch[0] instead of a
                                                            // negative index.
                                                            getPreviousItem(iCurbatch[Math.Max(iCurrentNo - 1, 0)]);
                                                            // An empty third sub-item counts as no match. The
                                                            // row gets "not match", the PacketID column shows "!
                                                            // Not Scanned" or "! " followed by the code that was
                                                            // read, and the row turns light pink.
                                                            if (subItemFirst.SubItems[2].Text.Length == 0)
                                                            {
                                                                this.setRemark("not match");
                                                                if (cpData.PacketID == "")
                                                                    setPacketID("! Not Scanned");
                                                                else
                                                                    setPacketID("! " + cpData.PacketID);
                                                                this.setlstvColor(System.Drawing.Color.LightPink);
                                                            }
                                                            subItemFirst = subItem;
                                                        }
                                                        else
                                                            if (subItemFirst.SubItems[2].Text.Length == 0)
                                                            {
                                                                this.setRemark("not match");
                                                                if (cpData.PacketID == "")
                                                                    setPacketID("! Not Scanned");
                                                                else
                                                                    setPacketID("! " + cpData.PacketID);
                                                                this.setlstvColor(System.Drawing.Color.LightPink);
                                                            }
                                                    }
                                                    // When an ID was scanned, it is written to the
                                                    // previous item, and subItemFirst is again restored
                                                    // afterwards.
                                                    if ((bIDFlag == true) && (newCount > 0))
                                                    {
                                                        subItem = subItemFirst;
                                                        getPreviousItem(iCurbatch[Math.Max(iCurrentNo - 1, 0)]);
                                                        setPacketID(cpData.PacketID);
                                                        subItemFirst = subItem;
                                                    }
                                                }
                                                if (newCount > 0)
                                                {
                                                    bEnvelopFlag = true;
                                                }
                                            }

                                            // The overcount warning path is the same as in
                                            // SingleBatchCounting: close the warning, mark the row
                                            // incomplete, then ask for new speed and count.
                                            Messageframe mfe = messFrame;
                                            if (mfe != null)
                                            {
                                                mfe.Invoke(mfe.Fclose);
                                                warningThread.Join();
                                                mySerialCom.SetCount(0);
                                                System.Threading.Thread.Sleep(50);
                                                setlstvPackNo(cpData.PacketNo + "| " + iPacket.ToString());
                                                setRemark("inComplete"); setRemainder("Empty");
                                                cpData.Inventory = "Empty";
                                                mySerialCom.OpenValve();
                                                setlstvState(true);
                                                if (bIDFlag)
                                                {
                                                    this.setlstvColor(System.Drawing.Color.Green);
                                                }
                                                bIDFlag = false;
                                                bcountFlag = false;
                                                InputForm input = new InputForm("Adjust parameters");
                                                input.setInput("Feeding Speed", "No per Paqcket");
                                                input.txtInput1 = cpData.feedSpeed_h;
                                                input.txtInput2 = itNoperPacket.ToString();
                                                input.setSize();
                                                input.showForNumbers();
                                                if (input.DialogResult == System.Windows.Forms.DialogResult.OK)
                                                {
                                                    setlstvNewrow("0");
                                                    iTotal++;
                                                    setPacketNo("1");
                                                    setBatchNo("1");
                                                    setCounter("0"); newCount = 0; oldCount = 0;
                                                    mySerialCom.Chamber = (int)ChamberState.Empty;

                                                    cpData.feedSpeed_h = input.txtInput1;
                                                    int highSpeed = int.Parse(cpData.feedSpeed_h);
                                                    if (highSpeed <= 20)
                                                        cpData.feedSpeed_l = "8";
                                                    else
                                                        cpData.feedSpeed_l = (highSpeed / 3).ToString();

                                                    itNoperPacket = int.Parse(input.txtInput2);
                                                    runspd = cpData.feedSpeed_h;
                                                    iPacket = 0;
                                                    mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
                                                    setFeedSpeed(runspd);
                                                }
                                                else
                                                {
                                                    setMore(true);
                                                    iDone = true;

                                                }
                                                input.Dispose();
                                            }
                                        }
                                        else if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED && !lastPkg)
                                        {
                                            if ( messFrame == null)
                                            {
                                                if (newCount > (itNoperPacket + 5))
                                                {
                                                    string[] msg = new string[3];
                                                    msg[0] = "Warning";
                                                    msg[1] = "Speed or feeding size of gates need for adjusting";
                                                    msg[2] = "Empty seed in bottom chamber";
                                                    Thread thrMesg = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(messgF));
                                                    warningThread = thrMesg;
                                                    thrMesg.Start(msg);

                                                }
                                                else
                                                {
                                                    setSampleState("Counting...", System.Drawing.Color.Green);
                                                    setDone(true);
                                                    mySerialCom.OpenValve();
                                                    mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
                                                    if (tbFeedSpeed.Text == "0")
                                                    {
                                                        this.setFeedSpeed(runspd);
                                                        bcountFlag = false;
                                                    }

                                                    // In cMode '2' the focus goes to the ID input so the
                                                    // operator can scan the code of the packet being
                                                    // filled.
                                                    if (cpData.cMode == '2')
                                                        this.FocusID();

                                                }
                                            }
                                        }
                                        else if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.OPENED && !lastPkg)
                                        {
                                            if (tbFeedSpeed.Text == "0")
                                            {
                                                this.setFeedSpeed(runspd);
                                                bcountFlag = false;
                                            }
                                            if (cpData.cMode == '2')
                                            {
                                                if (this.bEnvelopFlag)
                                                {
                                                    this.bIDFlag = false;
                                                    this.bEnvelopFlag = false;
                                                    this.FocusID();
                                                }
                                            }
                                            else if (this.iCurrentNo >= 1)
                                            {
                                                if (this.bEnvelopFlag)
                                                {
                                                    this.bIDFlag = false;
                                                    this.bEnvelopFlag = false;
                                                }
                                            }

                                        }
                                        
                                        // Unlike mode 1, the end-of-run sequence runs inside the
                                        // loop here and then breaks. The shared sequence after the
                                        // loop therefore runs a second time: the valve is opened
                                        // again.
                                        if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED && lastPkg)
                                        {
                                            System.Threading.Thread.Sleep(150);
                                            mySerialCom.OpenValve();
                                            if (bIDFlag)
                                            {
                                                this.setlstvColor(Color.Green);
                                            }
                                            setlstvState(true);
                                            bIDFlag = false;
                                            setMore(false);
                                            iDone = true;
                                            break;
                                        }
                                    }
                                    // Poll interval for the inner loop.
                                    System.Threading.Thread.Sleep(50);
                                    if (iDone)
                                        break;                                  
                                }
                                // Shared end-of-run steps, also reached after the break above,
                                // followed by Dump.
                                System.Threading.Thread.Sleep(150);
                                mySerialCom.OpenValve();
                                setlstvState(true);
                                if (bIDFlag)
                                {
                                    this.setlstvColor(Color.Green);
                                }
                                bIDFlag = false;
                                setMore(false);
                                iDone = true;
                                Dump("Dumping...");
                            }
                            break;
                        #endregion

                        #region 3 continue successful single batch && new packet
                        // Counts batches whose packet items come from a list arranged beforehand.
                        // Unlike the other batch modes, the envelope sensor is handled before any
                        // count change on each pass.
                        case CountMode.PreArranged:        /* continue successful single batch && new packet  sucessful or unsucessful*/
                            if (!iDone)
                            {
                                while (true)
                                {
                                    // A -1 reading skips both the sensor handling and the count
                                    // handling for the pass.
                                    newCount = mySerialCom.GetCount();
                                    if (newCount != -1)
                                    {
                                        // The sensor is checked first, so an envelope change is
                                        // handled before a count drop in the same reading.
                                        if (mySerialCom.GetEnvelopeSensorState() == 1)
                                        {
                                            bcountFlag = false;
                                            // With a warning frame open, the packet is aborted and
                                            // new parameters are asked for. A cancel breaks out of
                                            // the loop directly, and the steps after the loop set
                                            // iDone and call Dump.
                                            if (messFrame != null)
                                            {
                                                Messageframe mfe = messFrame;
                                                mfe.Invoke(mfe.Fclose);
                                                warningThread.Join();
                                                mySerialCom.SetCount(0);
                                                System.Threading.Thread.Sleep(50);
                                                setlstvPackNo(cpData.PacketNo + "| " + iPacket.ToString());
                                                setRemark("inComplete"); setRemainder("Empty");
                                                cpData.Inventory = "Empty";
                                                mySerialCom.OpenValve();
                                                setlstvState(true);
                                                if (bIDFlag)
                                                {
                                                    this.setlstvColor(System.Drawing.Color.Green);
                                                }
                                                bIDFlag = false;
                                                bcountFlag = false;
                                                InputForm input = new InputForm("Adjust parameters");
                                                input.setInput("Feeding Speed", "No per Paqcket");
                                                input.txtInput1 = cpData.feedSpeed_h;
                                                input.txtInput2 = itNoperPacket.ToString();
                                                input.setSize();
                                                input.showForNumbers();
                                                if (input.DialogResult == System.Windows.Forms.DialogResult.OK)
                                                {
                                                    setlstvNewrow("0");
                                                    iTotal++;
                                                    setPacketNo("1");
                                                    setBatchNo("1");
                                                    setCounter("0"); newCount = 0; oldCount = 0;
                                                    mySerialCom.Chamber = (int)ChamberState.Empty;

                                                    cpData.feedSpeed_h = input.txtInput1;
                                                    int highSpeed = int.Parse(cpData.feedSpeed_h);
                                                    if (highSpeed <= 20)
                                                        cpData.feedSpeed_l = "8";
                                                    else
                                                        cpData.feedSpeed_l = (highSpeed / 3).ToString();

                                                    itNoperPacket = int.Parse(input.txtInput2);
                                                    runspd = cpData.feedSpeed_h;
                                                    iPacket = 0;
                                                    mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
                                                    setFeedSpeed(runspd);
                                                    input.Dispose();
                                                }
                                                else
                                                {
                                                    input.Dispose();
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                // Without the warning, a paused feed is restarted at
                                                // feedSpeed_h rather than the saved runspd, and
                                                // runspd is updated to match.
                                                if (!b_substituteFlag)
                                                {
                                                    if (tbFeedSpeed.Text == "0" && !lastPkg && mySerialCom.ValveState == EvlopeValve.OPENED)
                                                    {
                                                        setFeedSpeed(cpData.feedSpeed_h);
                                                        runspd = cpData.feedSpeed_h;
                                                    }
                                                    mySerialCom.Chamber = (int)ChamberState.Empty;
                                                    sampleready srp = sprd;
                                                    if (srp != null)
                                                    {
                                                        srp.Invoke(srp.Fclose);
                                                        warningThread.Join();
                                                    }
                                                    if (newCount > 0)
                                                    {
                                                        bEnvelopFlag = true;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The sensor is not 1. The next three checks handle
                                            // starting a packet, an opened valve, and the end of
                                            // the run.
                                            if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED && !lastPkg)
                                            {
                                                if (messFrame == null)
                                                {
                                                    // Same overcount limit as the other modes: more than
                                                    // 5 over the target starts the warning thread.
                                                    if (newCount > (itNoperPacket + 5))
                                                    {
                                                        string[] msg = new string[3];
                                                        msg[0] = "Warning";
                                                        msg[1] = "Speed or feeding size of gates need for adjusting";
                                                        msg[2] = "Empty seed in bottom chamber";
                                                        Thread thrMesg = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(messgF));
                                                        warningThread = thrMesg;
                                                        thrMesg.Start(msg);
                                                    }
                                                    else
                                                    {
                                                        // This starts the next packet. If the feed was
                                                        // paused it restarts at high speed; if not, and an
                                                        // envelope was taken after the batch's last packet
                                                        // (iPacket above itPacketNo), the form shows
                                                        // "Waiting..." and focuses the ID input for the next
                                                        // code.
                                                        setSampleState("Counting...", System.Drawing.Color.Green);
                                                        setDone(true);
                                                        mySerialCom.OpenValve();
                                                        mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
                                                        if (tbFeedSpeed.Text == "0")
                                                        {
                                                            setFeedSpeed(cpData.feedSpeed_h);
                                                        }
                                                        else
                                                            if (bEnvelopFlag)
                                                            {
                                                                if (iPacket > itPacketNo)
                                                                {
                                                                    this.bEnvelopFlag = false;
                                                                    this.setSampleState("Waiting...", this.origColor);
                                                                    this.FocusID();
                                                                    System.Threading.Thread.Sleep(20);
                                                                }

                                                            }
                                                    }
                                                }
                                            }
                                            else if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.OPENED && !lastPkg)
                                            {
                                                // With the valve open, a paused feed is restarted at
                                                // high speed, and the ID flags are cleared after an
                                                // envelope by the same rules as MultiBatchCounting.
                                                if (tbFeedSpeed.Text == "0")
                                                    setFeedSpeed(cpData.feedSpeed_h);
                                                if (cpData.cMode == '2')
                                                {
                                                    if (this.bEnvelopFlag)
                                                    {
                                                        this.bIDFlag = false;
                                                        this.bEnvelopFlag = false;
                                                        this.FocusID();
                                                    }
                                                }
                                                else if (this.iCurrentNo >= 1)
                                                {
                                                    if (this.bEnvelopFlag)
                                                    {
                                                        this.bIDFlag = false;
                                                        this.bEnvelopFlag = false;
                                                    }
                                                }
                                            }
                                            // End test for this mode: last packet with the chamber
                                            // Empty, whatever the valve state. The valve is
                                            // opened, and lastPkg, bEnvelopFlag and
                                            // iCodeinput_Flag are reset for the next run before
                                            // the break.
                                            if (mySerialCom.Chamber == (int)ChamberState.Empty && lastPkg)
                                            {
                                                System.Threading.Thread.Sleep(50);
                                                mySerialCom.OpenValve();
                                                this.setlstvColor(System.Drawing.Color.Green);
                                                setlstvState(true);
                                                iDone = true;
                                                lastPkg = false;
                                                this.bEnvelopFlag = false;
                                                this.iCodeinput_Flag = 0;
                                                break;
                                            }
                                        }
                                        // Count handling runs after the sensor handling, on the
                                        // same reading.
                                        if (newCount != oldCount)
                                        {
                                            String aString = newCount.ToString();
                                            setCounter(aString);
                                            if (newCount < oldCount)
                                            {
                                                oldCount = newCount;
                                                bcountFlag = false;
                                                mySerialCom.Chamber = (int)ChamberState.Full;
                                                aString = lblPacketNo.Text;        // Separate Packet
                                                mySerialCom.ValveState = EvlopeValve.CLOSED;
                                                // The packet number is the label value plus one; the
                                                // label must hold an integer.
                                                iPacket = int.Parse(aString) + 1;
                                                setDone(false);
                                                // Packets remain in the batch: a samready window
                                                // with empty text is shown, the packet label moves
                                                // on, the feed goes back to high speed and the
                                                // device is armed again for itNoperPacket.
                                                if (iPacket <= itPacketNo)
                                                {
                                                    setSampleState("", System.Drawing.Color.Green);
                                                    warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                    warningThread.Start("");
                                                    iCount_current = iPacket;
                                                    aString = iCount_current.ToString();
                                                    setPacketNo(aString);
                                                    setFeedSpeed(cpData.feedSpeed_h);
                                                    mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
                                                }
                                                else
                                                {
                                                    // The batch's packets are done, so the row is closed
                                                    // off in green before deciding whether another batch
                                                    // follows.
                                                    setlstvColor(Color.Green);
                                                    setlstvState(true);
                                                    if (cpData.cMode == '0')
                                                    {
                                                        setSampleState("", System.Drawing.Color.Green);
                                                        warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                        warningThread.Start("");
                                                        // The batch number is read back from the label.
                                                        // Reaching subBatchNo means this was the last batch,
                                                        // so the feed stops and lastPkg is set.
                                                        iBatch = int.Parse(lblBatchNo.Text);
                                                        if (iBatch == subBatchNo)
                                                        {
                                                            lastPkg = true;
                                                            setFeedSpeed("0");
                                                        }
                                                        else
                                                        {
                                                            // Moves to the next pre-arranged item. With
                                                            // iCurbatch[0] at 4, iCurrentNo going from 0 to 1
                                                            // looks up item 4, and from 1 to 2 looks up item 5.
                                                            // The batch label goes up by one and the packet
                                                            // label is reset to 1.
                                                            iCount_current = iCurrentNo + 1;
                                                            iCurrentNo = iCount_current;
                                                            getNextItem(iCount_current + iCurbatch[0] - 1);
                                                            iCount_current = iBatch + 1;
                                                            iBatch = iCount_current;
                                                            iPacket = 1;
                                                            iCount_current = iBatch;
                                                            setBatchNo(iCount_current.ToString());
                                                            iCount_current = iPacket;
                                                            setPacketNo(iCount_current.ToString());
                                                            setlstvColor(System.Drawing.Color.Red);
                                                            setFeedSpeed(cpData.feedSpeed_h);
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // Other cModes show a discharge or verify message
                                                        // depending on bIDFlag, then stop the feed until the
                                                        // next code is entered.
                                                        if (bIDFlag)
                                                        {
                                                            setSampleState("", System.Drawing.Color.Green);
                                                            warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                            warningThread.Start("Discharge Sample !");
                                                            System.Threading.Thread.Sleep(50);
                                                        }
                                                        else
                                                        {

                                                            setSampleState("", System.Drawing.Color.Green);
                                                            cpData.PacketID = "";
                                                            warningThread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(samready));
                                                            warningThread.Start("Verify Packet Code !"); 
                                                            System.Threading.Thread.Sleep(50);
                                                        }
                                                            
                                                        setFeedSpeed("0");

                                                        // On the last batch only iCurrentNo and lastPkg
                                                        // change. Otherwise the label is switched to "Packet
                                                        // Code:", iBatch goes up and the focus moves to the
                                                        // ID input; no batch or packet label is set in this
                                                        // branch.
                                                        iBatch = int.Parse(lblBatchNo.Text);
                                                        if (iBatch == subBatchNo)     // last batch
                                                        {
                                                            iCurrentNo = iCurrentNo + 1;
                                                            lastPkg = true;
                                                        }
                                                        else                       // get next batch
                                                        {
                                                            setIDLabel("Packet Code:");
                                                            iBatch = iBatch + 1;
                                                            FocusID();
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // The count is still rising. Every check below is
                                                // skipped once iDone is set.
                                                oldCount = newCount;
                                                if (!iDone)
                                                {
                                                    if (!lastPkg)
                                                    {
                                                        // The pause rule here has no check that the feed is
                                                        // still running: more than a third counted, valve
                                                        // closed and chamber Full.
                                                        if (newCount > (itNoperPacket / 3) && mySerialCom.ValveState == EvlopeValve.CLOSED && mySerialCom.Chamber == (int)ChamberState.Full)
                                                        {
                                                            runspd = tbFeedSpeed.Text;
                                                            setFeedSpeed("0");
                                                            bcountFlag = true;
                                                        }

                                                        if (mySerialCom.GetEnvelopeSensorState() == 1)
                                                        {
                                                            if ((newCount >= (itNoperPacket / 2)) && (mySerialCom.Chamber == (int)ChamberState.Empty) && (mySerialCom.ValveState == EvlopeValve.CLOSED) && (tbFeedSpeed.Text != "0"))
                                                            {
                                                                runspd = tbFeedSpeed.Text;
                                                                setFeedSpeed("0");
                                                                bcountFlag = true;
                                                            }
                                                        }

                                                        else if (!bcountFlag)
                                                        {
                                                            // The three ranges do not overlap, so at most one of
                                                            // them applies even though they are separate if
                                                            // statements. Only the 20-or-less range also updates
                                                            // runspd.
                                                            if (itNoperPacket >= 50)
                                                            {
                                                                if (newCount > (itNoperPacket - 18))    // set the second spd
                                                                {
                                                                    this.setFeedSpeed(cpData.feedSpeed_l);
                                                                    bcountFlag = true;
                                                                }
                                                            }
                                                            if (itNoperPacket < 50 && itNoperPacket > 20)
                                                            {
                                                                if (newCount > (itNoperPacket - 12))    // set the second spd
                                                                {
                                                                    // In the middle range a low speed above 10 is
                                                                    // replaced with "7" before it is applied. Text that
                                                                    // fails to parse gives 0 and is kept as it is; "10"
                                                                    // is kept, "12" becomes "7".
                                                                    Int32.TryParse(cpData.feedSpeed_l, out int lowSpeed);
                                                                    if (lowSpeed > 10) cpData.feedSpeed_l = "7";
                                                                    this.setFeedSpeed(cpData.feedSpeed_l);                                                                  
                                                                    bcountFlag = true;
                                                                }
                                                            }
                                                            if (itNoperPacket <= 20)
                                                            {
                                                                if (newCount > (itNoperPacket - 8))    // set the second spd
                                                                {
                                                                    setFeedSpeed(cpData.feedSpeed_l);
                                                                    runspd = cpData.feedSpeed_l;
                                                                    bcountFlag = true;
                                                                }
                                                            }
                                                        }
                                                    }

                                                    // During the last packet the feed is stopped once
                                                    // more than a third is counted behind a closed valve
                                                    // with the chamber Full.
                                                    if (!iDone)
                                                    {
                                                        if (lastPkg)
                                                        {

                                                            if ((newCount > (itNoperPacket / 3)) && (mySerialCom.ValveState == EvlopeValve.CLOSED) && (mySerialCom.Chamber == (int)ChamberState.Full))
                                                            {

                                                                setFeedSpeed("0");
                                                            }
                                                        }
                                                    }

                                                }

                                            }

                                        }


                                    }

                                    // Poll interval for the inner loop.
                                    System.Threading.Thread.Sleep(50);
                                    if (iDone)
                                        break;
                                }
                                // Unlike the other batch modes, this passes true to setMore after
                                // the loop, then sets iDone and calls Dump.
                                setMore(true);
                                iDone = true;
                                Dump("Dumping...");

                            }
                            break;
                        #endregion

                        #region 4  Count At Dumping
                        // Counts what is left while the machine is emptied. The valve is kept
                        // open, and once the count has not changed for more than three seconds the
                        // run is closed.
                        case CountMode.DumpMode:
                            // Only a valve stored as CLOSED is opened, so the open command is not
                            // sent on every pass.
                            if (mySerialCom.ValveState == EvlopeValve.CLOSED)
                            {
                                mySerialCom.OpenValve();
                            }
                            newCount = newCount = mySerialCom.GetCount();
                            if (newCount != -1)
                            {
                                // now is taken before the comparison so the elapsed-time
                                // calculation uses one consistent time.
                                DateTime now = DateTime.Now;
                                if (newCount != oldCount)
                                {
                                    // Any change in the count clears drop, so the three-second
                                    // timer starts again from the next unchanged reading.
                                    oldCount = newCount;
                                    setCounter(newCount.ToString());
                                    drop = false;
                                }
                                else
                                {
                                    // dumptime is set only on the first unchanged reading, so the
                                    // interval is measured from when the count stopped moving.
                                    if (!drop)
                                        dumptime = DateTime.Now;
                                    drop = true; ;
                                    // newCount is reused to hold the elapsed seconds, built from
                                    // hours, minutes and seconds. For example, from 10:59:58 to
                                    // 11:00:02: first (1 × 60 − 59) = 1, then (0 + 1) × 60 − 58 =
                                    // 2, and adding the second 2 gives 4, which is above 3. The
                                    // days between the dates keep it right across midnight.
                                    newCount = (((now.Date - dumptime.Date).Days * 24 + now.Hour - dumptime.Hour) * 60 - dumptime.Minute);
                                    newCount = ((now.Minute + newCount) * 60 - dumptime.Second);

                                    // More than three seconds without a change ends the dump.
                                    if ((now.Second + (newCount)) > 3)
                                    {
                                        // drop is cleared, and the valve is closed for 500 ms and
                                        // opened again before the feed is stopped.
                                        drop = false;
                                        mySerialCom.CloseValve();
                                        System.Threading.Thread.Sleep(500);
                                        mySerialCom.OpenValve();
                                        setFeedSpeed("0");
                                        // fCountMode goes back to the mode that was running before
                                        // the dump. The switch below reads that restored mode, and
                                        // on the next outer pass its case runs only while iDone is
                                        // false.
                                        fCountMode = oldfCountMode;
                                        // Without idumpFlag, the last count is kept as
                                        // cpData.Inventory, and it is stored with the second
                                        // sub-item of subItemFirst and the current time only when
                                        // iCurrentNo is above 0.
                                        if (idumpFlag == false)
                                        {
                                            cpData.Inventory = oldCount.ToString();
                                            if (iCurrentNo > 0)
                                            {
                                                DateTime date_now = System.DateTime.Now;
                                                cpData.storeRemainder(this.subItemFirst.SubItems[1].Text, date_now);
                                                setRemainder(cpData.Inventory);
                                            }

                                        }
                                        else
                                        {
                                            // With idumpFlag set, iCountBatch is reset to 0; in
                                            // cMode '0' it is then compared with iBatchNo below.
                                            iCountBatch = 0;
                                        }

                                        // The next step depends on cMode and the restored
                                        // fCountMode.
                                        switch (cpData.cMode)
                                        {
                                            case '0':
                                                // In cMode '0', all batches being counted either
                                                // re-enables Start for totalized counting or resets
                                                // the batch counters and enables Next. Otherwise
                                                // only the batch modes enable Next.
                                                if (iCountBatch == iBatchNo)
                                                {
                                                    switch (fCountMode)
                                                    {
                                                        case CountMode.TotalizedCounting:
                                                            setStart(true);
                                                            break;

                                                        case CountMode.SingleBatchCounting:
                                                        case CountMode.MultiBatchCounting:
                                                        case CountMode.PreArranged:
                                                            iBatchNo = 0;
                                                            iCountBatch = 0;
                                                            setNext(true);
                                                            break;
                                                    }
                                                }
                                                else
                                                {
                                                    switch (fCountMode)
                                                    {
                                                        case CountMode.SingleBatchCounting:
                                                        case CountMode.MultiBatchCounting:
                                                        case CountMode.PreArranged:
                                                            setNext(true);
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                }
                                                break;

                                            // In cMode '1', totalized counting just focuses the ID
                                            // input. Single and multi batch reset the batch and
                                            // packet numbers and ask for a source code.
                                            case '1':
                                                switch (fCountMode)
                                                {
                                                    case CountMode.TotalizedCounting:
                                                        FocusID();
                                                        break;
                                                    case CountMode.SingleBatchCounting:
                                                    case CountMode.MultiBatchCounting:
                                                        iBatchNo = 0;
                                                        subBatchNo = 0;
                                                        iPacket = 0;
                                                        setDone(false);
                                                        setIDLabel("Source Code:");
                                                        FocusID();
                                                        break;
                                                    case CountMode.PreArranged:
                                                        // PreArranged: once all batches are done, the ID
                                                        // label and input are hidden and Next is shown;
                                                        // otherwise the packet and position are reset and a
                                                        // new source code is asked for. Either way iBatch
                                                        // returns to 1 and subBatchNo to 0.
                                                        if (iCountBatch == iBatchNo)
                                                        {
                                                            iBatchNo = 0;
                                                            iCountBatch = 0;
                                                            setlblIDVH(false);
                                                            setinputVH(false);
                                                            setNextVH(true);
                                                        }
                                                        else
                                                        {
                                                            iPacket = 0;
                                                            iCurrentNo = 0;
                                                            setIDLabel("Source Code:");
                                                            FocusID();
                                                        }
                                                        iBatch = 1;
                                                        subBatchNo = 0;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                                break;

                                            // cMode '2' follows the same steps as cMode '1' for
                                            // every restored mode.
                                            case '2':
                                                switch (fCountMode)
                                                {
                                                    case CountMode.TotalizedCounting:
                                                        FocusID();
                                                        break;
                                                    case CountMode.SingleBatchCounting:
                                                    case CountMode.MultiBatchCounting:
                                                        iBatchNo = 0;
                                                        subBatchNo = 0;
                                                        iPacket = 0;
                                                        setDone(false);
                                                        setIDLabel("Source Code:");
                                                        FocusID();
                                                        break;
                                                    case CountMode.PreArranged:
                                                        if (iCountBatch == iBatchNo)
                                                        {
                                                            iBatchNo = 0;
                                                            iCountBatch = 0;
                                                            setlblIDVH(false);
                                                            setinputVH(false);
                                                            setNextVH(true);
                                                        }
                                                        else
                                                        {
                                                            iPacket = 0;
                                                            iCurrentNo = 0;
                                                            setIDLabel("Source Code:");
                                                            FocusID();
                                                        }
                                                        iBatch = 1;
                                                        subBatchNo = 0;
                                                        break;
                                                    default:
                                                        break;
                                                }
                                                break;

                                        }

                                        // The device and display counts, oldCount, newCount and
                                        // lastPkg are reset so the next run starts from zero. The
                                        // Save, Dump and More controls and the feed-speed box are
                                        // enabled again.
                                        mySerialCom.SetCount(0);
                                        setCounter("0");
                                        setSaveas(true); 
                                        oldCount = 0; newCount = 0;
                                        lastPkg = false;
                                        setSampleState("Waiting...", origColor);
                                        oldCount = 0;
                                        setDump(true); 
                                        setMore(true); 
                                        // idumpFlag is cleared so the next dump stores its
                                        // inventory unless the flag is set again.
                                        idumpFlag = false; 
                                        setFeedSpeedenable(true);
                                    }
                                }
                            }
                            break;
                            #endregion
                     }
                    // Outer poll interval. This is the only wait between readings in
                    // TotalizedCounting and DumpMode.
                    System.Threading.Thread.Sleep(50);
                }
                while (_sendContinue);
            }

        }


    }
}
