/*
 * Manages batch counting on the form: collecting packet details into list rows, starting a count,
 * ending samples by dump or abandonment, loading prepared rows from a workbook, saving checked
 * rows, and returning to the idle layout. The methods share the form's counters. iTotal is the
 * number of rows in lstvList, iBatchNo is the number of rows in the current batch, subBatchNo is
 * the size of the sub-batch being counted, iCurbatch holds the current batch's row numbers, and
 * iCountBatch holds how many of them are finished. Rows are first added by batchCount,
 * preArrangeID or openEFile; counting then starts from iCurbatch[0] through getNextItem. Dump or
 * noSubstitute ends a sample, and backtoMainform or backtoMainform_remote zeroes the counters.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;

namespace ZendaRio
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Shows singleBatch1 repeatedly to fill one batch of rows. subItem is the open row that
		/// receives the dialog's fields, and cpData takes the first row's values. If at least one
		/// row was entered, the method then switches the form into single or multiple batch
		/// counting.
		/// </summary>
		protected void batchCount()
		{
			int rowsLeft;
			int batchSize;
			int rowNumber;
			int total;
			int batchNo;
			DialogResult RvalNext;
			// The loop repeats as long as the dialog closes with iNext set, and each pass fills
			// one more row.
			do
			{
				cropData cropData = cpData;
				// In mode '0' the packet ID is generated from the batch count; for example, with
				// iBatchNo 2 it becomes "P03".
				if (cropData.cMode == '0')
				{
					singleBatch1.PacketID = "P0" + (iBatchNo + 1);
				}
				else
				{
					// When PacketBarcode[0] is zero, no packet barcode is scanned, so the ID is
					// generated from iTotal and the field is locked.
					if (cropData.PacketBarcode[0] == 0)
					{
						singleBatch1.tbPacketID.Enabled = false;
						singleBatch1.tbPacketID.Text = "P0" + (iTotal + 1);
						singleBatch1.tbPacketNo.Focus();
					}
					else
					{
						singleBatch1.tbPacketID.Enabled = true;
						singleBatch1.tbPacketID.Focus();
					}
				}
				RvalNext = singleBatch1.ShowDialog(this);
				if (RvalNext == DialogResult.OK)
				{
					// Only the first row of a batch copies its values into cpData and is coloured
					// red; later rows keep cpData unchanged and are coloured BlueViolet.
					if (iBatchNo == 0)
					{
						cpData.PacketID = singleBatch1.PacketID;
						cpData.PacketNo = singleBatch1.PacketNo;
						cpData.NoperPacket = singleBatch1.NoPacket;
						cpData.Location = singleBatch1.Location;
						cpData.Remark = singleBatch1.Remark;
						cpData.Substitute = "";
						cpData.Inventory = "";
						subItem.SubItems.Add(cpData.PacketID);
						subItem.SubItems.Add(cpData.PacketNo);
						subItem.SubItems.Add(cpData.NoperPacket);
						subItem.SubItems.Add(cpData.Location);
						subItem.SubItems.Add(cpData.Remark);
						subItem.SubItems.Add(cpData.Substitute);
						subItem.SubItems.Add(cpData.Inventory);
						subItem.BackColor = Color.Red;
						iBatchNo = 1;
						lstvList.Update();
					}
					else
					{
						subItem.SubItems.Add(singleBatch1.PacketID);
						subItem.SubItems.Add(singleBatch1.PacketNo);
						subItem.SubItems.Add(singleBatch1.NoPacket);
						subItem.SubItems.Add(singleBatch1.Location);
						subItem.SubItems.Add(singleBatch1.Remark);
						subItem.SubItems.Add(cpData.Substitute);
						subItem.SubItems.Add(cpData.Inventory);
						subItem.BackColor = Color.BlueViolet;
						lstvList.Update();
						iBatchNo++;
					}
					// iTotal counts completed rows, so an OK adds one row to the list total.
					iTotal++;
				}
				else
				{
					// A Cancel without Next discards the whole batch. For example, with iTotal 5
					// and iBatchNo 2, index 3 is removed three times: the batch's two rows and
					// then the open row, which leaves iTotal 3 and iBatchNo 0.
					if (RvalNext == DialogResult.Cancel && !singleBatch1.iNext)
					{
						rowsLeft = iBatchNo;
						if (rowsLeft > 0)
						{
							do
							{
								// Each pass removes the lowest remaining row of the batch. The
								// rows above it shift down one index, so the same position is
								// removed again on the next pass.
								lstvList.Items.RemoveAt(iTotal - rowsLeft);
								total = iTotal;
								if (total > 0)
								{
									iTotal = total - 1;
								}
								batchNo = iBatchNo;
								if (batchNo > 0)
								{
									iBatchNo = batchNo - 1;
								}
								if (cpData.SourceBarcode[0] > 0)
								{
									FocusID();
								}
								rowsLeft = iBatchNo;
							}
							while (rowsLeft > 0);
						}
						// This removes the open row, which subItem created but never filled.
						lstvList.Items.RemoveAt(iTotal - iBatchNo);
					}
				}
				// Next completes the open row and immediately starts a new one, so the dialog
				// reopens on a fresh row.
				if (singleBatch1.iNext)
				{
					if (iBatchNo == 0)
					{
						cpData.PacketID = singleBatch1.PacketID;
						cpData.PacketNo = singleBatch1.PacketNo;
						cpData.NoperPacket = singleBatch1.NoPacket;
						cpData.Location = singleBatch1.Location;
						cpData.Remark = singleBatch1.Remark;
						cpData.Substitute = "";
						cpData.Inventory = "";
					}
					subItem.SubItems.Add(singleBatch1.PacketID);
					subItem.SubItems.Add(singleBatch1.PacketNo);
					subItem.SubItems.Add(singleBatch1.NoPacket);
					subItem.SubItems.Add(singleBatch1.Location);
					subItem.SubItems.Add(singleBatch1.Remark);
					subItem.SubItems.Add(cpData.Substitute);
					subItem.SubItems.Add(cpData.Inventory);
					subItem.BackColor = Color.BlueViolet;
					lstvList.Update();
					lstvList.EnsureVisible(iTotal);
					cpData.myPackAl.Add(singleBatch1.PacketID);
					// This increments iTotal, and the new row is numbered one higher still. For
					// example, with iTotal 4, iTotal becomes 5 and the new row is labelled "6".
					rowNumber = iTotal + 1;
					iTotal = rowNumber;
					rowNumber++;
					subItem = lstvList.Items.Add(rowNumber.ToString());
					if (cpData.cMode == '0')
					{
						// In mode '0' the source ID is generated for the new row; with iTotal 5 it
						// is "B06".
						cpData.SourceID = "B0" + (iTotal + 1);
					}
					subItem.SubItems.Add(cpData.SourceID);
					iBatchNo++;
					singleBatch1.tbPacketID.Text = "";
					singleBatch1.tbPacketNo.Text = "";
					singleBatch1.tbNoPerPacket.Text = "";
					singleBatch1.tbLocation.Text = "";
					singleBatch1.tbRemark.Text = "";
					cpData.Substitute = "";
					cpData.Inventory = "";
					singleBatch1.tbSourceID.Text = cpData.SourceID;
					tbIDinput.Enabled = false;
				}
			}
			while (singleBatch1.iNext);
			// subBatchNo is derived from the source ID in column 1 of the last open row.
			subBatchNo = getsubBatchNo(subItem.SubItems[1].Text);
			batchSize = iBatchNo;
			// An empty batch starts nothing and only re-enables Next.
			if (batchSize > 0)
			{
				if(batchSize == 1)
                {
					fCountMode = CountMode.SingleBatchCounting;
					lblCountMode.Text = "SingleBatch Mode";
				}
				else
                {
					fCountMode = CountMode.MultiBatchCounting;
					lblCountMode.Text = "MultipleBatch Mode";
				}
				if (mySerialCom.ValveState == EvlopeValve.CLOSED)
				{
					mySerialCom.OpenValve();
				}
				// Counting starts at the batch's first row, which getNextItem makes subItemFirst.
				getNextItem(iCurbatch[0]);
				subItemFirst.BackColor = Color.Red;
				cpData.PacketNo = subItemFirst.SubItems[3].Text;
				ListViewItem.ListViewSubItem listViewSubItem = subItemFirst.SubItems[3];
				// Appends the packet ordinal to the packet column; for example, "10" becomes "10|
				// 1".
				listViewSubItem.Text = listViewSubItem.Text + "| " + 1;
				subItemFirst.EnsureVisible();
				adjustSpeed();
				tbIDinput.Enabled = false;
				setDone(true);
				setDump(false);
				mySerialCom.SetCount(0);
				setCounter("0");
				setSampleState("Counting...", Color.Green);
				if (cpData.cMode == '0')
				{
					setinputVH(false);
				}
				Thread.Sleep(100);
				setFeedSpeedenable(false);
				iDone = false;
				setFeedSpeed(cpData.feedSpeed_h);
				int.Parse(cpData.feedSpeed_h);
				// Clearing iFile_Save marks the new counts as unsaved, so saveEfile will offer to
				// save them.
				iFile_Save = false;
			}
			else
			{
				btNext.Enabled = true;
			}
		}

		/// <summary>
		/// Stops feeding and shows str in red. In the default branch, the current sub-batch is
		/// added to iCountBatch and the Done and Dump controls are reset. The mode in force before
		/// the call is kept in oldfCountMode, and the form always ends in CountMode.DumpMode.
		/// </summary>
		protected void Dump(string str)
		{
			switch (fCountMode)
			{
				case CountMode.RemoteTotalize:
				case CountMode.Idle:
					Serialport_com3.eCommand = "";
					break;
				case CountMode.RemoteMultiBatch:
				case CountMode.RemoteSingleBatch:
					Serialport_com3.eCommand = "";
					// In RemoteTotalize and Idle the sub-batch is not added to iCountBatch. In
					// RemoteMultiBatch and RemoteSingleBatch it is.
					iCountBatch += subBatchNo;
					break;
				default:
					if (cpData.cMode == '0')
					{
						setNext(false);
					}
					else
					{
						setinputVH(false);
					}
					setSaveas(F: false);
					setDone(false);
					iCountBatch += subBatchNo;
					setDump(false);
					iCodeinput_Flag = 0;
					break;
			}
			// oldfCountMode keeps the mode from before the dump; backtoMainform_remote reads it to
			// choose the next remote mode.
			oldfCountMode = fCountMode;
			setSampleState(str, Color.Red);
			setFeedSpeed("200");
			fCountMode = CountMode.DumpMode;
			oldCount = 0;
		}

		/// <summary>
		/// Puts the form into single or multiple batch counting and starts the feeder. It returns
		/// true only if the device reports a speed within one of feedSpeed_h. For example, with
		/// feedSpeed_h "50", a reply of 49, 50 or 51 passes and 52 fails.
		/// </summary>
		protected bool startCount_Batch(int packetNo)
		{
			if (iBatchNo == 1)
			{
				fCountMode = CountMode.SingleBatchCounting;
				lblCountMode.Text = "SingleBatch Mode";
				iBatchNo = 1;
			}
			else
			{
				fCountMode = CountMode.MultiBatchCounting;
				lblCountMode.Text = "MultipleBatch Mode";
			}
			iCurrentNo = 0;
			if (mySerialCom.ValveState == EvlopeValve.CLOSED)
			{
				mySerialCom.OpenValve();
			}
			// The valve close delay is sent to the device before counting begins.
			mySerialCom.SetCloseDelay(cpData.iDelaytime);
			getNextItem(iCurbatch[iCurrentNo]);
			subItemFirst.BackColor = Color.Red;
			tbIDinput.Enabled = false;
			setDone(true);
			setDump(false);
			setCounter("0");
			setSampleState("Counting...", Color.Green);
			oldCount = 0;
			iDone = false;
			iFile_Save = false;
			Thread.Sleep(50);
			int speed;
			// A feed speed box showing "0" is replaced with the stored speed so that the screen
			// matches the speed that is sent.
			if (tbFeedSpeed.Text == "0")
			{
				tbFeedSpeed.Text = cpData.feedSpeed_h;
			}
			speed = (mySerialCom.SetSpeed(cpData.feedSpeed_h));
			if (speed <= int.Parse(cpData.feedSpeed_h) + 1 && speed >= int.Parse(cpData.feedSpeed_h) - 1)
			{
				iFile_Save = false;
				return true;
			}
			new Messageframe(" Start failed !").ShowDialog();
			return false;
		}

		/// <summary>
		/// Fills the open row with cpData's prepared counts. In multiple batch mode it also adds
		/// the remaining rows of the batch and records their row numbers in iCurbatch.
		/// </summary>
		protected void preArrangeID(CountMode mode)
		{
			cpData.PacketID = "";
			subItem.SubItems.Add(cpData.PacketID);
			cpData.PacketNo = cpData.iPacNo.ToString();
			subItem.SubItems.Add(cpData.PacketNo);
			cpData.NoperPacket = cpData.iNoPac.ToString();
			subItem.SubItems.Add(cpData.NoperPacket);
			cpData.Location = "";
			subItem.SubItems.Add(cpData.Location);
			cpData.Remark = "";
			subItem.SubItems.Add(cpData.Remark);
			cpData.Substitute = "";
			subItem.SubItems.Add(cpData.Substitute);
			cpData.Inventory = "";
			subItem.SubItems.Add(cpData.Inventory);
			subItem.BackColor = Color.BlueViolet;
			int slot = 1;
			// With iTotal 3 and iBacNo 3, rows "5" and "6" are added, so iCurbatch[1] is 5 and
			// iCurbatch[2] is 6. After the totals update, iTotal is 6 and iCurbatch[0] is 4, which
			// is the open row.
			if (mode == CountMode.MultiBatchCounting)
			{
				int iBacNo = cpData.iBacNo;
				if (iBacNo > 1)
				{
					int total = iTotal;
					for (int i = total + 2; i <= total + iBacNo; i++)
					{
						ListViewItem listViewItem = lstvList.Items.Add(i.ToString());
						subItem = listViewItem;
						listViewItem.SubItems.Add(cpData.SourceID);
						cpData.PacketID = "";
						subItem.SubItems.Add(cpData.PacketID);
						cpData.PacketNo = cpData.iPacNo.ToString();
						subItem.SubItems.Add(cpData.PacketNo);
						cpData.NoperPacket = cpData.iNoPac.ToString();
						subItem.SubItems.Add(cpData.NoperPacket);
						subItem.SubItems.Add(cpData.Location);
						cpData.Remark = "";
						subItem.SubItems.Add(cpData.Remark);
						cpData.Substitute = "";
						subItem.SubItems.Add(cpData.Substitute);
						cpData.Inventory = "";
						subItem.SubItems.Add(cpData.Inventory);
						subItem.BackColor = Color.BlueViolet;
						// slot starts at 1 because iCurbatch[0] is set after the loop, from the
						// updated iTotal.
						iCurbatch[slot] = i;
						slot++;
					}
				}
			}
			int batchSize = cpData.iBacNo;
			iBatchNo = batchSize;
			subBatchNo = batchSize;
			iTotal += iBatchNo;
			// The batch's first row number is the new total minus the batch size plus one.
			iCurbatch[0] = iTotal - iBatchNo + 1;
		}

		/// <summary>
		/// Searches the first iNo rows of the current batch for an unchecked row whose column 2
		/// matches cpData.PacketID and whose column 1 matches PacketSID. On a match it loads that
		/// row's packet counts into cpData and returns 1; otherwise it returns 0.
		/// </summary>
		protected int FindpID(int iNo)
		{
			int result = 0;
			int i = 0;
			// The first row is always examined, even when iNo is 0 or less. subItemFirst is left
			// on the last row examined, whether or not it matched.
			while (true)
			{
				ListViewItem listViewItem = lstvList.FindItemWithText(iCurbatch[i].ToString());
				subItemFirst = listViewItem;
				if (cpData.PacketID == listViewItem.SubItems[2].Text && cpData.PacketSID == subItemFirst.SubItems[1].Text && !subItemFirst.Checked)
				{
					cpData.iPacNo = int.Parse(subItemFirst.SubItems[3].Text);
					cpData.iNoPac = int.Parse(subItemFirst.SubItems[4].Text);
					result = 1;
					break;
				}
				else if (++i >= iNo)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Appends the rows of a chosen workbook to the list, starting from the workbook's second
		/// row. It returns true only if the workbook's active sheet is named sheetName.
		/// </summary>
		protected bool openEFile(string sheetName)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.InitialDirectory = "c:\\Touch Screen Seed Counter\\Prepared file";
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				string fileName = openFileDialog.FileName;
				openFileDialog.Dispose();
				Excel.Workbook workbook = null;
				Excel.Worksheet worksheet = null;
				Excel.Application application = new Excel.ApplicationClass();
				workbook = application.Workbooks.Open(fileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
				worksheet = (Excel.Worksheet)application.ActiveSheet;
				// A sheet with a different name is closed without reading, and false is returned.
				if (worksheet.Name == sheetName)
				{
					Excel.Range usedRange = worksheet.UsedRange;
					int columnCount = usedRange.Columns.Count;
					int rowCount = usedRange.Rows.Count;
					// Pads each row so that the columns read plus the padding add up to nine
					// cells. With 5 columns read, lastPad is 3 and four empty cells are added.
					int lastPad = 8 - columnCount;
					for (int i = 2; i <= rowCount; i++)
					{
						// iTotal and iBatchNo both rise by one per row, so the labels count up
						// from iTotal - iBatchNo + 1. For example, starting from 0 and 0, the rows
						// are labelled 1, 2 and 3.
						subItem = lstvList.Items.Add((iTotal + (i - iBatchNo - 1)).ToString());
						for (int j = 1; j <= columnCount; j++)
						{
							// Cells start at 1, and an empty cell becomes an empty string.
							subItem.SubItems.Add(((worksheet.Cells[i, j] as Excel.Range).Value2 != null) ? (worksheet.Cells[i, j] as Excel.Range).Value2.ToString() : "");
						}
						for (int pad = lastPad; pad >= 0; pad--)
						{
							subItem.SubItems.Add("");
						}
						iBatchNo++;
						iTotal++;
					}
					workbook.Close(false, fileName, Type.Missing);
					application.Quit();
					usedRange = null;
					application = null;
					worksheet = null;
					return true;
				}
				workbook.Close(false, fileName, Type.Missing);
				application.Quit();
				workbook = null;
				application = null;
				worksheet = null;
				return false;
			}
			openFileDialog.Dispose();
			return false;
		}

		/// <summary>
		/// Asks where to save and writes the checked rows, but only when there are rows and the
		/// current counts are not yet saved. Cancelling the dialog writes nothing and shows no
		/// message.
		/// </summary>
		protected void saveEfile()
		{
			if (!iFile_Save && iTotal > 0)
			{
				int day = DateTime.Now.Day;
				int month = DateTime.Now.Month;
				int hour = DateTime.Now.Hour;
				int minute = DateTime.Now.Minute;
				// Parts of the name are not zero-padded; for example, 9:07 on March 5 gives
				// "S3597".
				string defaultName = "S" + month + day + hour + minute;
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.CheckFileExists = false;
				saveFileDialog.CreatePrompt = false;
				saveFileDialog.OverwritePrompt = true;
				saveFileDialog.FileName = defaultName;
				saveFileDialog.DefaultExt = "xlsx";
				saveFileDialog.Filter = "Excel file |*.xlsx| Excel file (*.xls)|*.xls|Text files (*.txt)|*.txt";
				saveFileDialog.InitialDirectory = "c:\\Touch Screen Seed Counter\\Counter Data";
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					string fileName = saveFileDialog.FileName;
					// Only a name ending in exactly "txt" is written as text, and every other
					// extension goes to saveExcelF.
					if (fileName.Substring(fileName.LastIndexOf('.') + 1) == "txt")
					{
						saveTextF(fileName);
					}
					else
					{
						saveExcelF(fileName);
					}
				}
			}
			else
			{
				new Messageframe("No data for saving or data has been saved !").ShowDialog();
			}
		}

		/// <summary>
		/// The titles of the list's columns, then each checked row, leaving out the row number
		/// column: the records saveTextF and saveExcelF write.
		/// </summary>
		protected System.Collections.Generic.List<string[]> savedRecords()
		{
			System.Collections.Generic.List<string[]> records = new System.Collections.Generic.List<string[]>();
			string[] fields = new string[lstvList.Columns.Count - 1];
			for (int i = 1; i < lstvList.Columns.Count; i++)
			{
				fields[i - 1] = lstvList.Columns[i].Text;
			}
			records.Add(fields);
			foreach (ListViewItem item in lstvList.Items)
			{
				if (item.Checked)
				{
					fields = new string[lstvList.Columns.Count - 1];
					for (int i = 1; i < lstvList.Columns.Count; i++)
					{
						fields[i - 1] = item.SubItems[i].Text;
					}
					records.Add(fields);
				}
			}
			return records;
		}

		/// <summary>
		/// Writes savedRecords to a text file, fields separated by ",\t" as in writeCount.
		/// </summary>
		protected void saveTextF(string path)
		{
			try
			{
				System.IO.StreamWriter sw = new System.IO.StreamWriter(path);
				foreach (string[] fields in savedRecords())
				{
					sw.WriteLine(string.Join(",\t", fields));
				}
				sw.Close();
				// The saved flag is set only after every record is written; on an exception it
				// stays false and a warning is shown.
				iFile_Save = true;
			}
			catch (Exception ex)
			{
				new Messageframe("Warning !", ex.Message, "File is not saved !").ShowDialog();
			}
		}

		/// <summary>
		/// Writes savedRecords to a workbook whose sheet "esc2" holds the titles in row 1 and the
		/// checked rows from row 2, the sheet Open Tested Sample reads.
		/// </summary>
		protected void saveExcelF(string path)
		{
			try
			{
				Excel.Application application = new Excel.ApplicationClass();
				Excel.Workbook workbook = application.Workbooks.Add(Type.Missing);
				Excel.Worksheet worksheet = (Excel.Worksheet)application.ActiveSheet;
				worksheet.Name = "esc2";
				System.Collections.Generic.List<string[]> records = savedRecords();
				for (int row = 0; row < records.Count; row++)
				{
					for (int i = 0; i < records[row].Length; i++)
					{
						// Worksheet cells start at 1, so record 0, which holds the titles, goes to
						// row 1.
						worksheet.Cells[row + 1, i + 1] = records[row][i];
					}
				}
				worksheet.SaveAs(path, 51, Type.Missing, Type.Missing, false, false, false, Type.Missing, Type.Missing, false);
				workbook.Close(false, Type.Missing, Type.Missing);
				application.Quit();
				iFile_Save = true;
			}
			catch (Exception ex)
			{
				new Messageframe("Warning !", ex.Message, "File is not saved !").ShowDialog();
			}
		}

		/// <summary>
		/// This and the other set… helpers call themselves again through Invoke when reached from a
		/// non-UI thread, so the control change always runs on the form's thread.
		/// </summary>
		protected void setNextVH(bool iF)
		{
			if (btNext.InvokeRequired)
			{
				Invoke(new setNextVHDelegate(setNextVH), new object[1] { iF });
			}
			else
			{
				btNext.Enabled = iF;
				btNext.Visible = iF;
			}
		}

		/// <summary>
		/// If the counting screen is still up, meaning iDone is false, it is torn down first. The
		/// closing label is then shown or hidden.
		/// </summary>
		protected void setClose(bool iF)
		{
			if (InvokeRequired)
			{
				Invoke(new setClosingDelegate(setClose), new object[1] { iF });
			}
			else
			{
				if (!iDone)
				{
					backtoMainform();
				}
				// The 200 ms sleep runs on the UI thread and blocks the form for that time.
				Thread.Sleep(200);
				hideFirstItems();
				lblClosing.Visible = iF;
			}
		}

		protected void setlblIDVH(bool iF)
		{
			if (lblID.InvokeRequired)
			{
				Invoke(new setlblIDVHDelegate(setlblIDVH), new object[1] { iF });
			}
			else
			{
				lblID.Enabled = iF;
				lblID.Visible = iF;
			}
		}

		protected void setinputVH(bool iF)
		{
			if (lblID.InvokeRequired)
			{
				Invoke(new setInputVHDelegate(setinputVH), new object[1] { iF });
			}
			else
			{
				tbIDinput.Enabled = iF;
				tbIDinput.Visible = iF;
			}
		}

		/// <summary>
		/// The menus locked depend on the mode. Only TotalizedCounting locks the count mode and
		/// substitute menus, only the batch modes lock the feed speed box, and every mode locks
		/// Exit.
		/// </summary>
		protected void disablemenuItem()
		{
			switch (fCountMode)
			{
				case CountMode.TotalizedCounting:
					menuBarcodeformat.Enabled = false;
					menuCountmode.Enabled = false;
					menuSubstitute.Enabled = false;
					saveToolStripMenuItem.Enabled = false;
					loadFileToolStripMenuItem.Enabled = false;
					break;
				case CountMode.PreArranged:
				case CountMode.MultiBatchCounting:
				case CountMode.SingleBatchCounting:
					menuBarcodeformat.Enabled = false;
					saveToolStripMenuItem.Enabled = false;
					loadFileToolStripMenuItem.Enabled = false;
					tbFeedSpeed.Enabled = false;
					break;
			}
			exitToolStripMenuItem.Enabled = false;
		}

		/// <summary>
		/// Barcode format and count mode stay disabled even here; every other item is re-enabled.
		/// </summary>
		protected void enablemenuItem()
		{
			menuBarcodeformat.Enabled = false;
			menuCountmode.Enabled = false;
			menuSubstitute.Enabled = true;
			saveToolStripMenuItem.Enabled = true;
			loadFileToolStripMenuItem.Enabled = true;
			exitToolStripMenuItem.Enabled = true;
			tbFeedSpeed.Enabled = true;
		}

		/// <summary>
		/// Leaves counting. It removes the list controls and rows, clears cpData's packet fields,
		/// zeroes the counters and returns the form to Idle.
		/// </summary>
		protected void backtoMainform()
		{
			iDone = true;
			listControlRemove();
			ShowFirstItems();
			enablemenuItem();
			deleteListitem();
			cpData.Location = "";
			cpData.Remark = "";
			cpData.NoperPacket = "";
			cpData.PacketNo = "";
			setCountmode();
			iTotal = 0;
			iCurrentNo = 0;
			iBatchNo = 0;
			subBatchNo = 0;
			// exitThread clears this flag before joining sendThread. Here the thread is not
			// joined: the form waits one second and then drops the reference.
			_sendContinue = false;
			Thread.Sleep(1000);
			sendThread = null;
			fCountMode = CountMode.Idle;
		}

		/// <summary>
		/// Resets after a remote run. A zero iFlag fully leaves remote mode and disposes the port,
		/// while a non-zero iFlag rebuilds the list for the other remote mode and keeps iTotal.
		/// </summary>
		protected void backtoMainform_remote(int iFlag)
		{
			if (InvokeRequired)
			{
				Invoke(new controlRemoveDelegate(backtoMainform_remote), new object[1] { iFlag });
			}
			else
			{
				// The mode is toggled. If the old mode was RemoteTotalize, removal runs as
				// RemoteTotalize and the form ends in RemoteMultiBatch; otherwise removal runs as
				// RemoteMultiBatch and the form ends in RemoteTotalize.
				if (iFlag != 0)
				{
					if (oldfCountMode == CountMode.RemoteTotalize)
					{
						fCountMode = CountMode.RemoteTotalize;
						oldfCountMode = CountMode.RemoteMultiBatch;
					}
					else
					{
						fCountMode = CountMode.RemoteMultiBatch;
						oldfCountMode = CountMode.RemoteTotalize;
					}
					listControlRemove_remote();
					fCountMode = oldfCountMode;
				}
				else
				{
					listControlRemove_remote();
				}
				cpData.Location = "";
				cpData.Remark = "";
				cpData.NoperPacket = "";
				cpData.PacketNo = "";
				setCountmode();
				iCurrentNo = 0;
				iBatchNo = 0;
				subBatchNo = 0;
				deleteListitem();
				// Only the full exit disposes Serialport_com3 and sets the fields to null, so
				// later checks for null see that the port is gone.
				if (iFlag == 0)
				{
					ShowFirstItems();
					enablemenuItem();
					_sendContinue = false;
					if (Serialport_com3 != null)
					{
						Serialport_com3.Dispose();
					}
					Serialport_com3 = null;
					fCountMode = CountMode.Idle;
					iTotal = 0;
				}
				else
				{
					listControl();
					hideFirstItems();
					disablemenuItem();
				}
			}
		}

		protected void setSaveas(bool F)
		{
			if (menuStrip1.InvokeRequired)
			{
				Invoke(new setSaveasDelegate(setSaveas), new object[1] { F });
			}
			else
			{
				saveToolStripMenuItem.Enabled = F;
			}
		}

		/// <summary>
		/// Stops both worker threads by clearing their flags and waiting for each to finish.
		/// sendThread and powerThread must already exist.
		/// </summary>
		protected void exitThread()
		{
			_sendContinue = false;
			sendThread.Join();
			bPowerFlag = false;
			powerThread.Join();
		}

		/// <summary>
		/// Starts new send and power threads to replace the ones exitThread stopped.
		/// </summary>
		protected void reStartThread()
		{
			sendThread = new Thread(sendRoutine);
			sendThread.Name = "Send Thread";
			sendThread.Start();
			Thread.Sleep(100);
			powerThread = new Thread(powerHandler);
			Thread.Sleep(100);
			// bPowerFlag is set before Start, the reverse of exitThread, which clears it before
			// Join.
			bPowerFlag = true;
			powerThread.SetApartmentState(ApartmentState.STA);
			powerThread.Priority = ThreadPriority.BelowNormal;
			powerThread.Start();
		}

		/// <summary>
		/// Any cMode other than '0', '1' or '2' leaves the label unchanged.
		/// </summary>
		protected void setCountmode()
		{
			switch (cpData.cMode)
			{
				case '0':
					lblCountMode.Text = "Count Mode 0:No sample code input required ";
					break;
				case '1':
					lblCountMode.Text = "Count Mode 1:Sample code input required, no Packet code check";
					break;
				case '2':
					lblCountMode.Text = "Count Mode 2:Sample code input and check Packet code required";
					break;
			}
		}

		/// <summary>
		/// Abandons the current packet when no substitute is available. It records the partial
		/// count on subItemFirst, marks the rest of the sub-batch as abandoned, and moves on to the
		/// next sub-batch or to the end of the batch.
		/// </summary>
		protected void noSubstitute()
		{
			subItemFirst.SubItems[3].Text += "| " + lblPacketNo.Text;
			subItemFirst.SubItems[4].Text += "| " + lblCountNo.Text;
			subItemFirst.SubItems[6].Text = "inComplete";
			subItemFirst.SubItems[8].Text = "Empty";
			cpData.Inventory = "Empty";
			DateTime now = DateTime.Now;
			cpData.storeRemainder(subItemFirst.SubItems[1].Text, now);
			subItemFirst.BackColor = Color.Purple;
			subItemFirst.Checked = true;
			// Loops over the packets from row iCurbatch[0]+iCurrentNo on; with subBatchNo 4 and
			// iCurrentNo 1, the rows at iCurbatch[0]+1 through +3. Checked rows, the current one
			// and those already counted, keep their records.
			for (int i = 0; i < subBatchNo - iCurrentNo; i++)
			{
				ListViewItem listViewItem = lstvList.FindItemWithText((iCurbatch[0] + iCurrentNo + i).ToString());
				if (listViewItem.Checked)
				{
					continue;
				}
				subItemFirst = listViewItem;
				listViewItem.Checked = true;
				subItemFirst.SubItems[6].Text = "Abandon count";
				subItemFirst.SubItems[7].Text = "No subsitute";
				cpData.Inventory = "Empty";
			}
			setSampleState("Waiting...", origColor);
			iCurrentNo++;
			iDone = true;
			oldCount = (newCount = 0);
			int subBatch = subBatchNo;
			int batchNo;
			// The batch is finished when iCountBatch reaches iBatchNo. For example, with iBatchNo
			// 6, subBatchNo 3 and iCountBatch 3, the total becomes 6 and the batch ends. A
			// sub-batch as large as the batch ends it at once.
			if (subBatch < (batchNo = iBatchNo))
			{
				iCountBatch += subBatch;
			}
			else
			{
				iCountBatch = batchNo;
			}
			// At the end of a batch, mode '0' and PreArranged offer Next, and the other modes ask
			// for the next source code. All three counters are then zeroed.
			if (iCountBatch == batchNo)
			{
				switch (cpData.cMode)
				{
					case '0':
						setNextVH(true);
						break;
					default:
						if (fCountMode == CountMode.PreArranged)
						{
							setlblIDVH(false);
							setinputVH(false);
							setNextVH(true);
						}
						else
						{
							if (cpData.cMode == '2')
							{
								setIDLabel("Source Code:");
							}
							setlblIDVH(true);
							FocusID();
						}
						break;
				}
				iCountBatch = 0;
				iBatchNo = 0;
				subBatchNo = 0;
			}
			else
			{
				// In the middle of a batch, mode '0' offers Next, while the other modes ask for
				// the next source code. Mode '2' also resets iCodeinput_Flag.
				switch (cpData.cMode)
				{
					case '0':
						setlblIDVH(false);
						setinputVH(false);
						setNextVH(true);
						break;
					default:
						if (cpData.cMode == '2')
						{
							iCodeinput_Flag = 0;
						}
						setIDLabel("Source Code:");
						FocusID();
						break;
					case '1':
						setIDLabel("Source Code:");
						FocusID();
						break;
				}
				subBatchNo = 0;
			}
			setDone(false);
			setDump(true);
		}
	}
}
