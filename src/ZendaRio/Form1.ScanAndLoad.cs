/*
 * Handles the operator's side of a seed-count session on the main form: barcode entry, session
 * start-up, editing saved sample sheets, finishing a sample and dumping. The barcode box's Enter
 * handler has two roles, chosen by the shared flag iDone. When iDone is true it starts a sample in
 * the current fCountMode: it adds or looks up list rows, programs the serial device's feed speed
 * and accepts the start only if the echoed speed is within one of the request. When iDone is false
 * it checks a packet barcode against the running sample. The load button signs in an operator,
 * runs the crop and totalize dialogs, starts the send thread and loads the sheet in pre-arranged
 * mode. The Done button stops the motor and closes the sample; in totalized mode it sets iDone
 * back to true. State passes between these handlers through cpData, mySerialCom, subItem,
 * subItemFirst, iTotal and iCurrentNo.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace ZendaRio
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		private void tbIDinput_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// done is always true, so the test below splits entries into two groups: those made
			// with no sample running, and those made while one is running (the else-if branch).
			bool done = true;
			char keyChar = e.KeyChar;
			try
			{
				// Only Enter is acted on. Any exception thrown below, such as a format mismatch or
				// a failed int.Parse, lands in the single catch at the end, which shows the
				// message and refocuses the input.
				if (keyChar == '\r')
				{
					if (this.iDone == done)
					{
						int minSpeed = 0;
						int maxSpeed = 0;

						// The device counter is zeroed before any mode-specific check. A failure
						// only warns, and processing goes on.
						if (!this.mySerialCom.SetCount(0))
						{
							new Messageframe("Clear counting number failed !").ShowDialog();
						}

						switch (fCountMode)
						{
							case CountMode.TotalizedCounting:
								// A second argument of 0 checks the text as a source code; the
								// packet-code checks below pass 1.
								if (!this.cpData.checkbarcodeFormat((sbyte)this.fCountMode, 0, this.tbIDinput.Text))
								{
									throw new Exception("BarCode format does not match !");
								}
								// The new row is labelled iTotal+1. With iTotal 3 the row shows
								// "4", and EnsureVisible(3) scrolls to it by its zero-based index,
								// provided the list holds iTotal rows.
								this.subItem = this.lstvList.Items.Add((this.iTotal + 1).ToString());
								this.lstvList.EnsureVisible(this.iTotal);
								// Every case adds five sub-items, so the columns line up whatever
								// the source format. The empty sub-item at index 4 is where
								// btDone_Click later writes the count. Values other than 1 to 4
								// add no columns.
								switch (this.cpData.SourceBarcode[0])
								{
									case 1:
										{
											this.subItem.SubItems.Add(this.cpData.SourceID);

											// The crop name is the first element of the cropParam
											// entry picked by iSelected.
											this.subItem.SubItems.Add(this.cpData.cropParam[this.cpData.iSelected][0]);
											this.subItem.SubItems.Add("");
											this.subItem.SubItems.Add("");
											this.subItem.SubItems.Add("");
											break;
										}
									case 2:
										this.subItem.SubItems.Add(this.cpData.SourceID);
										this.subItem.SubItems.Add(this.cpData.Cropname);
										this.subItem.SubItems.Add("");
										this.subItem.SubItems.Add("");
										this.subItem.SubItems.Add("");
										break;
									case 3:
										this.subItem.SubItems.Add(this.cpData.SourceID);
										this.subItem.SubItems.Add(this.cpData.Cropname);
										this.subItem.SubItems.Add(this.cpData.Location);
										this.subItem.SubItems.Add("");
										this.subItem.SubItems.Add("");
										break;
									case 4:
										this.subItem.SubItems.Add(this.cpData.SourceID);
										this.subItem.SubItems.Add(this.cpData.Cropname);
										this.subItem.SubItems.Add(this.cpData.Location);
										this.subItem.SubItems.Add("");
										this.subItem.SubItems.Add(this.cpData.Remark);
										break;
								}
								this.subItem.EnsureVisible();
								this.lblBarcodeTotal.Text = "";
								// Input is disabled and iDone cleared before the speed is sent, so
								// a second Enter cannot start another sample while this one is
								// being set up.
								this.tbIDinput.Enabled = false;
								this.iDone = false;
								// SetSpeed returns the speed the device echoes back. For example,
								// feedSpeed_h "30" gives an accepted range of 29 to 31.
								int echoedSpeed = this.mySerialCom.SetSpeed(this.cpData.feedSpeed_h);
								// int.Parse throws on a non-numeric feedSpeed_h, and the catch at
								// the end reports it.
								minSpeed = (int.Parse(this.cpData.feedSpeed_h) - 1);
								maxSpeed = (int.Parse(this.cpData.feedSpeed_h) + 1);
								if (echoedSpeed <= maxSpeed && echoedSpeed >= minSpeed)
								{
									// Red marks the row being counted; btDone_Click turns it green
									// when the count is stored.
									this.subItem.BackColor = Color.Red;
									this.iTotal++;
									this.iCurrentNo = 1;
									this.iBatchNo = 0;
									this.setSampleState("Counting...", Color.Green);
									this.setDone(true);
									this.iFile_Save = false;
									this.setDump(false);
									this.iFile_Save = false;
									if (this.btStart.Text == "Start")
									{
										this.btStart.Text = "Pause";
									}
									this.btStart.Show();
									this.lblID.Hide();
									// The speed box is filled only when it still shows "0", so a
									// speed the user entered is kept.
									if (this.tbFeedSpeed.Text == "0")
									{
										this.tbFeedSpeed.Text = this.cpData.feedSpeed_h;
									}
								}
								else
								{
									// iTotal was not incremented on this path, so removing the row
									// lets the next attempt reuse the same row number. iDone is
									// restored so the next Enter starts again.
									new Messageframe("Start failed! Try again !").ShowDialog();
									this.lstvList.Items.Remove(this.subItem);
									this.FocusID();
									this.iDone = true;
								}
								break;
							case CountMode.SingleBatchCounting:
							case CountMode.MultiBatchCounting:
								if (!this.cpData.checkbarcodeFormat((sbyte)this.fCountMode, 0, this.tbIDinput.Text))
								{
									throw new Exception("BarCode format does not match !");
								}
								this.subItem = this.lstvList.Items.Add((this.iTotal + 1).ToString());
								this.lstvList.EnsureVisible(this.iTotal);
								// Batch and packet labels restart at 1 for the new source.
								this.lblBatchNo.Text = "1";
								this.lblPacketNo.Text = "1";
								this.subItem.SubItems.Add(this.cpData.SourceID);
								// cMode '0' or '1' counts the whole batch through batchCount,
								// using a SingleBatch form built here. Any other cMode switches to
								// asking for a packet code.
								switch (this.cpData.cMode)
								{
									case '0':
									case '1':
										{
											this.cpData.PacketID = this.tbIDinput.Text;

											SingleBatch singleBatch = new SingleBatch();
											this.singleBatch1 = singleBatch;
											singleBatch.Controls.Add(singleBatch.btnNext);
											this.singleBatch1.passPt(this.cpData);
											this.singleBatch1.SourceID = this.cpData.SourceID;
											this.batchCount();

											// The SingleBatch form is disposed as soon as
											// batchCount returns. The singleBatch1 field still
											// refers to the disposed form.
											if (this.singleBatch1 != null)
											{
												this.singleBatch1.Dispose();
											}
											break;
										}
									default:
										{
											// Sets iCodeinput_Flag to 1, the value that the
											// PreArranged branch reads as "source code already
											// entered".
											this.iCodeinput_Flag = 1;
											this.preArrangeID(this.fCountMode);
											// Scrolls iBatchNo rows back from the last row. With
											// iTotal 10 and iBatchNo 4 it shows index 6.
											this.lstvList.EnsureVisible(this.iTotal - this.iBatchNo);
											this.setIDLabel("Packet Code:");
											this.startCount_Batch(this.iBatchNo);
											this.FocusID();
											break;
										}
								}
								break;
							case CountMode.PreArranged:
								// A flag of 0 means this Enter carries the source code. Otherwise
								// control drops to the packet-code path below the switch.
								if (this.iCodeinput_Flag == 0)
								{
									if (!this.cpData.checkbarcodeFormat((sbyte)this.fCountMode, 0, this.tbIDinput.Text))
									{
										throw new Exception("BarCode format does not match !");
									}
									// A result of 0 means no pre-arranged row matched the source
									// code, and it is reported the same way as a format error.
									int matchedRows = this.getsubBatchNo(this.tbIDinput.Text);
									this.subBatchNo = matchedRows;
									if (matchedRows == 0)
									{
										throw new Exception("BarCode format does not match !");
									}
									switch (this.cpData.cMode)
									{
										case '0':
										case '1':
											{
												this.getNextItem(this.iCurbatch[0]);
												this.iCurrentNo = 1;
												this.subItemFirst.EnsureVisible();
												this.subItemFirst.BackColor = Color.Red;
												this.tbIDinput.Enabled = false;
												this.setSampleState("Counting...", Color.Green);
												this.lblBatchNo.Text = "1";
												this.lblPacketNo.Text = "1";
												this.oldCount = 0;
												this.iDone = false;
												this.setDone(true);
												this.setDump(false);
												this.iFile_Save = false;
												Thread.Sleep(50);
												this.mySerialCom.SetCount(0);
												this.setCounter("0");
												this.setFeedSpeed(this.cpData.feedSpeed_h);
												int sourceEchoedSpeed = this.mySerialCom.SetSpeed(this.cpData.feedSpeed_h);
												minSpeed = (int.Parse(this.cpData.feedSpeed_h) - 1);
												maxSpeed = (int.Parse(this.cpData.feedSpeed_h) + 1);
												// Unlike totalized mode, a bad speed echo here only
												// warns. The row is already marked red and the state
												// shows counting.
												if (sourceEchoedSpeed > maxSpeed || sourceEchoedSpeed < minSpeed)
												{
													new Messageframe("Start failed! Try again !").ShowDialog();
												}
												break;
											}
										default:
											this.iCodeinput_Flag = 1;
											this.setIDLabel("Packet Code:");
											this.FocusID();
											break;
									}
									break;
								}
								// This path runs once the source code has been taken: the text is
								// now checked as a packet code (format 1).
								if (!this.cpData.checkbarcodeFormat((sbyte)this.fCountMode, 1, this.tbIDinput.Text))
								{
									throw new Exception("BarCode format does not match !");
								}
								// FindpID returns 0 when no row in the current sub-batch matches.
								// Input is left enabled so the operator can scan again.
								if (this.FindpID(this.subBatchNo) == 0)
								{
									new Messageframe("Barcode not match! Try again !").ShowDialog();
									this.FocusID();
									break;
								}
								this.bIDFlag = true;
								this.subItemFirst.BackColor = Color.Red;
								this.subItemFirst.EnsureVisible();
								this.tbIDinput.Enabled = false;
								this.setSampleState("Counting...", Color.Green);
								this.setBatchNo(this.iBatch.ToString());
								this.lblPacketNo.Text = "1";
								// Column 3 of the matched row holds the packet count and column 4
								// the seeds per packet. Text that is not a number throws to the
								// catch.
								this.itPacketNo = int.Parse(this.subItemFirst.SubItems[3].Text);
								int seedsPerPacket = int.Parse(this.subItemFirst.SubItems[4].Text);
								this.itNoperPacket = seedsPerPacket;
								// The per-packet count goes to the device through
								// CloseValveAtCountAndZeroCounter; a false return only warns.
								if (!this.mySerialCom.CloseValveAtCountAndZeroCounter(seedsPerPacket))
								{
									new Messageframe("Send Close valve at Zero failed !").ShowDialog();
								}
								this.oldCount = 0;
								this.iDone = false;
								this.setDone(true);
								this.setDump(false);
								this.iFile_Save = false;
								Thread.Sleep(50);
								this.setCounter("0");
								// feedSpeed_h itself is overwritten with "50", so later uses of
								// the stored speed see 50. The accepted echo is therefore 49 to
								// 51.
								this.cpData.feedSpeed_h = "50";
								this.setFeedSpeed(this.cpData.feedSpeed_h);
								int packetEchoedSpeed = this.mySerialCom.SetSpeed(this.cpData.feedSpeed_h);
								minSpeed = (int.Parse(this.cpData.feedSpeed_h) - 1);
								maxSpeed = (int.Parse(this.cpData.feedSpeed_h) + 1);
								if (packetEchoedSpeed <= maxSpeed && packetEchoedSpeed >= minSpeed)
								{
									this.iFile_Save = false;
									break;
								}
								new Messageframe("Start failed! Try again !").ShowDialog();
								break;
						}
					}
					else if (!this.iDone)
					{
						// While a sample runs, every entry must pass the packet-code format check
						// before any mode-specific handling.
						if (!this.cpData.checkbarcodeFormat((sbyte)this.fCountMode, 1, this.tbIDinput.Text))
						{
							throw new Exception("BarCode format does not match !");
						}
						switch (this.fCountMode)
						{
							case CountMode.SingleBatchCounting:
								// The packet's PacketSID must equal the sample's SourceID. bIDFlag
								// records the outcome either way.
								if (this.cpData.SourceID != this.cpData.PacketSID)
								{
									this.bIDFlag = false;
									throw new Exception("ID does not Match!");
								}
								this.bIDFlag = true;
								// Single-batch mode uses <= here while multi-batch mode below uses
								// <, so the two modes treat the packet at iPacket == itPacketNo
								// differently.
								if (this.iPacket <= this.itPacketNo)
								{
									if (this.mySerialCom.ValveState == EvlopeValve.CLOSED)
									{
										// When sprd exists, the message goes through its setInf
										// delegate with Invoke, which runs it on sprd's UI thread.
										// Otherwise the form's own state label is used.
										if (this.sprd != null)
										{
											this.sprd.Invoke(this.sprd.setInf, new object[]
											{
												"Barcode Ok,Discharge Sample !"
											});
										}
										else
										{
											this.setSampleState("Barcode Ok,Discharge Sample !", Color.Red);
										}
									}
									else
									{
										this.setSampleState("Barcode Ok", Color.Red);
									}
									this.setPacketID(this.cpData.PacketID);
									this.setRemark("");
								}
								else
								{
									if (this.mySerialCom.ValveState == EvlopeValve.CLOSED)
									{
										this.setSampleState("Barcode Ok,Samply Ready", Color.Red);
									}
									else
									{
										this.setSampleState("Barcode Ok", Color.Red);
									}
									this.setPacketID(this.cpData.PacketID);
									this.setRemark("");
								}
								this.tbIDinput.Enabled = false;
								break;
							case CountMode.MultiBatchCounting:
								if (this.cpData.SourceID != this.cpData.PacketSID)
								{
									this.bIDFlag = false;
									throw new Exception("ID does not Match!");
								}
								this.bIDFlag = true;
								// "Sample Ready" is shown only at the last packet with the valve
								// closed. Before that, each packet just gets "Barcode Ok".
								if (this.iPacket < this.itPacketNo)
								{
									this.setSampleState("Barcode Ok", Color.Red);
									this.setPacketID(this.cpData.PacketID);
									this.setRemark("");
								}
								else if (this.mySerialCom.ValveState == EvlopeValve.CLOSED && this.iCurrentNo <= this.iBatchNo)
								{
									// subItem is seeded with subItemFirst before getPreviousItem
									// and copied back after, so whatever row subItem holds then
									// becomes subItemFirst.
									this.subItem = this.subItemFirst;
									this.getPreviousItem(this.iCurbatch[this.iCurrentNo - 1]);
									this.setSampleState("Barcode Ok,Sample Ready", Color.Red);
									this.setPacketID(this.cpData.PacketID);
									this.setRemark("");
									this.subItemFirst = this.subItem;
									this.subItemFirst.EnsureVisible();
								}
								else
								{
									// iCurrentNo past iBatchNo means every batch in the sample has
									// been reached.
									if (this.iCurrentNo > this.iBatchNo)
									{
										this.setSampleState("Barcode Ok,Samply Ready", Color.Red);
									}
									else
									{
										this.setSampleState("Barcode Ok", Color.Red);
									}
									this.setPacketID(this.cpData.PacketID);
									this.setRemark("");
								}
								this.tbIDinput.Enabled = false;
								break;
							case CountMode.PreArranged:
								{
									// This repeats the packet-code start from the idle branch.
									// Differences: btDone is enabled directly, and the literal
									// "50" is sent without changing cpData.feedSpeed_h.
									if (this.FindpID(this.subBatchNo) == 0)
									{
										new Messageframe("Barcode not match! Try again !").ShowDialog();
										this.FocusID();
										break;
									}
									this.bIDFlag = true;
									this.subItemFirst.BackColor = Color.Red;
									this.subItemFirst.EnsureVisible();
									this.tbIDinput.Enabled = false;
									this.setSampleState("Counting...", Color.Green);
									this.setBatchNo(this.iBatch.ToString());
									this.lblPacketNo.Text = "1";
									this.itPacketNo = int.Parse(this.subItemFirst.SubItems[3].Text);
									int seedsPerPacket = int.Parse(this.subItemFirst.SubItems[4].Text);
									this.itNoperPacket = seedsPerPacket;
									if (!this.mySerialCom.CloseValveAtCountAndZeroCounter(seedsPerPacket))
									{
										new Messageframe("Send Close valve at Zero failed !").ShowDialog();
									}
									this.oldCount = 0;
									this.iDone = false;
									this.btDone.Enabled = true;
									this.iFile_Save = false;
									Thread.Sleep(50);
									if (this.tbFeedSpeed.Text == "0")
									{
										this.tbFeedSpeed.Text = this.cpData.feedSpeed_h;
									}
									// Speed "50" is sent and the start is accepted when the echo
									// is within one of 50.
									int echoedSpeed = this.mySerialCom.SetSpeed("50");
									int minSpeed = 50 - 1;
									int maxSpeed = 50 + 1;
									if (echoedSpeed <= maxSpeed && echoedSpeed >= minSpeed)
									{
										this.iFile_Save = false;
										break;
									}
									new Messageframe("Start failed! Try again !").ShowDialog();
									break;
								}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// Every error in the handler gets the same suffix and returns focus to the barcode
				// box.
				new Messageframe(ex.Message + " Please Exit Program !").ShowDialog();
				this.FocusID();
			}
		}
		/// <summary>
		/// Signs in an operator, lets them pick a crop and counting parameters, then starts the
		/// send thread and loads "Sheet1" in pre-arranged mode. The outer loop repeats the whole
		/// sequence while the sign-in button still reads "Log In".
		/// </summary>
		private void btnLoadfile_Click(object sender, System.EventArgs e)
		{
			Croplist croplist = null;

			// Cancelling the operator prompt or successfully starting (which sets the button text
			// to "Log Out") ends the loop. Backing out of the crop list clears the operator and
			// prompts again.
			while (true)
			{
				if (this.btSignInOut.Text == "Log In")
				{
					Keyboard keyboard = new Keyboard();
					this.keyboardDial = keyboard;
					keyboard.lblEntry.Text = "Operator:";
					if (this.keyboardDial.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						cropData.Operator_Name = this.keyboardDial.textBoxNum;
						// An empty operator entry falls back to "001".
						if (cropData.Operator_Name.Length > 0)
						{
							this.operatorIDToolStripMenuItem.Text = "Operator: " + cropData.Operator_Name;
							this.operatorIDToolStripMenuItem.Visible = true;
						}
						else
						{
							cropData.Operator_Name = "001";
							this.operatorIDToolStripMenuItem.Text = "Operator: " + cropData.Operator_Name;
							this.operatorIDToolStripMenuItem.Visible = true;
						}
					}
					else
					{
						// Cancelling the operator prompt exits the handler without showing the
						// crop list.
						if (this.keyboardDial != null)
						{
							this.keyboardDial.Dispose();
						}
						break;
					}
				}
				croplist = new Croplist(1);
				croplist.setCropPara(this.cpData);
				croplist.ShowDialog();
				// The "Back" flag skips to cleanup. "storePrm" starts with the current cpData and
				// no totalize dialog. Anything else opens the totalize dialog.
				if (croplist.iFlag != "Back")
				{
					bool start = false;
					do
					{
						if (croplist.iFlag == "storePrm")
						{
							this.totalizeDialog1 = null;
							start = true;
							break;
						}
						this.totalizeDialog1 = new TOTATLIZEDIAL1();
						this.totalizeDialog1.setCropPara(this.cpData, 1);
						if (this.totalizeDialog1.ShowDialog(this) != System.Windows.Forms.DialogResult.Cancel)
						{
							// Only an accepted totalize dialog copies its high and low feed speeds
							// and sensitivity into cpData.
							this.cpData.feedSpeed_h = this.totalizeDialog1.FeedValue_h;
							this.cpData.feedSpeed_l = this.totalizeDialog1.FeedValue_l;
							this.cpData.Sensi = this.totalizeDialog1.SenValue;
							if (this.totalizeDialog1 != null)
							{
								this.totalizeDialog1.Dispose();
							}
							start = true;
							break;
						}
						// On Cancel both dialogs are disposed and a fresh crop list is shown. The
						// loop condition then tests that new list's flag, so "Back" there leaves
						// with start still false.
						if (croplist != null)
						{
							croplist.Dispose();
						}
						if (this.totalizeDialog1 != null)
						{
							this.totalizeDialog1.Dispose();
						}
						croplist = new Croplist(1);
						croplist.setCropPara(this.cpData);
						croplist.ShowDialog();
					}
					while (croplist.iFlag != "Back");

					if (start)
					{
						// "Log Out" makes the check at the bottom of the outer loop exit. The
						// button is also hidden for the session.
						this.btSignInOut.Text = "Log Out";
						this.btSignInOut.Visible = false;
						// The send thread is a background thread, so it does not keep the process
						// alive. Start() with no argument passes null to sendRoutine.
						Thread thread = new Thread(new ParameterizedThreadStart(this.sendRoutine));
						this.sendThread = thread;
						thread.IsBackground = true;
						this.sendThread.Name = "Send Thread";
						Thread.Sleep(100);
						this.sendThread.Start();
						try
						{
							this.fCountMode = CountMode.PreArranged;
							this.lblCountMode.Text = "Batch Mode";
							this.setSampleState("Waiting...", this.origColor);
							this.newCount = 0;
							this.oldCount = 0;
							this.listControl();
							this.hideFirstItems();
							this.disablemenuItem();
							this.btNext.Enabled = false;
							this.btNext.Visible = true;
							this.setIDLabel("Source Code:");
							// A failed sheet load throws; the catch reports it and returns to the
							// main form.
							if (!this.openEFile("Sheet1"))
							{
								throw new Exception("Open File failed");
							}
							this.iFile_Save = false;
							this.newCount = 0;
							this.oldCount = 0;
							// With iTotal 10 and iBatchNo 4 this gives 7. The same value is used
							// as a list index here and as a row label at the FindItemWithText call
							// below.
							this.lstvList.EnsureVisible((1 - this.iBatchNo) + this.iTotal);
							// cMode '0' starts counting at once on the first batch. Other modes
							// open the valve and wait for a source code to be scanned.
							if (this.cpData.cMode == '0')
							{
								if (this.mySerialCom.ValveState == EvlopeValve.CLOSED)
								{
									this.mySerialCom.OpenValve();
								}
								this.lblBatchNo.Text = "1";
								this.lblPacketNo.Text = "1";
								this.setCounter("0");
								this.subItem = this.lstvList.FindItemWithText(((1 - this.iBatchNo) + this.iTotal).ToString());
								// Column 1 of the batch's first row holds its source code, which
								// sets how many rows belong to the sub-batch.
								this.subBatchNo = this.getsubBatchNo(this.subItem.SubItems[1].Text);
								int row = 0;
								// Rows labelled "1" through subBatchNo are coloured BlueViolet.
								// For example, subBatchNo 3 colours "1", "2" and "3", and
								// subItemFirst is left on row "3".
								while (row < this.subBatchNo)
								{
									int rowLabel = row + 1;
									this.subItemFirst = this.lstvList.FindItemWithText(rowLabel.ToString());
									this.subItemFirst.BackColor = Color.BlueViolet;
									row = rowLabel;
								}
								this.getNextItem(1);
								this.setSampleState("Counting...", Color.Green);
								this.setlstvColor(Color.Red);
								this.iCurrentNo = 1;
								this.iDone = false;
								// The echoed speed is not checked on this path, unlike the barcode
								// handler.
								this.mySerialCom.SetSpeed(this.cpData.feedSpeed_h);
								this.setDone(true);
								this.setDump(false);
							}
							else
							{
								// A sheet holding one row is labelled single batch; any other
								// count is labelled multiple batch.
								if (this.iTotal == 1)
								{
									this.lblCountMode.Text = "SingleBatch Mode";
								}
								else
								{
									this.lblCountMode.Text = "MultipleBatch Mode";
								}
								this.setNextVH(false);
								this.setlblIDVH(true);
								if (this.mySerialCom.ValveState == EvlopeValve.CLOSED)
								{
									this.mySerialCom.OpenValve();
								}
								this.lblBatchNo.Text = "";
								this.lblPacketNo.Text = "";
								this.setCounter("0");
								this.setSampleState("Waiting...", this.origColor);
								this.FocusID();
							}
							this.tbFeedSpeed.Text = this.cpData.feedSpeed_h;
						}
						catch (Exception ex)
						{
							new Messageframe("Error Message", ex.Message, " Please Exit Program !").ShowDialog();
							this.backtoMainform();
						}
						break;
					}
				}
				// Dialogs are disposed on every pass, whether or not counting started.
				if (croplist != null)
				{
					croplist.Dispose();
				}
				if (this.keyboardDial != null)
				{
					this.keyboardDial.Dispose();
				}
				// The button still reading "Log In" means nothing started, so the operator is
				// cleared and the prompt runs again.
				if (this.btSignInOut.Text != "Log In")
				{
					break;
				}
				this.operatorIDToolStripMenuItem.Text = "Operator: ";
				this.operatorIDToolStripMenuItem.Visible = false;
				cropData.Operator_Name = "";
			}
		}

		/// <summary>
		/// Opens a saved workbook read-only and copies the active sheet "esc2" into an
		/// openSampledfile grid for viewing and editing. If the user confirms, the edited rows are
		/// written back, leftover rows are blanked and the file is saved under the same name.
		/// </summary>
		private void loadFileToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = null;
			Microsoft.Office.Interop.Excel.Workbook workbook = null;
			Microsoft.Office.Interop.Excel.Worksheet worksheet = null;
			try
			{
				openFileDialog = new OpenFileDialog();
				openFileDialog.InitialDirectory = "c:\\Touch Screen Seed Counter\\Counter Data";
				if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					string fileName = openFileDialog.FileName;
					Microsoft.Office.Interop.Excel.Application application = new Microsoft.Office.Interop.Excel.ApplicationClass();
					// The third argument, true, opens the workbook read-only. setEditFlag then
					// receives that read-only state.
					workbook = application.Workbooks.Open(fileName, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
					worksheet = (Microsoft.Office.Interop.Excel.Worksheet)application.ActiveSheet;
					// Any other active sheet name throws "Failed open file!", which the catch
					// reports.
					if (worksheet.Name == "esc2")
					{
						Microsoft.Office.Interop.Excel.Range usedRange = worksheet.UsedRange;
						int columns = usedRange.Columns.Count;
						int rows = usedRange.Rows.Count;
						openSampledfile openSampledfile = new openSampledfile(columns, this.cpData);
						openSampledfile.setEditFlag(workbook.ReadOnly);
						// Sheet row 1 is a header and is skipped; sheet row 2 becomes grid row 1.
						int row = 2;
						while (row <= rows)
						{
							openSampledfile.itemListRow(row - 1);
							int col = 1;
							while (col <= columns)
							{
								string text = null;
								Microsoft.Office.Interop.Excel.Range cell = (Microsoft.Office.Interop.Excel.Range)worksheet.Cells[row, col];
								// Empty cells are passed to the grid as "" so each row keeps one
								// entry per column.
								if (cell.Value2 == null)
								{
									text = "";
								}
								else
								{
									text = cell.Value2.ToString();
								}
								openSampledfile.itemListCol(text);
								col++;
							}
							row++;
						}
						if (openSampledfile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
						{
							// iSum is the number of rows the grid holds after editing.
							int editedRows = openSampledfile.iSum;
							// With no rows left, every row from row 2 on is blanked so the file
							// keeps its header but no records.
							if (editedRows == 0)
							{
								int col = 1;
								while (col <= columns)
								{
									for (int r = 2; r <= rows; r++)
									{
										worksheet.Cells[r, col] = "";
									}
									col++;
								}
							}
							else
							{
								// Rows are written back only when the grid reports a change; grid
								// row j goes to sheet row j+1.
								if (openSampledfile.bModified)
								{
									int j = 1;
									while (j <= editedRows)
									{
										int col = 1;
										while (col <= columns)
										{
											string cellText = openSampledfile.getList(j, col);
											worksheet.Cells[j + 1, col] = cellText;
											col++;
										}
										j++;
									}
								}
								// With rows 10 and editedRows 6, k runs from 7 to 10 and blanks
								// sheet rows 8 to 11.
								if (rows - editedRows > 0)
								{
									int k = editedRows + 1;
									while (k <= rows)
									{
										int col = 1;
										while (col <= columns)
										{
											worksheet.Cells[k + 1, col] = "";
											col++;
										}
										k++;
									}
								}
							}
							// Saving uses the same file name, so the edited sheet replaces the
							// opened file.
							worksheet.SaveAs(fileName, 51, Type.Missing, Type.Missing, true, true, true, Type.Missing, Type.Missing, false);
						}
						// The workbook is closed without saving again, and the Excel application
						// is quit. It is disposed only if it implements IDisposable.
						workbook.Close(false, fileName, Type.Missing);
						application.Quit();
						IDisposable disposable = application as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
						if (openFileDialog != null)
						{
							openFileDialog.Dispose();
						}
						// Returns here, so the dispose below runs only when the file dialog was
						// cancelled.
						return;
					}
					throw new Exception("Failed open file!");
				}
				if (openFileDialog != null)
				{
					openFileDialog.Dispose();
				}
			}
			catch (Exception ex)
			{
				new Messageframe("Warning !", ex.Message + " Please Exit Program !").ShowDialog();
				if (openFileDialog != null)
				{
					openFileDialog.Dispose();
				}
			}
		}
		/// <summary>
		/// Stops the stepper by sending speed "0" and requires an echo of 0. Any other echo only
		/// warns and leaves the sample running. The save-as item is enabled in every case.
		/// </summary>
		private void btDone_Click(object sender, System.EventArgs e)
		{
			// The value returned by GetSpeed is not used.
			this.mySerialCom.GetSpeed();
			if (this.mySerialCom.SetSpeed("0") != 0)
			{
				new Messageframe("Stepper motor stop failed !").ShowDialog();
			}
			else
			{
				switch (this.fCountMode)
				{
					case CountMode.TotalizedCounting:
					{
						// A count of "0" removes the row and decrements iTotal, undoing the row
						// the barcode handler added. Otherwise the count goes into column 4 and
						// the row is marked green and checked.
						if (!(this.lblCountNo.Text != "0"))
						{
							this.subItem.Remove();
							this.iTotal--;
						}
						else
						{
							this.subItem.SubItems[4].Text = this.lblCountNo.Text;
							this.subItem.BackColor = Color.Green;
							this.subItem.Checked = true;
						}
						this.setFeedSpeed("0");
						this.tbFeedSpeed.Text = this.cpData.feedSpeed_h;
						// The count is kept as cpData.Inventory and stored with the row's source
						// ID and the finish time.
						this.cpData.Inventory = this.lblCountNo.Text;
						System.DateTime endTime = System.DateTime.Now;
						this.cpData.storeRemainder(this.subItem.SubItems[1].Text, endTime);
						this.mySerialCom.SetCount(0);
						this.setCounter("0");
						this.lstvList.Update();
						if (this.cpData.cMode == '0')
						{
							this.btGoNext.Visible = false;
							this.btStart.Text = "Start";
							this.btStart.Focus();
						}
						else
						{
							this.lblID.Show();
							this.btStart.Hide();
							this.FocusID();
						}
						this.setSampleState("Waiting", this.origColor);
						this.iCurrentNo = 0;
						this.setDump(true);
						this.setDone(false);
						// iDone true sends the next Enter in the barcode box down the new-sample
						// path.
						this.iDone = true;
						this.newCount = 0;
						this.oldCount = 0;
						break;
					}
					case CountMode.PreArranged:
					case CountMode.SingleBatchCounting:
					case CountMode.MultiBatchCounting:
					{
						// Only cMode '1' offers to finish the batch with substitute seed; other
						// modes go straight to noSubstitute.
						if (this.cpData.cMode == '1')
						{
							if (System.Windows.Forms.DialogResult.Yes == new Messageframe("Substitute ?", "Use another seed to finish this batch count").ShowDialog())
							{
								this.b_substituteFlag = true;
								Messageframe liftBarFrame = new Messageframe("Lift Discharge Bar", "to clear bottom chamber", "before going to next step");
								this.messFrame = liftBarFrame;
								liftBarFrame.ShowDialog();
								if (this.messFrame != null)
								{
									this.messFrame.Dispose();
								}
								this.messFrame = null;
								SubstituteD substituteD = new SubstituteD();
								substituteD.passPoint(this.cpData);
								substituteD.listSubID();
								// The packet number is appended to column 3, and column 6 gets
								// packet and count. For example, packet "3" and count 120 give "3p
								// |120".
								this.subItemFirst.SubItems[3].Text += "| " + this.lblPacketNo.Text;
								int count = this.mySerialCom.GetCount();
								this.subItemFirst.SubItems[6].Text = this.lblPacketNo.Text + "p" + " |" + count.ToString();
								if (System.Windows.Forms.DialogResult.OK == substituteD.ShowDialog())
								{
									this.cpData.sSubsti = substituteD.subID;
									this.subItem = this.subItemFirst;
									// Marks the sub-batch rows after the current one in column 7,
									// skipping checked rows. With subBatchNo 5 and iCurrentNo 2, i
									// runs 0 to 2 and marks iCurbatch[2] to iCurbatch[4].
									if (0 < this.subBatchNo - this.iCurrentNo)
									{
										int i = 0;
										do
										{
											this.subItemFirst = this.lstvList.FindItemWithText(this.iCurbatch[this.iCurrentNo + i].ToString());
											string text;
											if (substituteD.bFlag)
											{
												text = "Matched. " + this.cpData.sSubsti;
											}
											else
											{
												text = "not Matched ! " + this.cpData.sSubsti;
											}
											if (!this.subItemFirst.Checked)
											{
												this.subItemFirst.SubItems[7].Text = text;
											}
											i++;
										}
										while (i < this.subBatchNo - this.iCurrentNo);
									}
									// The counter is zeroed, and subItemFirst goes back to the row
									// saved before the marking loop.
									this.mySerialCom.SetCount(0);
									this.setCounter("0");
									this.oldCount = 0;
									this.newCount = 0;
									this.subItemFirst = this.subItem;
									this.setDone(false);
									this.setFeedSpeed(this.cpData.feedSpeed_h);
									this.b_substituteFlag = false;
								}
								else
								{
									this.noSubstitute();
									this.b_substituteFlag = false;
								}
							}
							else
							{
								this.noSubstitute();
							}
						}
						else
						{
							// Outside cMode '1', the feed speed box is re-enabled after
							// noSubstitute.
							this.noSubstitute();
							this.tbFeedSpeed.Enabled = true;
						}
						break;
					}
					default:
					{
						break;
					}
				}
			}
			// Reached after every outcome, including a failed motor stop.
			if (!this.saveToolStripMenuItem.Enabled)
			{
				this.setSaveas(true);
			}
		}
		/// <summary>
		/// idumpFlag is set before Dump runs.
		/// </summary>
		private void btDump_Click(object sender, System.EventArgs e)
		{
			this.idumpFlag = true;
			this.setMore(false);
			this.Dump("Dumping and Clean...");
		}
	}
}
