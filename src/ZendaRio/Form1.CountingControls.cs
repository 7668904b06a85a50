/*
 * Event handlers on the main form that start the two counting modes, adjust feed speed, crop
 * parameters and valve delay, and end a run or the program. Totalize_Click and Batch_Click both
 * loop through an operator login (while the sign-in button reads "Log In"), a Croplist picker and
 * a TOTATLIZEDIAL1 settings dialog. Accepted speeds and sensitivity are copied into cpData; then
 * the background sendRoutine thread starts, fCountMode is set and the list view is prepared. The
 * speed handlers check cpData.isAutho() and ask for a code through authoDialog when it fails, and
 * they send a speed to mySerialCom only while the feeder is running. btMore_Click ends a run,
 * optionally saving, then resets the counter and returns to the main form.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
namespace ZendaRio
{
	public partial class Form1 : Form
	{
		#region mode of total count
		
		
		
		// display totalize setting dialog
		void Totalize_Click(object sender, System.EventArgs e)
		{
			// Declared outside the loop because a break leaves the last Croplist and settings
			// dialog alive for the code after the loop, and bAccepted is the only flag that tells
			// an accepted setup from a user who backed out.
			Croplist viewCroplist = null;
			bool bAccepted = false;
			// Each pass logs the operator in if needed and then alternates the crop list and the
			// settings dialog. The loop is left only by acceptance (break) or by one of the
			// returns.
			while (true)
			{
				// The button text doubles as the login state: "Log In" means no operator is signed
				// in yet.
				if (btSignInOut.Text=="Log In")
				{
					keyboardDial = new Keyboard();
					keyboardDial.lblEntry.Text="Operator:";
					if (keyboardDial.ShowDialog() != DialogResult.OK)
					{
						if (keyboardDial!=null) keyboardDial.Dispose();
						return ;
					}
					else
					{
						cropData.Operator_Name = keyboardDial.textBoxNum;
						if (cropData.Operator_Name.Length > 0)
						{
							operatorIDToolStripMenuItem.Text="Operator: "+cropData.Operator_Name;
							operatorIDToolStripMenuItem.Visible=true;
						}
						else
						{
							// With an empty entry the operator defaults to "001", while the menu
							// label keeps only the "Operator: " prefix.
							operatorIDToolStripMenuItem.Text="Operator: "; 
							cropData.Operator_Name="001";
							operatorIDToolStripMenuItem.Visible=true;
						}
					}
				}
				viewCroplist=new Croplist(0);
				viewCroplist.setCropPara(cpData);
				// A Retry result from the crop list means "back"; any other result goes on to the
				// settings dialog.
				if (DialogResult.Retry != viewCroplist.ShowDialog())
				{
					// Cancelling the settings dialog disposes both dialogs and reopens a fresh
					// crop list; the inner loop ends when that list returns Retry.
					do
					{
						totalizeDialog1 = new TOTATLIZEDIAL1();
						totalizeDialog1.setCropPara(cpData,0);
						if (totalizeDialog1.ShowDialog(this) != DialogResult.Cancel)
						{  // if not Cancel, jump out from the while
							bAccepted = true;
							break;
						}
						else
						{ if (viewCroplist!=null) viewCroplist.Dispose();
						  if (totalizeDialog1 != null) totalizeDialog1.Dispose();
							viewCroplist=new Croplist(0);
							viewCroplist.setCropPara(cpData);
						}
					} while (DialogResult.Retry != viewCroplist.ShowDialog());
				}
				// Reaching the next lines means the user backed out of the crop list. An operator
				// who was already signed in leaves the handler; a login made in this pass is
				// cleared and the loop asks for the operator again.
				if (bAccepted) break;
				if (viewCroplist!=null) viewCroplist.Dispose();
				if (keyboardDial!=null) keyboardDial.Dispose();
				if (btSignInOut.Text!="Log In")
				{
					return;
				}
				operatorIDToolStripMenuItem.Text="Operator: ";							
				operatorIDToolStripMenuItem.Visible=false;
				cropData.Operator_Name="";
			}
			
			// totalizeDialog1 is still undisposed here because the break skips its disposal, so
			// its values must be read before the Dispose below.
			cpData.feedSpeed_h = totalizeDialog1.FeedValue_h;
			cpData.feedSpeed_l = totalizeDialog1.FeedValue_l;
			cpData.Sensi = totalizeDialog1.SenValue;
			if (totalizeDialog1!=null) totalizeDialog1.Dispose();
			if (viewCroplist!=null) viewCroplist.Dispose();
			if (keyboardDial!=null) keyboardDial.Dispose();
			// Marks the operator as signed in and hides the button so nobody can log out during
			// counting; btMore_Click shows it again.
			btSignInOut.Text="Log Out";
			btSignInOut.Visible=false;
			// A background thread does not keep the process alive when the form closes; it is
			// started after a 100 ms pause.
			sendThread = new Thread(sendRoutine);
			sendThread.IsBackground = true;
			sendThread.Name = "Send Thread";
			
			Thread.Sleep(100);
			sendThread.Start();
			fCountMode = CountMode.TotalizedCounting;
			listControl();
			hideFirstItems();
			disablemenuItem();
			lblCountMode.Text="Totalize Count";
			tbFeedSpeed.Text = cpData.feedSpeed_h;  //displayed speed is high speed
			
			// The counter is zeroed and the valve closed first, then opened after a 50 ms pause so
			// the device gets the commands in order.
			mySerialCom.CloseValveAtCountAndZeroCounter(0);
			
			Thread.Sleep(50);
			mySerialCom.OpenValve();
			// cMode '0' creates a list row at once with source "S0001"; other modes wait for the
			// operator to type a source code into tbIDinput.
			if (cpData.cMode=='0')
			{
				iCurrentNo=1;
				sSourceId = "S0001";
				// Rows are numbered iTotal + 1; iTotal is raised below so the next row continues
				// the numbering.
				subItem = lstvList.Items.Add((iTotal + 1).ToString());
				subItem.SubItems.Add(sSourceId);
				subItem.SubItems.Add(cpData.Cropname);
				subItem.SubItems.Add("");
				subItem.SubItems.Add("");
				subItem.SubItems.Add("");
				setCounter("0");
				// Red marks a row not yet saved; btMore_Click turns it green and checks it when
				// the count is kept.
				subItem.BackColor = Color.Red;
				setDone(false);
				iDone =false;
				btStart.Visible=true;
				btStart.Text="Start";
				btStart.Focus();
				iTotal=iTotal+1;
				iBatchNo = 0;
			}
			else  // user been defined
			{
				Controls.Add(lblID);
				Controls.Add(tbIDinput);
				setlblIDVH(true);
				lblID.Text="Source Code:";
				btStart.Text="Pause";
				setSampleState("Waiting...",origColor);
				btStart.Hide();
				FocusID();
			}
		}
		
		
		#endregion
		#region mode of batch count
		
		// batch counter dialog
		void Batch_Click(object sender, System.EventArgs e)
		{
			Croplist viewCroplist = null;
			bool bAccepted = false;
			while (true)
			{
				if (btSignInOut.Text=="Log In")
				{
					keyboardDial = new Keyboard();
					keyboardDial.lblEntry.Text="Operator:";
					if (keyboardDial.ShowDialog() != DialogResult.OK)
					{
						if (keyboardDial!=null) keyboardDial.Dispose();
						return ;
					}
					else 
					{
						cropData.Operator_Name = keyboardDial.textBoxNum;
						if (cropData.Operator_Name.Length > 0)
						{
							operatorIDToolStripMenuItem.Text="Operator: "+cropData.Operator_Name;
							operatorIDToolStripMenuItem.Visible=true;
						}
						else
						{
							cropData.Operator_Name="001";	
							operatorIDToolStripMenuItem.Text="Operator: "+cropData.Operator_Name;
							operatorIDToolStripMenuItem.Visible=true;
						}
					}
				}
				// Batch mode uses Croplist(1) and acts on its iFlag string instead of a
				// DialogResult: "Back" leaves, "storePrm" accepts the stored parameters without
				// the settings dialog.
				viewCroplist=new Croplist(1);
				viewCroplist.setCropPara(cpData);
				viewCroplist.ShowDialog();
				
				if (viewCroplist.iFlag!="Back")
				{
					do
					{
						if (viewCroplist.iFlag=="storePrm")
						{
							bAccepted = true;
							break;
						}
						totalizeDialog1 = new TOTATLIZEDIAL1();
						totalizeDialog1.setCropPara(cpData,1);
						if (totalizeDialog1.ShowDialog(this) != DialogResult.Cancel)
						{  // if not Cancel, jump out from the while
							bAccepted = true;
							break;
						}
						else
						{ if (viewCroplist!=null) viewCroplist.Dispose();
						  if (totalizeDialog1 != null) totalizeDialog1.Dispose();
							viewCroplist=new Croplist(1);
							viewCroplist.setCropPara(cpData);
							viewCroplist.ShowDialog();
						}
					} while (viewCroplist.iFlag!="Back");
				}
				if (bAccepted) break;
				if (viewCroplist!=null) viewCroplist.Dispose();
				if (keyboardDial!=null) keyboardDial.Dispose();
				if (btSignInOut.Text!="Log In")
				{
					return;
				}
				operatorIDToolStripMenuItem.Text="Operator: ";							
				operatorIDToolStripMenuItem.Visible=false;
				cropData.Operator_Name="";
			}

			// After "storePrm" no settings dialog was shown in this call, so the speeds and
			// sensitivity already in cpData are kept.
			if (viewCroplist.iFlag!="storePrm")
			{
			cpData.feedSpeed_h = totalizeDialog1.FeedValue_h;
			cpData.feedSpeed_l = totalizeDialog1.FeedValue_l;
			cpData.Sensi = totalizeDialog1.SenValue;
			if (totalizeDialog1!=null) totalizeDialog1.Dispose();
			}
			btSignInOut.Text="Log Out";
			btSignInOut.Visible=false;
			
			// The crop's close delay is sent to the device before counting starts.
			mySerialCom.SetCloseDelay(cpData.iDelaytime);
			// More than one batch per source selects MultiBatchCounting; 1 or less selects
			// SingleBatchCounting.
			if (cpData.iBacNo>1)
			{
				fCountMode = CountMode.MultiBatchCounting;
			}
			else
			{
				fCountMode = CountMode.SingleBatchCounting;
			}
			lblCountMode.Text="Batch Mode";
			
			setSampleState("Waiting...", origColor);
			newCount = 0;
			oldCount = 0;
			
			// A new SingleBatch is made for each run; in cMode '0' its SourceID is set below.
			singleBatch1 = new SingleBatch();
			
			tbFeedSpeed.Text = cpData.feedSpeed_h;  //displayed speed is high speed
			
			sendThread = new Thread(sendRoutine);
			sendThread.IsBackground = true;
			sendThread.Name = "Send Thread";
			
			Thread.Sleep(100);
			sendThread.Start();
			disablemenuItem();
			if (!btDump.Enabled)
			{
				btDump.Enabled = true;
			}
			// Modes '1' and '2' wait for a typed source code with batch and packet shown as 1;
			// mode '0' makes its own source ID and starts batchCount at once.
			if (cpData.cMode=='1' || cpData.cMode=='2')
			{
				
				listControl();
				hideFirstItems();
				btNext.Hide();
				setIDLabel("Source Code:");
				lblID.Enabled = true;
				lblID.Visible = true;
				setBatchNo("1");
				setPacketNo("1");
				setCounter("0");
				tbIDinput.Visible = true;
				FocusID();
			}
			else if (cpData.cMode=='0')
			{
				subItem = lstvList.Items.Add((iTotal + 1).ToString());
				lstvList.EnsureVisible(iTotal);
				// Example: with iTotal 4 the new row is "5" with source "B05"; with iTotal 12 it
				// is "B013", since the number is appended after "B0" unpadded.
				cpData.SourceID = "B0" + (iTotal + 1);  //default source ID = B0N
				subItem.SubItems.Add(cpData.SourceID);
				lblPacketNo.Text = "1";
				lblBatchNo.Text = "1";
				setCounter("0");
				singleBatch1.SourceID = cpData.SourceID;
				listControl();
				hideFirstItems();
				btNext.Visible = true;
				batchCount();
				// btNext stays disabled unless batchCount has already set iDone.
				if (!iDone)
				{
					btNext.Enabled = false;
				}
			}
			// The valve is opened only if it is closed, so an open valve gets no second command.
			if (mySerialCom.ValveState == EvlopeValve.CLOSED)
			{
				mySerialCom.OpenValve();
			}
		}
		
		#endregion
		
		// click and display board for speed

		void tbFeedSpeed_MouseClick(object sender, MouseEventArgs e)
		{
			// Without authorisation the entered code is stored in cropData.authoCode_input and
			// checked again; a wrong code shows a message and changes nothing.
			if (!cpData.isAutho())
			{
				authoDialog keyEdit = new authoDialog();
				if (DialogResult.OK == keyEdit.ShowDialog())
				{
					cropData.authoCode_input = keyEdit.authoCode;
					if (!cpData.isAutho())
					{
						Messageframe keyerrframe = new Messageframe("Wrong Authorized Code !");
						keyerrframe.ShowDialog();
					}
					else
					{
						digitkeyBoard.labelENTRY.Text = lblFeedSpeed.Text;
						digitkeyBoard.iupLimit = 250;
						digitkeyBoard.ilowLimit = 0;
						digitkeyBoard.isFirstPress = true;
						if (digitkeyBoard.ShowDialog(this) == DialogResult.OK)
						{
							// In this branch feedSpeed_l is first taken from the speed still
							// displayed, by integer division: a display of 90 gives "30", 100
							// gives "33".
							cpData.feedSpeed_l = ((int.Parse(tbFeedSpeed.Text)) / 3).ToString();
							// Only entries above 2 are applied, although the keypad accepts 0 to
							// 250; an entry of 2 is rejected.
							if (int.Parse(digitkeyBoard.textBoxNum)>2)
							{
								if (isfeedRun())
								{
									// While the feeder runs, the new speed is sent and kept only
									// if the device answers within one of the request: asking for
									// 120 accepts 119 to 121.
									int iSpeed=mySerialCom.SetSpeed(digitkeyBoard.textBoxNum);
									if ((iSpeed<=(int.Parse(digitkeyBoard.textBoxNum)+1))&&(iSpeed>=(int.Parse(digitkeyBoard.textBoxNum)-1)))
									{
										cpData.feedSpeed_h = digitkeyBoard.textBoxNum;  //save the speed setting in right arg
										tbFeedSpeed.Text = cpData.feedSpeed_h;
										cpData.feedSpeed_l = ((int.Parse(tbFeedSpeed.Text)) / 3).ToString();
									}
									else
									{
										Messageframe keyerrframe = new Messageframe("Speed setting failure !");
										keyerrframe.ShowDialog();
									}
								}
								else  //while isRun ==false
								{
									// With the feeder stopped the value is only stored and shown;
									// nothing is sent to the device here.
									cpData.feedSpeed_h = digitkeyBoard.textBoxNum;  //save the speed setting in right arg
									tbFeedSpeed.Text = digitkeyBoard.textBoxNum;
								}
							}
							else
							{
								Messageframe keyerrframe = new Messageframe("Input less than 2 is invalid !");
								keyerrframe.ShowDialog();
							}
						}
						tbIDinput.Focus();
					}
				}
				
			}
			else
			{
				digitkeyBoard.labelENTRY.Text = lblFeedSpeed.Text;
				digitkeyBoard.iupLimit = 250;
				digitkeyBoard.ilowLimit = 0;
				digitkeyBoard.isFirstPress = true;
				if (digitkeyBoard.ShowDialog(this) == DialogResult.OK)
				{
					if (int.Parse(digitkeyBoard.textBoxNum)>2)
					{
						if (isfeedRun())
						{
							int iSpeed=mySerialCom.SetSpeed(digitkeyBoard.textBoxNum);
							if ((iSpeed<=(int.Parse(digitkeyBoard.textBoxNum)+1))&&(iSpeed>=(int.Parse(digitkeyBoard.textBoxNum)-1)))
							{
								cpData.feedSpeed_h = digitkeyBoard.textBoxNum;  //save the speed setting in right arg
								tbFeedSpeed.Text = cpData.feedSpeed_h;
								cpData.feedSpeed_l = ((int.Parse(tbFeedSpeed.Text)) / 3).ToString();
							}
							else
							{
								Messageframe keyerrframe = new Messageframe("Speed setting failure !");
								keyerrframe.ShowDialog();
							}
						}
						else
						{
							cpData.feedSpeed_h = digitkeyBoard.textBoxNum;  //save the speed setting in right arg
							tbFeedSpeed.Text =cpData.feedSpeed_h;
							// After a change while the feeder is stopped, bFeedAdjust set clears
							// iDone.
							if (bFeedAdjust)
							{  // if feed motor is not stopped....
								iDone=false;
							}
						}
					}
					else
					{
						Messageframe keyerrframe = new Messageframe("Input less than 2 is invalid !");
						keyerrframe.ShowDialog();						
					}
				}
				tbIDinput.Focus();
				
			}
		}
		// speed turn to desc, view only
		void btDecrease_Click(object sender, System.EventArgs e)
		{
			if (cpData.isAutho())
			{
				// The displayed speed drops by one and is sent through setFeedSpeed only if the
				// device reports a speed above 0; cpData.feedSpeed_h is not changed here. At 0 a
				// message is shown and the display stays.
				int ivalue = int.Parse(tbFeedSpeed.Text) - 1;
				if (ivalue < 0)
				{
					Messageframe kerrFrame = new Messageframe("Minimum valve is 0 !");
					kerrFrame.ShowDialog();
				}
				else
				{
					tbFeedSpeed.Text = ivalue.ToString();
					if (mySerialCom.GetSpeed() > 0)
					{
						setFeedSpeed(tbFeedSpeed.Text);
						
					}
				}
			}
			else
			{
				authoDialog keyEdit = new authoDialog();
				if (DialogResult.OK == keyEdit.ShowDialog())
				{
					cropData.authoCode_input = keyEdit.authoCode;
					if (cpData.isAutho())
					{
						int ivalue = int.Parse(tbFeedSpeed.Text) - 1;
						if (ivalue < 0)
						{
							Messageframe kerrFrame = new Messageframe("Minimum valve is 0 !");
							kerrFrame.ShowDialog();
						}
						else
						{
							tbFeedSpeed.Text = ivalue.ToString();
							if (mySerialCom.GetSpeed() > 0)
							{
								setFeedSpeed(tbFeedSpeed.Text);
								
							}
						}
					}
				}
			}
		}
		// speed turn to asc view only
		void btIncrease_Click(object sender, System.EventArgs e)
		{
			if (cpData.isAutho())
			{
				// The upper bound of 250 matches the keypad limit used in tbFeedSpeed_MouseClick.
				int ivalue = int.Parse(tbFeedSpeed.Text) + 1;
				if (ivalue > 250)
				{
					Messageframe kerrFrame = new Messageframe("Maximum value is 250 !");
					kerrFrame.ShowDialog();
				}
				else
				{
					tbFeedSpeed.Text = ivalue.ToString();
					if (mySerialCom.GetSpeed() > 0)
					{
						setFeedSpeed(tbFeedSpeed.Text);
						
					}
				}
			}
			else
			{
				authoDialog keyEdit = new authoDialog();
				if (DialogResult.OK == keyEdit.ShowDialog())
				{
					cropData.authoCode_input = keyEdit.authoCode;
					if (cpData.isAutho())
					{
						int ivalue = int.Parse(tbFeedSpeed.Text) + 1;
						if (ivalue > 250)
						{
							Messageframe kerrFrame = new Messageframe("Maximum value is 250 !");
							kerrFrame.ShowDialog();
						}
						else
						{
							tbFeedSpeed.Text = ivalue.ToString();
							if (mySerialCom.GetSpeed() > 0)
							{
								setFeedSpeed(tbFeedSpeed.Text);
								
							}
						}
					}
				}
			}
		}
		// edit crop paramaters
		void editSeedParaToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// The dialog gets the table size, selected row and parameter rows. When its iFlag is
			// true the edited rows and size are copied back and written to SeedPara_TS.txt;
			// otherwise only the selection changes. On OK the delay time always comes from column
			// 3 of the selected row.
			CropParafile cmList = new CropParafile(cpData);
			cmList.ReciverData(cpData.m_iSize, cpData.iSelected ,cpData.cropParam);
			if (cmList.ShowDialog(this) == DialogResult.OK)
			{
				if (cmList.iFlag)
				{
					cpData.iSelected = cmList.iCurrent;
					cpData.cropStatus = true;
					for (int i = 0; i < cmList.iSize; i++)
					{
						cpData.cropParam[i] = cmList.cropPara[i];
					}
					cpData.m_iSize = cmList.iSize;
					cpData.writeCropFile(cropData.Path_File + "\\SeedPara_TS.txt" ,0);
				}
				else
				{
					cpData.iSelected = cmList.iCurrent;
					cpData.cropStatus = false;
				}
				cpData.iDelaytime = int.Parse(cpData.cropParam[cpData.iSelected][3]);
			}
		}
		
		void ID_bnCOUNTERSTATE_Click(object sender, System.EventArgs e)
		{
			// iDone is set before the dialog opens, and the speed is set to "0" afterwards
			// whatever the dialog returns; envelopeState is always reported as "Closed".
			iDone=true;
			CounterState cstate = new CounterState(cpData,mySerialCom);
			
			cstate.delayTime = cpData.iDelaytime.ToString();
			
			int iSpeed = mySerialCom.GetSpeed();
			cstate.envelopeState = "Closed";
			cstate.turntableSpeed = iSpeed.ToString();
			if (mySerialCom.ValveState == EvlopeValve.CLOSED)
				cstate.valveState = "Closed";
			else
				cstate.valveState = "Opened";
			if (cstate.ShowDialog() == DialogResult.OK)
			{
				cstate.iFlag=false;
				// A new delay is taken only on OK, parsed from the dialog text, stored in cpData
				// and sent to the device.
				cpData.iDelaytime = int.Parse(cstate.delayTime);
				mySerialCom.SetCloseDelay(cpData.iDelaytime);
			}
			else
			{
				cstate.iFlag=false;
			}
			mySerialCom.SetSpeed("0");
			cstate.Dispose();
		}
		void btMore_Click(object sender, System.EventArgs e)
		{
			bool iDbtn=true;
			moreButton frmMore = new moreButton(cpData); //calling more dialog
			
			
			// The code passed to the dialog is 48 in totalize mode or when btDone is disabled, and
			// 49 when btDone is enabled in a batch mode.
			if (fCountMode == CountMode.TotalizedCounting)
			{
				frmMore.setPara(mySerialCom, 48) ;
			}
			else if (btDone.Enabled == iDbtn)
			{
				frmMore.setPara(mySerialCom, 49) ;
			}
			else
			{
				frmMore.setPara(mySerialCom, 48) ;
			}		
			frmMore.valueZer = lblCountNo.Text;    //read counter value
			frmMore.valveState(mySerialCom.ValveState);
			frmMore.ShowDialog(this);
			
			//decide after calling the more dialog
			if ((frmMore.iFlag))
			{
				// frmMore.iFlag set means the run ends. With unsaved data the user chooses: No
				// discards the count (valve opened, counter, speed and iTotal reset, writeCount
				// called); Yes records what was counted and calls saveEfile. Any other answer
				// skips both, but the form still returns to the main view below.
				if (!iFile_Save)
				{
					DialogResult drslt=new Messageframe("Data Has not been saved !","Do you want to save ?").ShowDialog();
					if (drslt==DialogResult.No)
					{
						iDone = true;
						if (mySerialCom.ValveState == EvlopeValve.CLOSED)
						{
							mySerialCom.OpenValve();
						}
						mySerialCom.SetCount(0);
						lblCountNo.Text = "0";
						mySerialCom.SetSpeed("0");
						writeCount();
						iTotal = 0;
					}
					else if (drslt==DialogResult.Yes)
					{
						iDone = true;
						if (mySerialCom.GetSpeed() != 0)
						{
							setFeedSpeed("0");
							if(fCountMode==CountMode.TotalizedCounting)
							{
								// Totalize mode: the count goes into column 4, the row turns green
								// and checked, and the remainder is stored with the source ID from
								// column 1 and the current time.
								subItem.SubItems[4].Text= lblCountNo.Text;
								subItem.BackColor = Color.Green;  //Green=>checked list=>send data to router
								subItem.Checked=true;
								cpData.Inventory=lblCountNo.Text;
								DateTime dt = DateTime.Now;
								cpData.storeRemainder(subItem.SubItems[1].Text,dt);
							}
							else
							{ // while btNext has been pushed
								// Batch mode: packet and count are appended after "/" to columns 3
								// and 4 of the first row, which is marked "inComplete" and
								// "Empty".
								subItemFirst.SubItems[3].Text+="/"+lblPacketNo.Text;
								subItemFirst.SubItems[4].Text+="/"+lblCountNo.Text;
								subItemFirst.SubItems[6].Text="inComplete";
								subItemFirst.SubItems[8].Text="Empty";
								subItemFirst.Checked=true;
								cpData.Inventory="Empty";
							}
						}
						
						// Checked after the stop above, so a feeder just stopped there also passes
						// when the sample state reads "Sample Ready !".
						if (mySerialCom.GetSpeed()==0 & lblSampleState.Text=="Sample Ready !")
						{   //while the lblCountNo before overweight !
							subItemFirst.SubItems[6].Text="inComplete";
							subItemFirst.SubItems[8].Text="Empty";
							subItemFirst.Checked=true;
							cpData.Inventory="Empty";
						}
						if (mySerialCom.ValveState == EvlopeValve.CLOSED)
						{
							mySerialCom.OpenValve();
						}
						mySerialCom.SetCount(0);
						lblCountNo.Text = "0";
						saveEfile();
					}
				}
				else
				{
					iDone = true;
					if (mySerialCom.ValveState == EvlopeValve.CLOSED)
					{
						mySerialCom.OpenValve();
					}
					mySerialCom.SetCount(0);
					lblCountNo.Text = "0";
					mySerialCom.SetSpeed("0");				
				}
				backtoMainform();
				// The dialog's iLogFlag false also signs the operator out; the sign-in button is
				// shown again either way and iCodeinput_Flag goes back to 0.
				if (!frmMore.iLogFlag)
				{  //logout
					operatorIDToolStripMenuItem.Text="";
					operatorIDToolStripMenuItem.Visible=false;
					btSignInOut.Text="Log In";
					cropData.Operator_Name="";
				}
				btSignInOut.Visible=true;
				iCodeinput_Flag =0;
			}
			else
			{
				// When the run continues, totalize mode takes the counter value back from the
				// dialog, where it may have been changed.
				if (fCountMode == CountMode.TotalizedCounting)
				{
					setCounter(frmMore.valueZer);
				}
				FocusID();
			}
			frmMore.Dispose();
		}
		#region exit routine
		void btExit_Click(object sender, System.EventArgs e)
		{
			
			// Stops the feeder, marks the run done and clears lbConnect.
			setFeedSpeed("0");
			iDone = true;
			lbConnect=false;
		}
		// exit to desktop
		void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			
			// Closing the program requires the admin code in cropData.authoAdmin; ExittoDesk is
			// set before Close so closing handlers can read it.
			authoDialog keyEdit = new authoDialog();
			if (DialogResult.OK == keyEdit.ShowDialog())
			{
				if (keyEdit.authoCode == cropData.authoAdmin)
				{
					ExittoDesk = true;
					this.Close();
				}
				else
				{
					ExittoDesk = false;
					Messageframe kerrFrame = new Messageframe("Wrong password, try again !");
					kerrFrame.ShowDialog();
				}
			}
		}
		#endregion
	}
}
