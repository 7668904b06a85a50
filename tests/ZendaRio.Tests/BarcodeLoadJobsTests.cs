/*
 * Drives Form1 through its private handlers, each called by name through the harness's Call and
 * Field helpers, over a DeviceRig made in the test folder after count mode.txt is written. Dialogs
 * that a step will raise are answered by entries queued in answers before that step. Each entry
 * returns false for a dialog it does not match and true once it has handled one. Workbooks for
 * Load File are written through the Excel interop types.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace ZendaRio.Tests
{
    // The barcode modes 1 and 2 and Load File, driven through Form1's handlers with the counter
    // card stand-in; no worker thread runs unless the handler starts one.
    public class BarcodeLoadJobsTests : Form1Harness, IDisposable
    {
        /// <summary>
        /// Stored in fields as soon as they are made, so Dispose can stop the form and release the
        /// rig even when an assert fails midway.
        /// </summary>
        DeviceRig rig;
        Form1 form;

        // A session of count mode "cMode iNoPac iBacNo delay" as the mode's start handler leaves it.
        Form1 Start(string countMode, CountMode mode)
        {
            // Each space-separated value becomes one line, so "2 500 2 100" writes four lines; the
            // file is in place before the rig and the form are made.
            File.WriteAllLines(Path.Combine(dir, "count mode.txt"), countMode.Split(' '));
            rig = new DeviceRig(dir);
            Form1 f = form = Answering(() => new Form1());
            f.Show();
            // The mode is set directly rather than by its start handler, so listControl is called
            // here to build that mode's columns.
            f.fCountMode = mode;
            Call(f, "listControl");
            f.cpData.feedSpeed_h = "40";
            f.cpData.feedSpeed_l = "13";
            f.cpData.Sensi = "5";
            return f;
        }

        void Scan(Form1 f, string code)
        {
            var box = (TextBox)Field(f, "tbIDinput");
            box.Text = code;
            Answering(() => Call(f, "tbIDinput_KeyPress", box, new KeyPressEventArgs('\r')));
        }

        void Click(Form1 f, string handler)
        {
            Answering(() => Call(f, handler, f, EventArgs.Empty));
        }

        // A prepared workbook: sheet "Sheet1", titles in row 1, then one row a line.
        string Workbook(string name, params string[] rows)
        {
            string path = Path.Combine(dir, name);
            Excel.Application app = new Excel.ApplicationClass();
            Excel.Workbook book = app.Workbooks.Add(Type.Missing);
            var sheet = (Excel.Worksheet)app.ActiveSheet;
            string[] titles = { "SourceID", "PacketID", "PacketNo", "No/Packet", "Location", "Remarks" };
            // r runs to rows.Length inclusive because sheet row 1 holds the titles: three data
            // lines fill rows 1 to 4. Every cell, numbers included, is written as a string.
            for (int r = 0; r <= rows.Length; r++)
            {
                string[] cells = r == 0 ? titles : rows[r - 1].Split(',');
                for (int c = 0; c < cells.Length; c++)
                    sheet.Cells[r + 1, c + 1] = cells[c];
            }
            sheet.SaveAs(path, 51, Type.Missing, Type.Missing, false, false, false, Type.Missing, Type.Missing, false);
            book.Close(false, Type.Missing, Type.Missing);
            return path;
        }

        // Answers the next open-file dialog with path, typed into its file name box.
        void OpenFile(string path)
        {
            bool done = false;
            answers.Add(d =>
            {
                // done lets this entry answer only the first dialog titled Open; later ones fall
                // through to other entries.
                if (done || d.Text != "Open")
                    return false;
                var all = d.Controls.Cast<Control>().SelectMany(Tree).ToList();
                // The file name box is the first drop-down combo found anywhere in the dialog's
                // control tree; the assignment in the return marks the entry used.
                all.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                all.OfType<Button>().First(b => b.Text.Contains("Open")).PerformClick();
                return done = true;
            });
        }

        static System.Collections.Generic.IEnumerable<Control> Tree(Control c)
        {
            return new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Tree));
        }

        void AnswerSubstitute(DialogResult answer)
        {
            answers.Add(d =>
            {
                if (!(d is Messageframe && d.Controls.OfType<Label>().Any(l => l.Text == "Substitute ?")))
                    return false;
                // Setting DialogResult on the modal Messageframe closes it with that answer;
                // unlike OpenFile's entry, this one answers every matching prompt.
                d.DialogResult = answer;
                return true;
            });
        }

        // The power thread reads COM2 until stopped; it must end, as on an exit to the desktop
        // after a save, before the stand-ins do.
        public new void Dispose()
        {
            if (form != null)
            {
                SetField(form, "ExittoDesk", true);
                SetField(form, "iFile_Save", true);
                StopPower(form);
            }
            rig?.Dispose();
            base.Dispose();
        }

        [Fact]
        public void Mode2SourceCodeStartsTheBatchAndPacketCodesAreChecked()
        {
            using (Form1 f = Start("2 500 2 100", CountMode.MultiBatchCounting))
            {
                Scan(f, "S001;X");
                Assert.Contains(warnings, w => w.Contains("BarCode format does not match"));
                Assert.Empty(f.lstvList.Items);

                Scan(f, "S001");
                // With count mode 2 500 2 100, the accepted source fills 2 rows (the third value),
                // each holding the second value 500 in column 4. The first row is marked red and
                // the label turns to packet codes.
                Assert.Equal(new[] { "S001 500", "S001 500" },
                    f.lstvList.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + " " + i.SubItems[4].Text));
                Assert.Equal(Color.Red, f.lstvList.Items[0].BackColor);
                Assert.False((bool)Field(f, "iDone"));
                Assert.Equal("Packet Code:", ((Label)Field(f, "lblID")).Text);

                // A packet code naming another source is refused and leaves bIDFlag false; the
                // matching one stores P01 in the first row's column 2.
                Scan(f, "P01;S009");
                Assert.Contains(warnings, w => w.Contains("ID does not Match!"));
                Assert.False((bool)Field(f, "bIDFlag"));
                Scan(f, "P01;S001");
                Assert.True((bool)Field(f, "bIDFlag"));
                Assert.Equal("P01", f.lstvList.Items[0].SubItems[2].Text);
                Assert.Equal("Barcode Ok", ((Label)Field(f, "lblSampleState")).Text);
            }
        }

        // The card does not confirm speed 1000000000 (SetSpeed's scaling overflows, so the echo
        // decodes to another speed): the start fails.
        [Fact]
        public void AFailedStartLeavesTheNextScanASourceCode()
        {
            using (Form1 f = Start("1 20 1 100", CountMode.TotalizedCounting))
            {
                f.cpData.feedSpeed_h = "1000000000";
                Scan(f, "S001");
                Assert.Contains(warnings, w => w.Contains("Start failed!"));
                // iDone stays true after the failed start, so the next scan is read as a source
                // code again.
                Assert.True((bool)Field(f, "iDone"));
                Assert.Empty(f.lstvList.Items);
                // Cleared so the empty check below covers only the second scan.
                warnings.Clear();
                f.cpData.feedSpeed_h = "40";
                Scan(f, "S001");
                Assert.Empty(warnings);
                Assert.Equal("S001", f.lstvList.Items[0].SubItems[1].Text);
                Assert.False((bool)Field(f, "iDone"));
            }
        }

        /// <summary>
        /// Loads a PreArranged session from the file, answering the open dialog with it, then scans
        /// S001; the file's two S001 rows make a sub-batch of 2.
        /// </summary>
        Form1 LoadedAndScanned(string file, string countMode = "1 20 2 100")
        {
            Form1 f = Start(countMode, CountMode.PreArranged);
            OpenFile(file);
            Assert.True(Answering(() => (bool)Call(f, "openEFile", "Sheet1")));
            Scan(f, "S001");
            Assert.Equal(2, (int)Field(f, "subBatchNo"));
            return f;
        }

        [Fact]
        public void Mode1DoneWithASubstituteMarksTheRestOfTheSubBatch()
        {
            // S001 has packets P01 and P02, so they form the scanned sub-batch; S002's row lies
            // outside it.
            string file = Workbook("b.xlsx", "S001,P01,2,500,A1,r1", "S001,P02,1,500,A1,r2", "S002,P03,1,500,A2,r3");
            using (Form1 f = LoadedAndScanned(file))
            {
                AnswerSubstitute(DialogResult.Yes);
                answers.Add(d =>
                {
                    var s = d as SubstituteD;
                    if (s == null)
                        return false;
                    s.bFlag = true;
                    ((TextBox)Field(s, "tbSubID")).Text = "T001";
                    ((Button)Field(s, "btOk")).PerformClick();
                    return true;
                });
                Click(f, "btDone_Click");
                Assert.Equal("T001", f.cpData.sSubsti);
                // The rest of the sub-batch, row 2, is marked matched with the substitute, S002's
                // row is left empty there, and the card is left at speed 40.
                Assert.Equal("Matched. T001", f.lstvList.Items[1].SubItems[7].Text);
                Assert.Equal("", f.lstvList.Items[2].SubItems[7].Text);
                Assert.StartsWith("1p |", f.lstvList.Items[0].SubItems[6].Text);
                Assert.Equal(40, ((CounterCard)Field(f, "mySerialCom")).GetSpeed());
            }
        }

        // The feed speed box shows 40; a packet code scanned in the sub-batch starts it at 50.
        [Fact]
        public void APacketCodeInTheSubBatchStartsItsPacketAtSpeed50()
        {
            string file = Workbook("b.xlsx", "S001,P01,2,500,A1,r1", "S001,P02,1,500,A1,r2");
            using (Form1 f = LoadedAndScanned(file))
            {
                Scan(f, "P02;S001");
                Assert.Equal(Color.Red, f.lstvList.Items[1].BackColor);
                Assert.Equal(50, ((CounterCard)Field(f, "mySerialCom")).GetSpeed());
                Assert.DoesNotContain(warnings, w => w.Contains("Start failed!"));
            }
        }

        // Mode 1 asks for a substitute and is answered No; mode 2 counts the packet scanned.
        [Theory]
        [InlineData("1 20 2 100", null)]
        [InlineData("2 20 2 100", "P01;S001")]
        public void DoneWithoutSubstituteStoresEmptyUnderTheCountedSourceAndTheDumpCountsTheSubBatchOnce(string countMode, string packetCode)
        {
            string file = Workbook("b.xlsx", "S001,P01,2,500,A1,r1", "S001,P02,1,500,A1,r2", "S002,P03,1,500,A2,r3");
            using (Form1 f = LoadedAndScanned(file, countMode))
            {
                // Mode 2 needs the packet scanned before Done; mode 1 gets null and goes straight
                // to the substitute prompt, answered No.
                if (packetCode != null)
                    Scan(f, packetCode);
                AnswerSubstitute(DialogResult.No);
                Click(f, "btDone_Click");
                // Column 6 then reads inComplete and Abandon count for the two S001 rows, while
                // S002's row keeps its remark r3.
                Assert.Equal(new[] { "inComplete", "Abandon count", "r3" },
                    f.lstvList.Items.Cast<ListViewItem>().Select(i => i.SubItems[6].Text));
                Assert.Equal("Empty", f.cpData.myInventory["S001"].getRemainder());
                Assert.Equal("7", f.cpData.myInventory["S002"].getRemainder());
                Call(f, "Dump", "Dumping...");
                Assert.Equal(2, (int)Field(f, "iCountBatch"));
            }
        }

        [Fact]
        public void LoadFileWithAStoredProgramCountsTheSubBatchesInTurnAndNextLoadsTheNextFile()
        {
            string file1 = Workbook("1.xlsx", "S001,P01,2,500,A1,r1", "S001,P02,1,500,A1,r2", "S002,P03,2,500,A2,r3");
            string file2 = Workbook("2.xlsx", "S003,P04,1,500,B1,r4");
            File.WriteAllLines(Path.Combine(dir, "count mode.txt"), new[] { "0", "20", "2", "100" });
            rig = new DeviceRig(dir);
            using (Form1 f = form = Answering(() => new Form1()))
            {
                f.Show();
                var next = (Button)Field(f, "btNext");
                ((Button)Field(f, "btSignInOut")).Text = "Log Out";
                // A Croplist whose iFlag is storePrm is claimed without clicks; any other gets
                // Stored then Ok pressed, and non-Croplist dialogs are left to other entries.
                answers.Add(d =>
                {
                    var c = d as Croplist;
                    if (c == null || c.iFlag == "storePrm")
                        return c != null;
                    ((Button)Field(c, "btStored")).PerformClick();
                    ((Button)Field(c, "btOk")).PerformClick();
                    return true;
                });
                OpenFile(file1);
                Click(f, "btnLoadfile_Click");
                // The worker started by the load, kept so the end of the test can wait for it to
                // exit.
                var worker = (Thread)Field(f, "sendThread");
                Assert.Equal(CountMode.PreArranged, f.fCountMode);
                // The stored program sets the feed speed box to 60. The three rows are numbered 1
                // to 3, with row 1 red and row 2, the other S001 packet, BlueViolet.
                Assert.Equal("60", ((TextBox)Field(f, "tbFeedSpeed")).Text);
                Assert.Equal(new[] { "1 S001", "2 S001", "3 S002" },
                    f.lstvList.Items.Cast<ListViewItem>().Select(i => i.Text + " " + i.SubItems[1].Text));
                Assert.Equal(new[] { Color.Red, Color.BlueViolet },
                    new[] { f.lstvList.Items[0].BackColor, f.lstvList.Items[1].BackColor });
                Assert.Equal(2, (int)Field(f, "subBatchNo"));

                // Each sub-batch, once counting, ends in the worker's dump, which enables Next
                // when the count rests.
                Assert.True(Wait(() => f.lblCountNo.Text != "0"));
                SetField(f, "iDone", true);
                // The same wait is tried twice, which gives Next twice as long to turn on.
                Assert.True(Wait(() => next.Enabled) || Wait(() => next.Enabled));
                Click(f, "btNext_Click");
                // Next moves on to S002's sub-batch: row 3 turns red and the sub-batch holds one
                // row.
                Assert.Equal(Color.Red, f.lstvList.Items[2].BackColor);
                Assert.Equal(1, (int)Field(f, "subBatchNo"));

                Assert.True(Wait(() => f.lblCountNo.Text != "0"));
                SetField(f, "iDone", true);
                Assert.True(Wait(() => next.Enabled) || Wait(() => next.Enabled));
                // With the first file's sub-batches done, Next asks for a file, so its answer is
                // queued first. The new row is appended as number 4, and a new session starts with
                // iDone false.
                OpenFile(file2);
                Click(f, "btNext_Click");
                Assert.Equal("4 S003", f.lstvList.Items[3].Text + " " + f.lstvList.Items[3].SubItems[1].Text);
                Assert.Equal(Color.Red, f.lstvList.Items[3].BackColor);
                Assert.False((bool)Field(f, "iDone"));
                Assert.Empty(warnings);

                SetField(f, "iDone", true);
                // With iDone true and _sendContinue false the worker ends; the test waits until
                // the thread is no longer alive.
                SetField(f, "_sendContinue", false);
                Assert.True(Wait(() => !worker.IsAlive));
            }
        }
    }
}
