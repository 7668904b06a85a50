/*
 * Drives a counting machine over two serial links and takes its orders from a remote link.
 * mySerialCom, a CounterCard, reads the count and sets feed speed, valve and digital outputs.
 * Serialport_com3, a RemoteStd, supplies eCommand, speed, packet and batch values and receives
 * Data, Full, Empty, BatchF and Dump messages. initial_Counter must run before
 * initial_RemoteCounter, because the second one signals mySerialCom.myResetEvent. remoteRoutine is
 * one long polling loop that shares state with the rest of the form through fields such as iDone,
 * fCountMode, oldfCountMode, oldCount/newCount, connectThread and warningThread. While iDone is
 * true it waits for Start, Dump or Disconnect; otherwise it runs the case for fCountMode (dump,
 * totalize, single batch or multi batch).
 */
using System;
using System.Drawing;
using System.Web;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using System.Drawing.Drawing2D;

namespace ZendaRio
{
	public partial class Form1: System.Windows.Forms.Form
	{
#region initial Serial port
		/// <summary>
		/// initial serial port, received character ,speed, number.
		/// </summary>
		protected bool initial_Counter()
		{
			// Each step throws on failure, so the first failing step skips the rest and the catch
			// below reports that step's message.
			try {

				// A new CounterCard is built on every call and replaces whatever mySerialCom held
				// before.
				mySerialCom = new CounterCard();
				if (!mySerialCom.InitCom())
				{
					throw new Exception("Open serial port failure!");
				}
				
				// A 100 ms pause separates opening the port from the first exchange with the card.
				System.Threading.Thread.Sleep(100);
				if (!mySerialCom.Ping())
				{
					// The port is closed before throwing only when the ping fails. Later failures
					// throw with the port still open.
					mySerialCom.mySerialPort.Close();
					throw new Exception("Ping test failure!");
				}

				mySerialCom.myResetEvent.Set();

				// A return of 0 counts as failure. The argument 250 is passed unchanged as the
				// close delay.
				if (mySerialCom.SetCloseDelay(250) == 0)
				{
					throw new Exception("Intial Value action delay time failed !");
				}

				System.Threading.Thread.Sleep(100);
				// Digital outputs 0 and 1 are both driven to 0, with 100 ms between commands.
				mySerialCom.SetDO(0, 0);
				System.Threading.Thread.Sleep(100);
				mySerialCom.SetDO(1, 0);

				// The valve is cycled: closed, held closed for one second, then reopened, so
				// initialisation leaves it open.
				if (!mySerialCom.CloseValve())
				{
					throw new Exception("Open Valve failed!");
				}
				System.Threading.Thread.Sleep(1000);				
				if (!mySerialCom.OpenValve())
				{
					throw new Exception("Open Valve failed!");
				}
				
				System.Threading.Thread.Sleep(100);

				// The card echoes the speed it applied. Setting 50 must echo a value from 49 to
				// 51, and setting 0 must echo exactly 0, so the turntable is left stopped.
				int echoedSpeed = mySerialCom.SetSpeed("50");

				if ( echoedSpeed < 49 || echoedSpeed > 51)
					throw new Exception("Stepper Motor State Unknow !");

				echoedSpeed = mySerialCom.SetSpeed("0");

				if (echoedSpeed != 0) 
					throw new Exception("Turntable not stop!");	
				// The card counter and both local counters are zeroed together. A read-back of
				// anything but 0, including the -1 returned by a failed read, fails
				// initialisation.
				mySerialCom.SetCount(0);
				newCount = 0;
				oldCount = 0;

				if (mySerialCom.GetCount() != 0)
					throw new Exception("Initial counter number to zero failed!");
			}
			catch(Exception ee)
			{
				// The warning is modal, so this thread blocks until the user closes it. The false
				// return then tells the caller that initialisation failed.
				new Messageframe("Warning !",ee.Message," Please Exit Program !").ShowDialog();	      
				return false;
			}
			
			return true;
			
		}

		
		/// <summary>
		/// Opens the remote serial link and reports success as a bool. Serialport_com3 is created
		/// only when it is null, so a repeated call reuses the existing RemoteStd and only reopens
		/// it. If mySerialCom was never created by initial_Counter, the access to it below throws
		/// and is reported in the same warning dialog.
		/// </summary>
		protected bool initial_RemoteCounter()
		{
			try {
				if (Serialport_com3 == null)
				{
					Serialport_com3 = new RemoteStd();
				}
				if (!Serialport_com3.InitCom())
				{
					throw new Exception("Open serial port failure!");
				}
				System.Threading.Thread.Sleep(100);
				
				mySerialCom.myResetEvent.Set();
			}
			catch (Exception ee)
			{
				new Messageframe("Warning !",ee.Message," Please Exit Program !").ShowDialog();	  
				return false;
			}
			
			
			return true;
		}
#endregion
		
#region Remote Routine
		/// <summary>
		/// The Object parameter gives the method the shape of a ParameterizedThreadStart. The loop
		/// runs until Disconnect is handled. In idle mode that handling breaks out directly; in a
		/// counting mode it clears _sendContinue.
		/// </summary>
		protected void remoteRoutine(Object data)
		{ 

				// tData holds either the command just read from eCommand or the text of a count.
				string tData;
				// b_Amend is set once the last packet has been filled. It switches the chamber
				// checks over to the finishing path that dumps and ends the run.
				bool b_Amend = false;
				// b_Amend50p records that feed for the current packet has already been slowed or
				// stopped, so the slowdown thresholds fire only once per packet.
				bool b_Amend50p = false;
				// AmendMore pins stallStart to the first poll of a stalled count during dumping.
				bool AmendMore = false;
				// tSpeed holds the feed speed to restore after a pause. The value "0" means no run
				// is in progress, and the Start handler uses that to choose a new mode.
				string tSpeed = "0";
				DateTime stallStart = new DateTime();
				
				int ret;

				_sendContinue = true;
				setCounter("0");
							
				// This test is always true here, because _sendContinue was set just above.
				if (_sendContinue)	// read data from serial port and display and save.
				{
					do
					{
						// iDone true means counting is paused. Only this block reads Disconnect,
						// Dump and Start; the counting cases read their own commands from
						// eCommand.
						if (iDone)
						{
							// The waiting form in remote is closed on its own thread through
							// Invoke, then connectThread is joined so waitConnect has ended. The
							// break then leaves the do-while, which ends the routine.
							if (Serialport_com3.eCommand == "Disconnect")
							{
								setFeedSpeed("0");
									
								iDone = true;
						
								if (mySerialCom.ValveState == EvlopeValve.CLOSED)
									mySerialCom.OpenValve();
										

								setCounter("0");
								Serialport_com3.eCommand = "";
								lblCountNo.Text = "0";
								if (remote != null)
								{
									remote.Invoke(remote.Fclose);
									connectThread.Join();
								}
								
								backtoMainform_remote(0);
								lbConnect = true;
								break;
							}
							// fCountMode is set to Idle, which no case in the switch handles.
							// Counting therefore stays inactive while Dump runs.
							if (Serialport_com3.eCommand == "Dump")
							{
								
								if (remote != null)
								{
									remote.Invoke(remote.Fclose);
									connectThread.Join();
									lbConnect = true;
								}
								fCountMode = CountMode.Idle;
								Dump("Dumping...");
							}
							// When tSpeed is "0", this is a fresh start: the mode comes from
							// packetNo[0] and batchNo. Example: packetNo[0]=0 gives totalize,
							// batchNo=1 gives single batch, batchNo=3 gives multi batch. After a
							// Stop, tSpeed holds the saved speed, so the mode is kept and only the
							// feed is resumed.
							if (Serialport_com3.eCommand == "Start")
							{
								if (tSpeed == "0")
								{
									if (Serialport_com3.packetNo[0] == 0)
										fCountMode = CountMode.RemoteTotalize;
									else
									{
										if (Serialport_com3.batchNo == 1)
											fCountMode = CountMode.RemoteSingleBatch;
										else
											fCountMode = CountMode.RemoteMultiBatch;

										cpData.iBacNo = Serialport_com3.batchNo;
									}
									// Both batch modes restart at packet 1 and batch index 0. The
									// high speed comes from the remote, and the low speed is 8
									// below 20, otherwise a third of it. Example: speed 45 gives
									// low speed "15"; speed 12 gives "8".
									if ((fCountMode == CountMode.RemoteSingleBatch )||(fCountMode ==CountMode.RemoteMultiBatch ))
									{
										if (oldfCountMode == CountMode.RemoteTotalize)
											backtoMainform_remote(1);	//reload command to local

										iPacket = 1;
										iCurrentNo = 0;
										cpData.feedSpeed_h = Serialport_com3.speed;
										int iSpeed = int.Parse(cpData.feedSpeed_h);
										if (iSpeed < 20)
											cpData.feedSpeed_l = "8";
										else
										{
											cpData.feedSpeed_l = (iSpeed /3).ToString();
										}
										cpData.Sensi = Serialport_com3.sensitivityStr;
										
									}
									else
										if (oldfCountMode == CountMode.RemoteSingleBatch  || oldfCountMode == CountMode.RemoteMultiBatch)
										backtoMainform_remote(1);	//reload command to local
								
									// A fresh start always opens a new list row and zeroes the
									// card before feeding.
									setlstvNewrow("");		// add a new line at the bottom of data lstv
									mySerialCom.SetCount(0);
									tSpeed = cpData.feedSpeed_h;
								}
								// Feed starts at tSpeed: the new high speed for a fresh start, or
								// the speed saved by Stop for a resume.
								setFeedSpeed(tSpeed);
								// The waiting form is closed and its thread joined before counting
								// begins. remote is used here without the null check made in the
								// other branches.
								remote.Invoke(remote.Fclose);
								connectThread.Join();


								lbConnect = true;
								Serialport_com3.eCommand = "";
								// Clearing iDone passes control to the switch case for fCountMode
								// on this same pass.
								setExit(true);
								
								iDone = false;
							}
							// When lbConnect is false in idle mode, the valve is reopened, the
							// count cleared, Disconnect sent and the main form restored. iDone is
							// cleared, so the switch still runs for the current mode.
							if (!lbConnect)
							{
								iDone = false;
								if (mySerialCom.ValveState == EvlopeValve.CLOSED)
									mySerialCom.OpenValve();
									
								setCounter("0");
								lblCountNo.Text = "0";
								sendMessage("Disconnect","",1);
								backtoMainform_remote(0);
							}
							Thread.Sleep(1);
						}
	#region Dump Mode
						// DumpMode and RemoteTotalize do one poll per outer pass. The two batch
						// cases loop internally until iDone becomes true.
						switch (fCountMode)
						{

							case CountMode.DumpMode:					//Dump Mode
								// During a dump the valve is held open, and each change in count
								// is sent to the remote as Data.
								if (mySerialCom.ValveState == EvlopeValve.CLOSED)
									mySerialCom.OpenValve();

								
								ret = mySerialCom.GetCount();
								
								newCount = ret;
								// GetCount returns -1 for a failed read. That poll is skipped, and
								// the stall timer is left untouched.
								if (ret == -1 )
									break;
								else
								{
									DateTime now = System.DateTime.Now;
							  	if (ret != oldCount)
									{
										oldCount = ret;

										tData = ret.ToString();
										setCounter(tData);
										Serialport_com3.sendData("Data",tData,1);
										AmendMore = false;
									}
									else
									{
										// stallStart marks the first poll on which the count stopped
										// changing; AmendMore keeps it fixed until the count moves
										// again or the dump finishes.
										if (!AmendMore)
											stallStart = System.DateTime.Now;
											
										//compare time
										AmendMore = true;
										
										// Elapsed seconds since the count last changed, built from
										// hour, minute and second fields; a stall longer than 3
										// seconds ends the dump. Example: stallStart 10:15:58, now
										// 10:16:02 gives (0*60-15)=-15, then (16-15)*60-58=2, then
										// 2+2=4, which is over 3. The days between the dates keep
										// it right across midnight.
										ret = ((now.Date - stallStart.Date).Days*24 + now.Hour - stallStart.Hour)*60 - stallStart.Minute;
										ret = (now.Minute + ret)*60 - stallStart.Second;

										if (now.Second + ret > 3)
										{
											// After a stall of more than 3 seconds, the chute
											// valve is pulsed closed for 350 ms and then reopened,
											// and feed is stopped.
											AmendMore = false;
											mySerialCom.CloseValve();						//close chute
											
											System.Threading.Thread.Sleep(350);
											
											mySerialCom.OpenValve();
											
											setFeedSpeed("0");

											
											// The remainder is recorded only when the mode before
											// the dump was not Idle.
											if (oldfCountMode !=  CountMode.Idle)
         										setRemainder(lblCountNo.Text);
         										
         									setlstvState(true);

											setlstvColor(Color.Green);



											// All counts, the batch counters and b_Amend are
											// cleared, and tSpeed is reset to "0", so the next
											// Start chooses a new mode.
											mySerialCom.SetCount(0);
											setCounter("0");
											setSampleState("Waiting for data..",origColor);
											oldCount = 0;
											iBatchNo = 0;
											iCountBatch = 0;
											setCounter("0");

											oldCount = 0;
											newCount = 0;
											b_Amend = false;
											setExit(false);
											tSpeed = "0";
											// Returning to oldfCountMode restores the mode that
											// was running before the dump. iDone stays true, so
											// nothing is counted until the next Start.
											fCountMode = oldfCountMode;
											Serialport_com3.sendData("Dump","0",1);
											// The new waitConnect thread supplies the waiting form
											// that the Start, Dump and Disconnect handlers later
											// close through remote.
											connectThread = new System.Threading.Thread(new ParameterizedThreadStart(waitConnect));
											connectThread.Start("Waiting for Data...");
											
											iDone = true;
										}
									}
								}
								break;

	#endregion			//close Dump Mode
	
	#region Bulk Mode
							//  bulk mode
							case CountMode.RemoteTotalize:
							
								// Totalize counts without packets. Each pass polls once, reports
								// changes and handles one command.
								if (!iDone)
								{
										ret = mySerialCom.GetCount();
										newCount = ret;
										if (ret == -1 )
											break;
										else
										{
											// While the envelope sensor reads 1 and more than one
											// item has been counted, Reset is sent to the remote
											// on every pass.
											if (mySerialCom.GetEnvelopeSensorState() == 1 )
											{	
												if (newCount > 1)
													sendMessage("Reset","0",1);
													
											}

											if (ret != oldCount)
											{
												oldCount = ret;			// update count record
												tData = ret.ToString();
												
												setCounter(tData);
												sendMessage ("Data",tData,1);

											}
											
											// eCommand is read once per pass. Handled commands
											// clear it, except Dump and Disconnect, which leave it
											// set.
											tData = Serialport_com3.eCommand;
											// "M" changes feed speed while counting and keeps the
											// new value in tSpeed.
											if (tData == "M")
											{
												tSpeed = Serialport_com3.speed;
												setFeedSpeed(tSpeed);
												Serialport_com3.eCommand = "";
											}

											if (tData == "Zero")
											{
												mySerialCom.SetCount(0);
												setCounter("0");
												sendMessage("Data","0",1);
												Serialport_com3.eCommand = "";
											}

											if (tData == "Dump")
											{
												iDone = true;
												Dump("Dumping...");											
											}
											// Stop saves the displayed speed in tSpeed. Because
											// tSpeed is no longer "0", the next Start resumes at
											// that speed instead of choosing a new mode.
											if (tData == "Stop")
											{
												tSpeed = tbFeedSpeed.Text;
												setFeedSpeed("0");
												Serialport_com3.eCommand = "";
												
												connectThread = new Thread(new ParameterizedThreadStart(waitConnect));
												connectThread.Start("Waiting for Re-Start...");
												iDone = true;
											}
											
											// Reset ends the run: it records the remainder, closes
											// the row, zeroes the counts and sets tSpeed to "0".
											// oldfCountMode keeps the mode that just ended, for
											// the next Start.
											if (tData == "Reset")
											{
												setFeedSpeed("0");
												Serialport_com3.eCommand = "";
												tSpeed = "0";
												oldfCountMode = fCountMode;
         										setRemainder(lblCountNo.Text);
         										setlstvState(true);

											    setlstvColor(Color.Green);
    

												mySerialCom.SetCount(0);
												setCounter("0");
												setSampleState("Waiting",origColor);
												
												connectThread = new Thread(new ParameterizedThreadStart(waitConnect));
												connectThread.Start("Waiting for Data...");
												
												setExit(false);
												newCount = 0;
												oldCount = 0;
												iDone = true;
											}
											
											if (tData == "Disconnect")
											{
												setFeedSpeed("0");
												iDone = true;
										
												if (mySerialCom.ValveState == EvlopeValve.CLOSED)
													mySerialCom.OpenValve();
													

												setCounter("0");
												lblCountNo.Text = "0";
												backtoMainform_remote(0);
												// Clearing _sendContinue ends the do-while after
												// this pass finishes.
												_sendContinue = false;
											}
										}
								}
									break;
								#endregion 		// close Bulk Mode
	#region BatchFirst
							// Packets fill one after another.
							// CloseValveAtCountAndZeroCounter(itNoperPacket) arms the card, and a
							// count lower than the previous reading is taken as a filled packet.
							// The loop polls every 20 ms.
							case CountMode.RemoteSingleBatch:
								if (!iDone)
								{
									while(true)
									{
										ret = mySerialCom.GetCount();
										newCount = ret;
										if (ret != -1 )
										{
											// Finish: after the last packet (b_Amend), once the
											// chamber is empty and the valve open, BatchF is sent
											// and the run ends in a dump.
											if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.OPENED && b_Amend == true)
											{
												System.Threading.Thread.Sleep(100);
												setlstvState(true);

												setlstvColor(Color.Green);

												Serialport_com3.sendData ("BatchF","0",1);
												tSpeed = "0";
												iPacket = 0;
												Dump("Dumping...");
												iDone = true;
												break;
											}

												if (ret != oldCount)
												{
												tData = ret.ToString();
											
												setCounter(tData);

												sendMessage("Data",tData,iPacket);
												
												// On a filled packet, the chamber is marked Full and
												// Full is sent. A samready thread then shows a
												// discharge prompt, and the valve state is recorded
												// as closed without being commanded.
												if (ret < oldCount)
												{
													oldCount = ret;
													b_Amend50p = false;
													mySerialCom.Chamber = (int)ChamberState.Full;
													tData = lblPacketNo.Text;
													iPacket = int.Parse(tData);
													
													setSampleState("",Color.Green);
													sendMessage("Full","0",iPacket);
													warningThread = new System.Threading.Thread(new ParameterizedThreadStart (samready));
													warningThread.Start("Discharge Sample !");
											
													System.Threading.Thread.Sleep(50);
													iPacket = iPacket + 1;
													
													mySerialCom.ValveState = EvlopeValve.CLOSED;
													
													// If packets remain, the packet label advances and
													// high speed resumes. Otherwise feed stops and
													// b_Amend is set, so the finish check above fires
													// once the chamber empties.
													if (iPacket <= itPacketNo)
													{
														tData = iPacket.ToString();
														setPacketNo(tData);
														setlstvPackNo(cpData.PacketNo +"| "+tData);
														
														setFeedSpeed(cpData.feedSpeed_h);
													}
													else
													{
														setFeedSpeed("0");
														iCurrentNo ++;
														b_Amend = true;
														sendMessage("BatchF","0",1);
													}
												}
												else
												{
													oldCount = ret;
													// While the chamber is still full and the valve
													// closed, feed stops once the count passes a third
													// of the packet. The speed is saved for later.
													// Example: itNoperPacket 60 stops feed at count 21.
													if (tbFeedSpeed.Text != "0")
														if (mySerialCom.Chamber == (int)ChamberState.Full && newCount > itNoperPacket/3
                                                            && mySerialCom.Chamber == (int)ChamberState.Full && mySerialCom.ValveState == EvlopeValve.CLOSED)
														{
															tSpeed = tbFeedSpeed.Text;
															setFeedSpeed("0");
															b_Amend50p = true;
														}

													// With the sensor reading 1, the chamber empty and
													// the valve closed, feed stops at half a packet and
													// Empty is sent. Example: 60 per packet stops at 30.
													if (mySerialCom.GetEnvelopeSensorState() == 1)
													{	
														if (newCount>= itNoperPacket/2 && mySerialCom.Chamber == (int)ChamberState.Empty 
                                        && mySerialCom.ValveState == EvlopeValve.CLOSED && tbFeedSpeed.Text != "0")
														{
															setFeedSpeed("0");
															sendMessage("Empty","0",1);
														}
													}
													else
													{
														// Slowdown near the end of a packet happens once per
														// packet. Sizes of 50 or more slow above size-18,
														// sizes 26 to 49 above size-12, and smaller sizes
														// above size-8. Example: 60 slows at 43, 30 at 19,
														// 20 at 13.
														if (!b_Amend50p)
														{
															int ibulkSize = itNoperPacket;
															if (ibulkSize >= 50 && newCount > ibulkSize - 18)
															{
																setFeedSpeed(cpData.feedSpeed_l);
																tSpeed = cpData.feedSpeed_l;
																b_Amend50p = true;
															}
															else if (ibulkSize < 50 && ibulkSize > 25 && newCount > ibulkSize - 12)
															{
																
																setFeedSpeed(cpData.feedSpeed_l);
																tSpeed = cpData.feedSpeed_l;
																	
																b_Amend50p = true;
															}
															else if (ibulkSize <=25 && newCount > ibulkSize - 8)
															{
																
																setFeedSpeed(cpData.feedSpeed_l);
																tSpeed = cpData.feedSpeed_l;
																
																b_Amend50p = true;
															}
														}
													}
													
													
												}
											}
											// A sensor reading of 1 marks the chamber Empty. Speed
											// is restored through SetSpeed, which bypasses
											// setFeedSpeed. Any open discharge prompt (sprd) is
											// then closed and its thread joined before Empty is
											// sent.
											if (mySerialCom.GetEnvelopeSensorState() == 1)	// empty
      										{
												b_Amend50p = false;
												if (tbFeedSpeed.Text == "0")
													if (!b_Amend )
														if (mySerialCom.ValveState == EvlopeValve.OPENED)
															mySerialCom.SetSpeed(tSpeed);

												mySerialCom.Chamber = (int)ChamberState.Empty;

												if (sprd != null)
												{
													sprd.Invoke(sprd.Fclose);
													warningThread.Join();
													
													sendMessage("Empty","0",1);
												}

											}

											// When messFrame exists, it is closed and its thread
											// joined. The packet is then recorded as incomplete
											// with remainder Empty, the valve is opened, and
											// counting pauses in a waiting form.
											if (messFrame != null)
											{
												messFrame.Invoke(messFrame.Fclose);
												warningThread.Join();
												mySerialCom.SetCount(0);
												System.Threading.Thread.Sleep(50);
												setlstvPackNo(cpData.PacketNo +"| "+iPacket.ToString());
												setRemark("inComplete");
												setRemainder("Empty");
												cpData.Inventory = "Empty";

												mySerialCom.OpenValve();
												setlstvState(true);

												setlstvColor(Color.Green);

												b_Amend50p = false;
												connectThread = new Thread(new ParameterizedThreadStart(waitConnect));
												connectThread.Start("Change the Speed !\n Waitinf for data...");
												iDone = true;
											}
											else
											if (mySerialCom.Chamber == (int)ChamberState.Full 
                                        && mySerialCom.ValveState == EvlopeValve.CLOSED && messFrame == null && b_Amend == false && newCount >itNoperPacket+5)
												{
													setFeedSpeed("0");
													
													string[] warningText = new string[3];
													warningText[0] = "Warning";
													warningText[1] = "Speed or feeding size of gates need for adjusting";
													warningText[2] ="Empty seed in bottom chamber";
													warningThread = new Thread(new ParameterizedThreadStart(messgF));
													warningThread.Start(warningText);
													break;
												}
											else
												if ((mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED)
														&& messFrame == null && (!b_Amend) )
												{
													// When the chamber is empty and the valve closed,
													// the next packet starts. The valve opens unless the
													// sensor reads 1, the card is armed to close and
													// zero at itNoperPacket, and the motor restarts at
													// tSpeed if it has stopped.
													System.Threading.Thread.Sleep(120);
													//next packet begin in count,so open valve
													setSampleState("Counting...",Color.Green);

													if (mySerialCom.GetEnvelopeSensorState() != 1)
														mySerialCom.OpenValve();
															
													System.Threading.Thread.Sleep(20);
													
													if(!mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket))
														new Messageframe("Send Close valve at Zero failed").ShowDialog();

                                            if (mySerialCom.GetSpeed() == 0)
                                                mySerialCom.SetSpeed(tSpeed);
														
												}
												else
													if (mySerialCom.Chamber == (int)ChamberState.Empty && (mySerialCom.ValveState == EvlopeValve.OPENED)
														&& b_Amend == false)
													{
														if (tbFeedSpeed.Text == "0")
                                                setFeedSpeed(tSpeed);

													}
													else
														if (mySerialCom.Chamber == (int)ChamberState.Empty  && mySerialCom.ValveState == EvlopeValve.CLOSED
															&& b_Amend == true)
														{
															if (mySerialCom.GetEnvelopeSensorState() != 1)
																mySerialCom.OpenValve();
															System.Threading.Thread.Sleep(50);
														}
										}
												
												// Commands are checked after every poll inside the
												// packet loop. Dump and Disconnect both set iDone,
												// which ends the inner loop.
												tData = Serialport_com3.eCommand;
											if (tData == "Dump")
											{
												Dump("Dumping...");
												iDone = true;

											}

											if (tData == "Zero")
											{
												setCounter("0");
												sendMessage("Data","0",1);
												Serialport_com3.eCommand = "";
											}
											
											
											// iTotal is decremented only when the counter label
											// reads "0" at the moment of Reset.
											if (tData == "Reset")
											{
												setFeedSpeed("0");
												Serialport_com3.eCommand = "";
												tSpeed = "0";
												tData = "0";
												if (lblCountNo.Text == tData)
													iTotal --;
											
												oldfCountMode = fCountMode;
         										setRemainder(lblCountNo.Text);
         										
         										setlstvState(true);

											    setlstvColor(Color.Green);

												mySerialCom.SetCount(0);
												setCounter("0");
												setSampleState("Waiting",origColor);
												
												connectThread = new Thread(new ParameterizedThreadStart(waitConnect));
												connectThread.Start("Waiting for Data...");
													
												newCount = 0;
												oldCount = 0;
												iDone = true;
											}
											
											if (tData == "Disconnect")
											{
												setFeedSpeed("0");
												iDone = true;
							
												if (mySerialCom.ValveState == EvlopeValve.CLOSED)
													mySerialCom.OpenValve();
													

												setCounter("0");
												lblCountNo.Text = "0";
											
												backtoMainform_remote(0);
												_sendContinue = false;
											}

											// Polls are spaced 20 ms apart. The inner loop exits
											// as soon as any handler sets iDone.
											System.Threading.Thread.Sleep(20);
											if (iDone)
												break;
									}
								}
								// The slowdown flag is cleared each time this case is left, so the
								// next entry starts with no pending slowdown.
								b_Amend50p = false;
								break;
//EOF batchfirst

#endregion
	
#region Batch No count
							case CountMode.RemoteMultiBatch :	// start from BatchNo 1
								// Works like the single-batch case, but after the last packet of a
								// batch it moves on to the next batch of iCurbatch until iBatchNo
								// batches are done. Here the middle slowdown band is 21 to 49.
								if (!iDone)
								{
									while(true)
									{
										ret = mySerialCom.GetCount();
										newCount = ret;
										if (ret != -1 )
										{
											// Finish: the valve is commanded open again, BatchF is
											// sent, and packet and batch counters are reset before
											// the dump.
											if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.OPENED && b_Amend == true)
											{
												System.Threading.Thread.Sleep(100);
												mySerialCom.OpenValve();
												setlstvState(true);

												setlstvColor(Color.Green);

												Serialport_com3.sendData ("BatchF","0",1);
												iDone = true;
												tSpeed = "0";
												iPacket = 0;
												iBatchNo = 0;
												
												Dump("Dumping...");
												break;
											}

												if (ret != oldCount)
												{

														tData = ret.ToString();
										
														setCounter(tData);
														
														sendMessage ("Data",tData,iPacket);
														
														
														if (ret < oldCount)
														{
															oldCount = ret;
															b_Amend50p = false;
															
															mySerialCom.Chamber = (int)ChamberState.Full;
															
															string packetText = lblPacketNo.Text;

															mySerialCom.ValveState = EvlopeValve.CLOSED;														
															
															// The packet number is read from the label and
															// advanced in one step, so Full is sent with the new
															// packet number.
															iPacket = int.Parse(packetText) + 1;

														sendMessage ("Full","0",iPacket);
														
														setSampleState("",Color.Green);

														warningThread = new System.Threading.Thread(new ParameterizedThreadStart (samready));
														warningThread.Start("Discharge Sample !");
														
														setSampleState("",Color.Red);
														
														if (iPacket <= itPacketNo)
														{
															
															packetText = iPacket.ToString();
															setPacketNo(packetText);
															setlstvPackNo(cpData.PacketNo +"| "+packetText);
															
															setFeedSpeed(cpData.feedSpeed_h);
														}
														else
												{
													// After a batch's last packet, iCurrentNo advances.
													// Example: iBatchNo 3 moves the labels to batch 2
													// and then batch 3. After the third batch,
													// iCurrentNo is 3, which is not below 3, so the run
													// finishes.
													iCurrentNo ++;
													if (iCurrentNo < iBatchNo)
													{
														tData = (iCurrentNo +1).ToString();
														setBatchNo(tData);
														iPacket = 1;
														tData = iPacket.ToString();
														setPacketNo(tData);
														

														setlstvColor(Color.Green);
														
														setlstvState(true);

														
														// The next item's packet number is taken from column
														// 2 of subItemFirst. The old row is closed in green
														// and the new one opened in red.
														getNextItem (iCurbatch[iCurrentNo]);

														cpData.PacketNo = subItemFirst.SubItems[2].Text;
														
														setlstvColor(Color.Red);

														setlstvPackNo(cpData.PacketNo +"| 1");
														
														setFeedSpeed(cpData.feedSpeed_h);
														
														sendMessage("BatchF","0",iPacket);
													}
													else
													{
														setFeedSpeed("0");

														setlstvColor(Color.Green);
														setlstvState(true);
														sendMessage("BatchF","0",1);
														
														b_Amend = true;
													}
												
												}
												}
												else
												{
													oldCount = ret;
													if (tbFeedSpeed.Text != "0")
														if (mySerialCom.Chamber == (int)ChamberState.Full && newCount >
															itNoperPacket / 3 && mySerialCom.ValveState == EvlopeValve.CLOSED)
														{
															tSpeed = tbFeedSpeed.Text;
															setFeedSpeed("0");
															b_Amend50p = true;
														}


													if (mySerialCom.GetEnvelopeSensorState() == 1)
													{																			
														if (newCount >= itNoperPacket/2 && mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED && tbFeedSpeed.Text != "0")
														{
															tSpeed = tbFeedSpeed.Text;
															setFeedSpeed("0");
															b_Amend50p = true;
														}
                                                        // In this case, Empty is sent on every pass while
                                                        // the sensor reads 1 and the count is rising.
                                                        sendMessage("Empty", "0", iPacket);
													}
													else
													{
														if (!b_Amend50p)
														{
															int ibulkSize = itNoperPacket;
															
															if (ibulkSize >= 50 && newCount > ibulkSize - 18)
															{
																setFeedSpeed(cpData.feedSpeed_l);
																tSpeed = cpData.feedSpeed_l;
																
																
																b_Amend50p = true;
															}
															else if (ibulkSize < 50 && ibulkSize > 20 && newCount > ibulkSize - 12)
															{
																
																setFeedSpeed(cpData.feedSpeed_l);
																tSpeed = cpData.feedSpeed_l;
																
																b_Amend50p = true;
															}
															else if (ibulkSize <= 20 && newCount > ibulkSize - 8)
															{
																
																setFeedSpeed(cpData.feedSpeed_l);
																tSpeed = cpData.feedSpeed_l;
																
																b_Amend50p = true;
															}
														}
													}
													


													// While finishing, feed stays stopped once a full
													// chamber with a closed valve passes a third of a
													// packet.
													if (!iDone && b_Amend == true && 
														newCount > itNoperPacket /3 && mySerialCom.ValveState == EvlopeValve.CLOSED
														&& mySerialCom.Chamber == (int)ChamberState.Full)
														setFeedSpeed("0");
												}
											}
											if (mySerialCom.GetEnvelopeSensorState() == 1)	// empty
      										{
												b_Amend50p = false;
												if (tbFeedSpeed.Text == "0")
													if (b_Amend == false && mySerialCom.ValveState == EvlopeValve.OPENED)
														setFeedSpeed(tSpeed);

												mySerialCom.Chamber = (int)ChamberState.Empty;

												if (sprd != null)
												{
													sprd.Invoke(sprd.Fclose);
													warningThread.Join();
												}

												// After a message frame closes, the user can enter a
												// new speed and packet size. OK starts a fresh row
												// at packet and batch 1 and rearms the card. Cancel
												// dumps. The low speed here is 8 up to and including
												// 20, so 20 gives "8", whereas at Start it gives
												// "6".
												if (messFrame != null)
												{
													messFrame.Invoke(messFrame.Fclose);
													warningThread.Join();
													mySerialCom.SetCount(0);
													System.Threading.Thread.Sleep(50);
													setlstvPackNo(cpData.PacketNo +"| "+iPacket.ToString());
													setRemark("inComplete");
													setRemainder("Empty");
													cpData.Inventory = "Empty";

													mySerialCom.OpenValve();
													setlstvState(true);
													
													if (bIDFlag)
													{
														
														setlstvColor(Color.Green);
														
													}

													bIDFlag = false;

													b_Amend50p = false;
													
													InputForm frm = new InputForm("Adjust parameters");
						frm.setInput("Feeding Speed","No per Paqcket");
						frm.txtInput1 = cpData.feedSpeed_h;
						frm.txtInput2 = itNoperPacket.ToString();
						frm.setSize();
						frm.showForNumbers();
            if (frm.DialogResult == DialogResult.OK)
                        {
							setlstvNewrow("0");		// add a new line at the bottom of data lstv
							iTotal ++ ;
							setPacketNo("1");
							setBatchNo("1");
							setCounter("0");
							newCount = 0;
							oldCount = 0;
							mySerialCom.Chamber = (int)ChamberState.Empty;
							cpData.feedSpeed_h = frm.txtInput1;
							int iSpeed = int.Parse(cpData.feedSpeed_h);
							if (iSpeed <= 20)
								cpData.feedSpeed_l = "8";
							else
							{
								cpData.feedSpeed_l = (iSpeed /3).ToString();
							}

							itNoperPacket = int.Parse(frm.txtInput2);
                tSpeed = cpData.feedSpeed_h;
			    iPacket = 0;
			    mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
				setFeedSpeed(tSpeed);
				frm.Dispose();
						}
						else
						{
							frm.Dispose();
							iDone = true;
							Dump("Dumping...");
							break;
						}
												}
						// Empty is sent once the sensor block finishes, unless Cancel above has
						// already left the loop.
						sendMessage("Empty","0",iPacket);
											}
										else
											if (mySerialCom.Chamber == (int)ChamberState.Empty &&
											 mySerialCom.ValveState == EvlopeValve.CLOSED && b_Amend == false
											 && messFrame == null)
												{
													// Overflow is checked here while the chamber is
													// empty and the valve closed. Otherwise the next
													// packet is armed at itNoperPacket and feed resumes
													// if it was paused.
													if (newCount > itNoperPacket + 5)
													{
															string[] warningText = new string[3];
															warningText[0] = "Warning";
															warningText[1] = "Speed or feeding size of gates need for adjusting";
															warningText[2] ="Empty seed in bottom chamber";
															warningThread = new Thread(new ParameterizedThreadStart(messgF));
															warningThread.Start(warningText);
															break;
													}
													else
													{
																setSampleState("Counting...",Color.Green);
											setDone(true);
														if (mySerialCom.GetEnvelopeSensorState() != 1)
															mySerialCom.OpenValve();
														
															
														mySerialCom.CloseValveAtCountAndZeroCounter(itNoperPacket);
														
														
														if (tbFeedSpeed.Text == "0")
														{
                                                        setFeedSpeed(tSpeed);
        												b_Amend50p = false;
														}
													}
													
												}
												else
												if (mySerialCom.Chamber == (int)ChamberState.Empty
                                        && mySerialCom.ValveState == EvlopeValve.OPENED && b_Amend == false)
												{
													if (tbFeedSpeed.Text == "0")
													{
                                                        setFeedSpeed(tSpeed);
														b_Amend50p = false;
													}

												}
												else
													if (mySerialCom.Chamber == (int)ChamberState.Empty && mySerialCom.ValveState == EvlopeValve.CLOSED
													&& b_Amend == true)
													{
														System.Threading.Thread.Sleep(150);

														if (mySerialCom.GetEnvelopeSensorState() != 1)
															mySerialCom.OpenValve();
															
														if (bIDFlag)
														{
															setlstvColor(Color.Green);
														}

														setlstvState(true);

														
														bIDFlag = false;
														setMore(false);
														iDone = true;
														Dump("Dumping...");
														break;
													}
										}
									
								// Command handling here matches the single-batch case: Zero, Dump,
								// Reset and Disconnect, checked on every poll.
								tData = Serialport_com3.eCommand;
								if (tData == "Zero")
								{
									setCounter("0");
									sendMessage("Data","0",1);
									Serialport_com3.eCommand = "";
								}

								if (tData == "Dump")
								{
									Dump("Dumping...");
									iDone = true;
								}

								
								if (tData == "Reset")
								{
									setFeedSpeed("0");
									Serialport_com3.eCommand = "";
									tSpeed = "0";
									tData = "0";
									if (lblCountNo.Text == tData)
										iTotal --;
									oldfCountMode = fCountMode;
         								setRemainder(lblCountNo.Text);

         								setlstvState(true);

											    setlstvColor(Color.Green);
													
									mySerialCom.SetCount(0);
									setCounter("0");
									setSampleState("Waiting",origColor);
									connectThread = new Thread(new ParameterizedThreadStart(waitConnect));
									connectThread.Start("Waiting for Data...");
													
									newCount = 0;
									oldCount = 0;
									iDone = true;
								}
								
								if (tData == "Disconnect")
								  {
									iDone = true;
									setFeedSpeed("0");
							
									if (mySerialCom.ValveState == EvlopeValve.CLOSED)
									  mySerialCom.OpenValve();
										

									setCounter("0");
									lblCountNo.Text = "0";
									
									backtoMainform_remote(0);
									_sendContinue = false;
								}

								// iDone set by a command or by the finish path ends the inner
								// loop.
								if (iDone)
									break;
									}
								}
								b_Amend50p = false;
							break;	// close Batch
#endregion		// close Batch
						



						}	// close switch
						// The outer loop pauses 50 ms between passes.
						Thread.Sleep(50);

					}while (_sendContinue);
				}
		}
#endregion		// close RemoteRoutine
	}
}
