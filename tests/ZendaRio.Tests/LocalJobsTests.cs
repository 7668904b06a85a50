/*
 * Runs whole Form1 workflows against a DeviceRig: log in and out, feed-speed entry, totalize,
 * single batch, and sendRoutine run on its own thread against the rig's counter card. Dialogs are
 * answered through predicates added to answers, most of them through Answer. Each test opens one
 * form through Open and keeps it, with the rig and any worker thread, in fields. Dispose stops the
 * counting threads, then disposes the form and finally the rig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    public class LocalJobsTests : Form1Harness, IDisposable
    {
        /// <summary>
        /// Holds the dialog instances already acted on, so a dialog that is offered again while
        /// still open is handled only once.
        /// </summary>
        readonly HashSet<Form> answered = new HashSet<Form>();
        DeviceRig rig;
        Form1 form;
        Thread worker;

        Form1 Open()
        {
            rig = new DeviceRig(dir);
            form = Answering(() => new Form1());
            form.Show();
            return form;
        }

        // The counting and power threads must end before the stand-ins do.
        public new void Dispose()
        {
            // Without a form there are no threads to stop, and only the rig and the static code
            // are reset.
            if (form != null)
            {
                // iDone and _sendContinue are the flags the counting loops read. They are cleared
                // first, and both threads are waited for before the form is disposed.
                SetField(form, "iDone", true);
                SetField(form, "_sendContinue", false);
                foreach (Thread t in new[] { worker, (Thread)Field(form, "sendThread") })
                    Wait(() => t == null || !t.IsAlive);
                // These fields are set before StopPower and disposal.
                SetField(form, "ExittoDesk", true);
                SetField(form, "iFile_Save", true);
                StopPower(form);
                form.Dispose();
            }
            rig?.Dispose();
            cropData.authoCode_input = "";
            base.Dispose();
        }

        // Answers each showing of a dialog of type T once.
        void Answer<T>(Action<T> act) where T : Form
        {
            // The predicate returns false for any dialog that is not a T. It returns true for
            // every T, even one answered before, but act runs only on the first showing.
            answers.Add(d =>
            {
                if (!(d is T))
                    return false;
                if (answered.Add(d))
                {
                    // The instance is removed when it closes, so the set does not keep closed
                    // forms.
                    d.FormClosed += (s, e) => answered.Remove(d);
                    act((T)d);
                }
                return true;
            });
        }

        void Click(Form1 f, string handler)
        {
            // Calls a private event handler by name with the form as sender, inside Answering so
            // the dialogs it opens get answered.
            Answering(() => Call(f, handler, f, EventArgs.Empty));
        }

        static string Text(Form1 f, string control)
        {
            return ((Control)Field(f, control)).Text;
        }

        bool WaitLong(Func<bool> done)
        {
            // Gives a slow condition up to three Wait periods and stops at the first one that
            // succeeds.
            return Wait(done) || Wait(done) || Wait(done);
        }

        // Waits for the sample prompt to be closed by the envelope sensor, then ends the worker.
        void Stop(Form1 f)
        {
            // Asserts that the prompt thread, if one was started, has ended, and only then stops
            // the counting loop.
            var prompt = (Thread)Field(f, "warningThread");
            Assert.True(Wait(() => prompt == null || !prompt.IsAlive));
            SetField(f, "iDone", true);
            SetField(f, "_sendContinue", false);
            // Prefers the worker the test started itself, otherwise the form's own sendThread.
            Thread t = worker ?? (Thread)Field(f, "sendThread");
            Assert.True(Wait(() => !t.IsAlive));
        }

        void Login(string name)
        {
            // Queues answers for the dialogs of a login: the name on the Keyboard, the crop list's
            // OK handler, and OK on TOTATLIZEDIAL1.
            Answer<Keyboard>(k => { k.textBoxNum = name; k.DialogResult = DialogResult.OK; });
            Answer<Croplist>(c => Call(c, "btOk_Click", c, EventArgs.Empty));
            Answer<TOTATLIZEDIAL1>(t => t.DialogResult = DialogResult.OK);
        }

        [Fact]
        public void LogInShowsTheOperatorAnEmptyNameIs001AndLogOutClearsIt()
        {
            Form1 f = Open();
            var menu = (ToolStripMenuItem)Field(f, "operatorIDToolStripMenuItem");
            string name = "ANN";
            Answer<Keyboard>(k => { k.textBoxNum = name; k.DialogResult = DialogResult.OK; });
            Click(f, "btSignInOut_Click");
            // Logging in with "ANN" switches the button to Log Out and shows the name in the menu.
            Assert.Equal(new[] { "Log Out", "Operator: ANN", "ANN" }, new[] { Text(f, "btSignInOut"), menu.Text, cropData.Operator_Name });
            // A code is set here so the asserts can show that logging out clears it along with the
            // name.
            cropData.authoCode_input = "1234";
            Click(f, "btSignInOut_Click");
            Assert.Equal(new[] { "Log In", "Operator: ", "", "" },
                new[] { Text(f, "btSignInOut"), menu.Text, cropData.Operator_Name, cropData.authoCode_input });
            // The Keyboard answer reads the captured variable name, so changing it here changes
            // the next login. An empty name logs in as "001".
            name = "";
            Click(f, "btSignInOut_Click");
            Assert.Equal(new[] { "Log Out", "Operator: 001", "001" }, new[] { Text(f, "btSignInOut"), menu.Text, cropData.Operator_Name });
        }

        [Fact]
        public void ASpeedOf2TypedAfterTheOperatorCodeIsRefusedAndNotStored()
        {
            Form1 f = Open();
            string speed = f.cpData.feedSpeed_h;
            cropData.authoCode_input = "";
            Answer<authoDialog>(a => { a.authoCode = "1234"; a.DialogResult = DialogResult.OK; });
            // The code dialog is answered first, then only "2" and Enter are typed. The value is
            // refused with a warning and feedSpeed_h keeps its old value.
            Answer<DigitkeyBoard1>(k =>
            {
                ((Button)Field(k, "key2")).PerformClick();
                ((Button)Field(k, "keyEnter")).PerformClick();
            });
            Answering(() => Call(f, "tbFeedSpeed_MouseClick", f, null));
            Assert.Contains(warnings, w => w.Contains("Input less than 2 is invalid"));
            Assert.Equal(speed, f.cpData.feedSpeed_h);
        }

        [Fact]
        public void TotalizeCountsRowByRowAndMoreSavesTheSession()
        {
            Form1 f = Open();
            Login("ANN");
            // Each feed-speed prompt takes the next entry: the first click types 4 and the second
            // types 6. btIncrease then raises 6 to 7.
            var keys = new Queue<string>(new[] { "4", "6" });
            bool saveAsked = false;
            Answer<authoDialog>(a => { a.authoCode = "1234"; a.DialogResult = DialogResult.OK; });
            Answer<DigitkeyBoard1>(k =>
            {
                foreach (char c in keys.Dequeue())
                    ((Button)Field(k, "key" + c)).PerformClick();
                ((Button)Field(k, "keyEnter")).PerformClick();
            });
            Answer<moreButton>(m => ((Button)Field(m, "btEnd")).PerformClick());
            // These two dialogs are recognised by a label containing "save ?" and by the title
            // "Save As", not by their type, so they are added to answers directly. The save
            // question gets Yes and the file dialog is cancelled.
            answers.Add(d => { if (!(d is Messageframe && d.Controls.OfType<Label>().Any(l => l.Text.Contains("save ?")))) return false; d.DialogResult = DialogResult.Yes; return true; });
            answers.Add(d => { if (d.Text != "Save As") return false; saveAsked = true; d.DialogResult = DialogResult.Cancel; return true; });
            Click(f, "Totalize_Click");
            Assert.Equal("S0001 Wheat", f.lstvList.Items[0].SubItems[1].Text + " " + f.lstvList.Items[0].SubItems[2].Text);

            Answering(() => Call(f, "tbFeedSpeed_MouseClick", f, null));
            Answering(() => Call(f, "tbFeedSpeed_MouseClick", f, null));
            Click(f, "btIncrease_Click");
            Assert.Equal("7", Text(f, "tbFeedSpeed"));

            // Start counts S0001, GoNext checks it with a count above 0 and moves on to S0002, and
            // Done checks S0002 and stores its count as the inventory remainder.
            Click(f, "btStart_Click");
            Assert.True(Wait(() => int.Parse(f.lblCountNo.Text) > 0));
            Click(f, "btGoNext_Click");
            Assert.True(f.lstvList.Items[0].Checked);
            Assert.True(int.Parse(f.lstvList.Items[0].SubItems[4].Text) > 0);
            Assert.Equal("S0002", f.lstvList.Items[1].SubItems[1].Text);
            Assert.True(Wait(() => int.Parse(f.lblCountNo.Text) > 0));
            Click(f, "btDone_Click");
            Assert.True(f.lstvList.Items[1].Checked);
            Assert.Equal(f.lstvList.Items[1].SubItems[4].Text, f.cpData.myInventory["S0002"].getRemainder());

            Click(f, "btStart_Click");
            Assert.Equal("S0003", f.lstvList.Items[2].SubItems[1].Text);
            Assert.True(Wait(() => int.Parse(f.lblCountNo.Text) > 0));
            // The thread is taken before More so the test can wait for that run to end.
            Thread counting = (Thread)Field(f, "sendThread");
            // More stores S0003 in the inventory, asks to save, and returns to the start screen,
            // where Totalize shows again.
            Click(f, "btMore_Click");
            Assert.True(f.cpData.myInventory.ContainsKey("S0003"));
            Assert.True(saveAsked);
            Assert.Empty(warnings);
            Assert.True(((Button)Field(f, "ID_bnTOTALIZE")).Visible);
            Assert.True(Wait(() => !counting.IsAlive));
        }

        [Fact]
        public void BatchCountsASingleBatchPacketByPacketAndStoresTheDumpRemainder()
        {
            Form1 f = Open();
            Login("");
            // BeginInvoke defers the clicks until the dialog's own message loop runs. The first
            // OK, with empty fields, gives the "number of packets" warning, and the second OK goes
            // through with 2 packets of 5.
            Answer<SingleBatch>(b => b.BeginInvoke((Action)(() =>
            {
                ((Button)Field(b, "btOk")).PerformClick();
                b.tbPacketNo.Text = "2";
                b.tbNoPerPacket.Text = "5";
                ((Button)Field(b, "btOk")).PerformClick();
            })));
            Click(f, "Batch_Click");
            Assert.Equal(CountMode.SingleBatchCounting, f.fCountMode);
            var row = f.lstvList.Items[0];
            Assert.True(WaitLong(() => ((Button)Field(f, "btNext")).Enabled));
            // Subitems 1 to 4 hold the batch, the packet, "2| 2" once both packets are done, and 5
            // per packet.
            Assert.Equal(new[] { "B01", "P01", "2| 2", "5" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Take(4).Select(s => s.Text));
            Assert.True(row.Checked);
            // Subitem 8 holds the dump remainder, which must be a positive number equal to what
            // the inventory stored for B01.
            Assert.True(int.TryParse(row.SubItems[8].Text, out int rest) && rest > 0);
            Assert.Equal(row.SubItems[8].Text, f.cpData.myInventory["B01"].getRemainder());
            Assert.Contains(warnings, w => w.Contains("number of packets"));
            Stop(f);
        }

        // A Form1 in a batch counting mode with one batch row of packets of n seeds, the card
        // feeding at 20 and its valve closed a moment ago, so that its envelope sensor reads 1
        // about a second later.
        Form1 Counting(CountMode mode, int n)
        {
            Form1 f = Open();
            f.fCountMode = mode;
            Call(f, "listControl");
            // The row's subitems follow the batch layout used above: batch B01, an empty packet
            // ID, 3 packets and n per packet.
            f.subItemFirst = f.lstvList.Items.Add("1");
            foreach (string s in new[] { "B01", "", "3", n.ToString(), "", "", "", "" })
                f.subItemFirst.SubItems.Add(s);
            ((int[])Field(f, "iCurbatch"))[0] = 1;
            SetField(f, "itNoperPacket", n);
            SetField(f, "itPacketNo", 3);
            ((Label)Field(f, "lblPacketNo")).Text = "1";
            f.cpData.PacketNo = "3";
            f.cpData.feedSpeed_h = f.cpData.feedSpeed_l = "20";
            var card = (CounterCard)Field(f, "mySerialCom");
            card.SetCount(0);
            card.SetSpeed("20");
            ((TextBox)Field(f, "tbFeedSpeed")).Text = "20";
            // The pauses make sure the speed and valve state reach the card before the test goes
            // on, which gives the timing described above.
            Thread.Sleep(500);
            card.CloseValveAtCount(1);
            card.Chamber = 0;
            card.ValveState = 4;
            Thread.Sleep(1000);
            // This clears the flag Stop and Dispose set, so sendRoutine's loop runs.
            SetField(f, "iDone", false);
            return f;
        }

        void Worker(Form1 f, List<Exception> errors)
        {
            // Exceptions from sendRoutine are caught and collected in errors. An unhandled
            // exception on another thread would end the process instead of failing the test.
            worker = new Thread(() => { try { Call(f, "sendRoutine", (object)null); } catch (Exception e) { errors.Add(e); } });
            worker.Start();
        }

        [Fact]
        public void AFeedPausedAtHalfAPacketWhileTheEnvelopeSensorReadsRestartsAtItsSpeed()
        {
            Form1 f = Counting(CountMode.SingleBatchCounting, 12);
            var errors = new List<Exception>();
            Worker(f, errors);
            // The feed is seen paused at 0, and it must start again while the packet number moves
            // to 2.
            Assert.True(Wait(() => Text(f, "tbFeedSpeed") == "0"));
            Assert.True(WaitLong(() => Text(f, "lblPacketNo") == "2"));
            Assert.Equal("3| 2", f.subItemFirst.SubItems[3].Text);
            Stop(f);
            Assert.Empty(errors);
        }

        [Fact]
        public void InCodeMode2AnEnvelopeOfTheFirstBatchWithoutACodeMarksItsRowNotMatch()
        {
            Form1 f = Counting(CountMode.MultiBatchCounting, 100);
            // With mode '2' and no packet ID, the first envelope has no code.
            f.cpData.cMode = '2';
            f.cpData.PacketID = "";
            var errors = new List<Exception>();
            Worker(f, errors);
            // The wait also ends on a collected error, so a crashing worker does not run the wait
            // out.
            Assert.True(Wait(() => f.lstvList.Items[0].SubItems[6].Text == "not match" || errors.Any()));
            Assert.Equal("! Not Scanned", f.lstvList.Items[0].SubItems[2].Text);
            Stop(f);
            Assert.Empty(errors);
        }

        [Fact]
        public void AfterAnOvercountAnAdjustedSpeedThatIsNoNumberIsAskedForAgain()
        {
            Form1 f = Counting(CountMode.SingleBatchCounting, 12);
            var card = (CounterCard)Field(f, "mySerialCom");
            // A count of 40 is more than the 12 per packet. AnswerOvercount("x") answers the
            // adjusted-speed prompt with something that is not a number.
            card.SetCount(40);
            AnswerOvercount("x");
            var errors = new List<Exception>();
            Worker(f, errors);
            // messFrame is set once the overcount message is up.
            Assert.True(WaitLong(() => Field(f, "messFrame") != null));
            card.CloseValveAtCount(0);
            // The wait runs inside Answering so the repeated speed prompt is answered too. It ends
            // once feedSpeed_h reaches 30, and feedSpeed_l is expected to be 10.
            Answering(() => Assert.True(WaitLong(() => f.cpData.feedSpeed_h == "30" || errors.Any())));
            Assert.Empty(errors);
            Assert.Equal("10", f.cpData.feedSpeed_l);
            Stop(f);
        }
    }
}
