/*
 * Runs Form1 through its private handlers and fields by reflection, using Call, Field, SetField
 * and Wait from Form1Harness. The dialogs Form1 opens are handled by predicates added to answers,
 * each returning true for the dialogs it claims. The helpers here build those predicates: one-time
 * answers per dialog type, file dialog input, Yes to a matching question, and a queue of authority
 * codes. The first two tests count against a DeviceRig in dir. The others fill the list through
 * WithRows and check the saved workbook, the inventory file and the text files written on closing
 * or by writeCount.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    public class DumpSaveJobsTests : Form1Harness
    {
        /// <summary>
        /// Passes the target itself as sender with empty event args, inside Answering so that
        /// dialogs the handler opens get answered.
        /// </summary>
        void Click(object o, string handler)
        {
            Answering(() => Call(o, handler, o, EventArgs.Empty));
        }

        bool WaitLong(Func<bool> done)
        {
            // Allows up to three Wait periods; || stops at the first one that succeeds.
            return Wait(done) || Wait(done) || Wait(done);
        }

        static string Text(Form1 f, string control)
        {
            return ((Control)Field(f, control)).Text;
        }

        readonly HashSet<Form> answered = new HashSet<Form>();

        // Answers each dialog of type T once, answering the dialogs that act opens in turn.
        void Once<T>(Action<T> act) where T : Form
        {
            answers.Add(d =>
            {
                if (!(d is T))
                    return false;
                // HashSet.Add returns false for an instance already seen, so a dialog offered
                // again is claimed without running act a second time.
                if (answered.Add(d))
                    Answering(() => act((T)d));
                return true;
            });
        }

        // Fills in Mono's file dialog: the file name box is the combo box beside "File name:".
        void FileDialog(string file)
        {
            answers.Add(d =>
            {
                // The dialog is recognised by caption only, so this serves both the open and the
                // save dialog.
                if (d.Text != "Open" && d.Text != "Save As")
                    return false;
                Label label = d.Controls.OfType<Label>().First(l => l.Text.StartsWith("File name"));
                d.Controls.OfType<ComboBox>().OrderBy(c => Math.Abs(c.Top - label.Top)).First().Text = file;
                // Either button confirms, whichever caption the dialog shows.
                d.Controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
                return true;
            });
        }

        void Yes(string question)
        {
            answers.Add(d =>
            {
                // Contains is case-sensitive, so the question text must match the prompt's case
                // exactly.
                if (!(d is Messageframe) || !d.Controls.OfType<Label>().Any(l => l.Text.Contains(question)))
                    return false;
                // Only an unanswered message gets Yes; one already given a result keeps it.
                if (d.DialogResult == DialogResult.None)
                    d.DialogResult = DialogResult.Yes;
                return true;
            });
        }

        // Authority codes given in turn to the code dialogs.
        void Codes(params string[] codes)
        {
            var queue = new Queue<string>(codes);
            answers.Add(d =>
            {
                var a = d as authoDialog;
                // A code dialog already answered, or met after the queue is empty, is still
                // claimed but left untouched. With two codes queued, the first dialog gets the
                // first code and the second dialog the second.
                if (a == null || a.DialogResult != DialogResult.None || queue.Count == 0)
                    return a != null;
                a.authoCode = queue.Dequeue();
                a.DialogResult = DialogResult.OK;
                return true;
            });
        }

        // Ends the worker, then closes the form, which stops its power unit thread.
        void Stop(Form1 f)
        {
            var worker = (System.Threading.Thread)Field(f, "sendThread");
            // Clearing _sendContinue lets the worker's loop end, and Wait then gives it time to
            // finish; a null worker means none was started.
            SetField(f, "_sendContinue", false);
            Wait(() => worker == null || !worker.IsAlive);
            SetField(f, "ExittoDesk", true);
            f.Close();
        }

        /// <summary>
        /// The Keyboard gets a fixed text. The Croplist goes through its own btOk_Click, so the
        /// chosen crop is copied into cropData as a real click would do. The totalize dialog is
        /// simply given OK.
        /// </summary>
        void Login()
        {
            answers.Add(d => { var k = d as Keyboard; if (k != null) { k.textBoxNum = "ANN"; k.DialogResult = DialogResult.OK; } return k != null; });
            answers.Add(d => { var c = d as Croplist; if (c != null && c.DialogResult == DialogResult.None) Call(c, "btOk_Click", c, EventArgs.Empty); return c != null; });
            answers.Add(d => { var t = d as TOTATLIZEDIAL1; if (t != null) t.DialogResult = DialogResult.OK; return t != null; });
        }

        [Fact]
        public void DumpFeedsUntilTheCountRestsThenStopsAndReturnsToTheTotalizeSession()
        {
            using (new DeviceRig(dir))
            using (Form1 f = Answering(() => new Form1()))
            {
                try
                {
                    f.Show();
                    Login();
                    // Login's answers serve the dialogs these handlers open.
                    Click(f, "Totalize_Click");
                    Click(f, "btDump_Click");
                    Assert.Equal(new[] { "200", "Dumping and Clean..." }, new[] { Text(f, "tbFeedSpeed"), Text(f, "lblSampleState") });
                    Assert.True(Wait(() => int.Parse(f.lblCountNo.Text) > 0));
                    // WaitLong is used because the dump only ends once the count stops rising.
                    Assert.True(WaitLong(() => f.fCountMode == CountMode.TotalizedCounting));
                    Assert.True(Wait(() => Text(f, "lblSampleState") == "Waiting..."));
                    Assert.Equal("0", f.lblCountNo.Text);
                    Assert.Equal(0, ((CounterCard)Field(f, "mySerialCom")).GetSpeed());
                    Assert.True(((Button)Field(f, "btDump")).Enabled && ((Button)Field(f, "btStart")).Enabled);
                    // The dump leaves the inventory at its two shipped entries.
                    Assert.Equal(2, f.cpData.myInventory.Count);
                }
                finally
                {
                    Stop(f);
                }
            }
        }

        [Fact]
        public void ARunOfTwoBatchesEndsInOneDumpThatStoresTheCountAtRestAndOffersNext()
        {
            using (new DeviceRig(dir))
            using (Form1 f = Answering(() => new Form1()))
            {
                try
                {
                    f.Show();
                    Login();
                    int shown = 0;
                    answers.Add(d =>
                    {
                        var b = d as SingleBatch;
                        // A SingleBatch that is already filled in, or not yet visible, is claimed
                        // but left as it is. Each fresh one gets packet 1 with 4 per packet. The
                        // first is sent on with Next and the second is ended with OK, giving two
                        // batches.
                        if (b == null || b.tbPacketNo.Text != "" || !b.Visible)
                            return b != null;
                        b.tbPacketNo.Text = "1";
                        b.tbNoPerPacket.Text = "4";
                        ((Button)Field(b, ++shown == 1 ? "btnNext" : "btOk")).PerformClick();
                        return true;
                    });
                    Click(f, "Batch_Click");
                    Assert.Equal(CountMode.MultiBatchCounting, f.fCountMode);
                    Assert.True(WaitLong(() => ((Button)Field(f, "btNext")).Enabled));
                    Assert.Equal(CountMode.MultiBatchCounting, f.fCountMode);
                    // Items[1] is the second batch. SubItems[1] holds its source ID and
                    // SubItems[8] its remainder, which must exceed 10 and equal what the inventory
                    // stored for that source.
                    var last = f.lstvList.Items[1];
                    Assert.True(int.Parse(last.SubItems[8].Text) > 10);
                    Assert.Equal(last.SubItems[8].Text, f.cpData.myInventory[last.SubItems[1].Text].getRemainder());
                }
                finally
                {
                    Stop(f);
                }
            }
        }

        [Fact]
        public void SaveThenOpenTestedSampleEditsACellDeletesRowsAndSavesTheWorkbook()
        {
            string file = Path.Combine(dir, "tested.xlsx");
            // After the row number the cells are SourceID, PacketID, packet number, number per
            // packet, location, remark, substitute and remainder. So "B03,P03,1| 1,4,L3,,S9,7" has
            // substitute S9 and remainder 7.
            using (Form1 f = WithRows(CountMode.MultiBatchCounting, "B01,P01,1| 1,4,L1,r1,,15", "B02,P02,1| 1,4,L2,,,9", "B03,P03,1| 1,4,L3,,S9,7"))
            {
                SetField(f, "iFile_Save", false);
                f.Show();
                warnings.Clear();
                cropData.authoCode_input = "";
                FileDialog(file);
                // Saves twice through the answered file dialog; only the second save is expected
                // to warn that there is no data for saving.
                Click(f, "saveToolStripMenuItem_Click");
                Click(f, "saveToolStripMenuItem_Click");
                Assert.Single(warnings, w => w.Contains("No data for saving"));

                // Queued for the first opening: the operator code for the deletion, Yes to the
                // delete prompt, and "B2" for the edited cell.
                Codes("1234");
                Yes("delete this item");
                answers.Add(d => { var k = d as Keyboard; if (k != null) { k.textBoxNum = "B2"; k.DialogResult = DialogResult.OK; } return k != null; });
                var rows = new List<string>();
                string titles = null;
                Once<openSampledfile>(o =>
                {
                    var list = (ListView)Field(o, "lstvList");
                    rows.Add(string.Join(" ", list.Items.Cast<ListViewItem>().Select(i => string.Join(",", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text)))));
                    titles = string.Join(",", list.Columns.Cast<ColumnHeader>().Skip(7).Select(c => c.Text));
                    // The first opening changes the location of row 1 by double-clicking 5 px
                    // inside that cell, then deletes row 2. Its rows are recorded before any
                    // change.
                    if (rows.Count == 1)
                    {
                        var cell = list.Items[0].SubItems[5].Bounds;
                        Call(o, "lstvList_MouseDoubleClick", list, new MouseEventArgs(MouseButtons.Left, 2, cell.X + 5, cell.Y + 5, 0));
                        list.Items[1].Selected = true;
                        Call(o, "btDelete_Click", o, EventArgs.Empty);
                    }
                    // The second opening deletes every record left.
                    for (int n = 0; rows.Count == 2 && n < 2; n++)
                    {
                        list.Items[0].Selected = true;
                        Call(o, "btDelete_Click", o, EventArgs.Empty);
                    }
                    // The first two openings close with OK and keep their changes. The third only
                    // records the now empty list and closes with Cancel.
                    o.DialogResult = rows.Count < 3 ? DialogResult.OK : DialogResult.Cancel;
                });
                Click(f, "loadFileToolStripMenuItem_Click");
                Click(f, "loadFileToolStripMenuItem_Click");
                Click(f, "loadFileToolStripMenuItem_Click");
                Assert.Equal("Substitute,Remainder", titles);
                // rows[1] is the second opening: row B02 is gone, B03 is renumbered 2, and row 1
                // shows the typed B2 as its location.
                Assert.Equal("1,B01,P01,1| 1,4,B2,r1,,15 2,B03,P03,1| 1,4,L3,,S9,7", rows[1]);
                Assert.Equal("", rows[2]);
                // The edit and the deletions add no warning to the one from saving.
                Assert.Single(warnings);
                cropData.authoCode_input = "";
            }
        }

        [Fact]
        public void CheckInventoryFindsASourceAndDeletesItWithTheOperatorCodeRewritingTheFile()
        {
            using (Form1 f = Answering(() => new Form1()))
            {
                f.Show();
                warnings.Clear();
                cropData.authoCode_input = "";
                // The first delete gets the admin code and is expected to be refused. The second
                // gets the operator code, after which Yes confirms it.
                Codes("9999", "1234");
                Yes("Delete this item");
                Once<inventoryFrm>(inv =>
                {
                    var box = (TextBox)Field(inv, "tbIDINPUT");
                    foreach (string id in new[] { "X99", "S002" })
                    {
                        box.Text = id;
                        // Each ID is entered by passing a Return key message to ProcessCmdKey. X99
                        // is not in the inventory and produces the first warning; S002 is found
                        // and is the entry the later delete removes.
                        Call(inv, "ProcessCmdKey", Message.Create(box.Handle, 0x100, (IntPtr)13, IntPtr.Zero), Keys.Return);
                    }
                    Call(inv, "btDelete_Click", inv, EventArgs.Empty);
                    Call(inv, "btDelete_Click", inv, EventArgs.Empty);
                    inv.DialogResult = DialogResult.OK;
                });
                Click(f, "checkEnventoryToolStripMenuItem_Click");
                Assert.Equal(2, warnings.Count);
                Assert.Contains("X99", warnings[0]);
                Assert.Contains("not accepted", warnings[1]);
                Assert.Equal(new[] { "S001,25,2024-05-02T09:30:00" }, File.ReadAllLines(Path.Combine(dir, "Inventory_TS.txt")));
                cropData.authoCode_input = "";
            }
        }

        // A list in mode m with rows of the given cells after the row number; rows with a
        // remark "open" are left unchecked.
        Form1 WithRows(CountMode m, params string[] rows)
        {
            Form1 f = Answering(() => new Form1());
            f.fCountMode = m;
            Call(f, "listControl");
            foreach (string r in rows)
                f.lstvList.Items.Add(new ListViewItem(new[] { (f.lstvList.Items.Count + 1).ToString() }.Concat(r.Split(',')).ToArray())).Checked = !r.Contains("open");
            SetField(f, "iTotal", rows.Length);
            f.cpData.Inventory = "999";
            return f;
        }

        static string[] Rows(string dir)
        {
            // Lines starting with "//" are skipped, leaving the header and the data rows.
            return File.ReadAllLines(Path.Combine(dir, "Esc2_Data.txt")).Where(l => !l.StartsWith("//")).ToArray();
        }

        [Fact]
        public void ClosingWritesTheCountedBatchRowsAndTheInventory()
        {
            Form1 f = WithRows(CountMode.MultiBatchCounting, "B01,P01,2| 2,20,L1,r1,,15", "B02,P02,2| 1,20,L2,open,,", "B03,P03,1| 1,30,L3,,S9,7");
            // The inventory file is removed first, so the two lines found after closing were all
            // written by the close.
            File.Delete(Path.Combine(dir, "Inventory_TS.txt"));
            SetField(f, "ExittoDesk", true);
            f.Show();
            f.Close();
            // B02 is marked "open", so it is unchecked and left out. Each cell ends with a comma
            // and a tab, and the remainder column comes before the substitute, the reverse of
            // their order in the list.
            Assert.Equal(new[] { "SourceID,\tPacketID,\tPackeyNo,\tNo/Packet,\tLocation,\tRemarks,\tRemainder,\tSubstitute",
                "B01,\tP01,\t2| 2,\t20,\tL1,\tr1,\t15,\t", "B03,\tP03,\t1| 1,\t30,\tL3,\t,\t7,\tS9" }, Rows(dir));
            Assert.Equal(2, File.ReadAllLines(Path.Combine(dir, "Inventory_TS.txt")).Length);
        }

        [Fact]
        public void WriteCountGivesEachCheckedTotalizeRowItsOwnCount()
        {
            // The unchecked S0002 row is left out, and each checked row keeps its own Number, 120
            // and 45.
            using (Form1 f = WithRows(CountMode.TotalizedCounting, "S0001,Wheat,A1,120,", "S0002,Wheat,,,open", "S0003,Wheat,,45,"))
            {
                Assert.True((bool)Call(f, "writeCount"));
                Assert.Equal(new[] { "SOurceID,\tSeed,\tLocation,\tNumber,\tRemark", "S0001,\tWheat,\tA1,\t120,\t", "S0003,\tWheat,\t,\t45,\t" }, Rows(dir));
            }
        }
    }
}
