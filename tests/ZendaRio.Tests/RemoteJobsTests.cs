/*
 * Drives Form1's remote-control jobs end to end against a DeviceRig that plays a job script into
 * the remote link and exposes the PC's replies as lines beginning "PC> " through Output and Saw.
 * Each test writes the script with Rig, then runs its body on a shown form through Run, which
 * stops the power thread in a finally block before the form and then the rig are disposed. Some
 * tests click the remote button so the form opens the link itself. Others build a RemoteStd with
 * Connected, run remoteRoutine on their own thread and send commands by setting eCommand.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    public class RemoteJobsTests : Form1Harness
    {
        /// <summary>
        /// With no arguments job.txt is written empty; the caller disposes the rig only after Run
        /// returns, so the devices outlive the form.
        /// </summary>
        DeviceRig Rig(params string[] job)
        {
            File.WriteAllLines(Path.Combine(dir, "job.txt"), job);
            return new DeviceRig(dir, Path.Combine(dir, "job.txt"));
        }

        // Runs body on a shown Form1 and stops its power thread before the devices go.
        void Run(Action<Form1> body)
        {
            using (Form1 f = Answering(() => new Form1()))
                try
                {
                    f.Show();
                    body(f);
                }
                finally
                {
                    StopPower(f);
                }
            // Mono closes the form on Dispose: its shutdown stand-in writes into dir meanwhile.
            Wait(() => File.Exists(Path.Combine(dir, "shutdown.log")));
        }

        // A remote link made by the test, handed to a Form1 that counts in mode.
        RemoteStd Connected(Form1 f, CountMode mode)
        {
            var remote = new RemoteStd();
            // InitCom must succeed at once, while Ping is retried through Wait until the rig
            // answers; either failure stops the test before the form is touched.
            Assert.True(remote.InitCom());
            Assert.True(Wait(() => remote.Ping()));
            // These private fields are set directly in place of remote_Click, so the job comes
            // from the test rather than from a Start frame; listControl then runs on the updated
            // state.
            SetField(f, "Serialport_com3", remote);
            f.fCountMode = mode;
            SetField(f, "iDone", false);
            SetField(f, "lbConnect", true);
            Call(f, "listControl");
            return remote;
        }

        void Remote(Form1 f)
        {
            // The handler is called by reflection with the form as sender, inside Answering so any
            // dialog it opens gets answered.
            Answering(() => Call(f, "remote_Click", f, EventArgs.Empty));
        }

        /// <summary>
        /// The start screen is recognised by the remote and sign buttons both being visible and the
        /// sign button reading "Log In".
        /// </summary>
        static bool OnStartScreen(Form1 f)
        {
            var sign = (Button)Field(f, "btSignInOut");
            return ((Button)Field(f, "ID_btnRemote")).Visible && sign.Visible && sign.Text == "Log In";
        }

        [Fact]
        public void AJobOfTwoBatchesCountsPacketByPacketAndDisconnectGivesTheStartScreenBack()
        {
            // By the field order RemoteParsesStartSendsDataAndFlagsBadFrame checks, this asks for
            // Corn at speed 50 with two batches, each of one packet of 5.
            using (var rig = Rig("Start,Corn,50,5,3,3,2,1,5,1,5"))
                Run(f =>
            {
                Remote(f);
                Assert.Equal(CountMode.RemoteMultiBatch, f.fCountMode);
                Assert.Equal("B02", f.lstvList.Items[1].SubItems[1].Text);
                // Each Wait only asks whether its reply line has appeared by then.
                Assert.True(Wait(() => rig.Saw("PC> Full,0,2")));
                Assert.True(Wait(() => rig.Saw("PC> BatchF,0,1")));
                Assert.True(Wait(() => rig.Saw("PC> Dump,0,1")));
                ((RemoteStd)Field(f, "Serialport_com3")).eCommand = "Disconnect";
                Assert.True(Wait(() => OnStartScreen(f)));
                // Output is locked while it is scanned, since the rig appends to it as the job
                // runs; no Data reply may end in a count of 0.
                lock (rig.Output)
                    Assert.DoesNotContain(rig.Output, l => l.StartsWith("PC> Data,") && l.EndsWith(",0"));
                Assert.Null(Field(f, "Serialport_com3"));
                Assert.Empty(warnings);
            });
        }

        [Fact]
        public void BulkCommandsMZeroStopStartDumpAndDisconnect()
        {
            // The script holds only a comment line, so every command reaches the routine through
            // eCommand.
            using (var rig = Rig("# commands come from the test"))
                Run(f =>
            {
                RemoteStd remote = Connected(f, CountMode.RemoteTotalize);
                Call(f, "hideFirstItems");
                Call(f, "setFeedSpeed", "60");
                var card = (CounterCard)Field(f, "mySerialCom");
                Exception error = null;
                // remoteRoutine blocks until Disconnect, so it runs on its own thread; an
                // exception is kept in error and checked at the end, not lost on that thread.
                var routine = new Thread(() => { try { Call(f, "remoteRoutine", (object)null); } catch (Exception e) { error = e; } });
                routine.Start();
                // A command counts as taken up once the routine clears eCommand back to the empty
                // string.
                Func<string, bool> command = c =>
                {
                    remote.eCommand = c;
                    return Wait(() => remote.eCommand == "");
                };
                // After Stop the test waits for f.remote to exist with a created handle before
                // sending the next command.
                Func<bool> waiting = () => f.remote != null && f.remote.IsHandleCreated;
                var speed = (TextBox)Field(f, "tbFeedSpeed");

                // The first Data reply shows that the routine is counting before any command is
                // sent.
                Assert.True(Wait(() => rig.Output.Any(l => l.StartsWith("PC> Data,"))));
                // M takes its speed from the link: 80 must reach both the text box and the card.
                remote.speed = "80";
                Assert.True(command("M"));
                Assert.Equal("80", speed.Text);
                Assert.Equal(80, card.GetSpeed());
                Thread.Sleep(1000);
                // After a second of counting, Zero must reply Data,0,1 and leave the card count
                // below the value read just before it.
                int before = card.GetCount();
                Assert.True(command("Zero"));
                Assert.True(Wait(() => rig.Saw("PC> Data,0,1")));
                Assert.True(card.GetCount() < before);

                // Stop shows 0; Start then shows 80 again, not the 60 now held in remote.speed.
                Assert.True(command("Stop"));
                Assert.Equal("0", speed.Text);
                Assert.True(Wait(waiting));
                remote.speed = "60";
                Assert.True(command("Start"));
                Assert.Equal("80", speed.Text);

                Assert.True(command("Stop"));
                Assert.True(Wait(waiting));
                // After a second Stop, Dump must drive the speed box to 200 and leave f.remote
                // null.
                Assert.True(command("Dump"));
                Assert.True(Wait(() => speed.Text == "200"));
                Assert.Null(f.remote);
                // Disconnect must end the routine without an exception, bring back the start
                // screen, clear the link field and leave the card at speed 0.
                Assert.True(command("Disconnect"));
                Assert.True(Wait(() => !routine.IsAlive));
                Assert.Null(error);
                Assert.True(OnStartScreen(f));
                Assert.Null(Field(f, "Serialport_com3"));
                Assert.Equal(0, card.GetSpeed());
            });
        }

        [Fact]
        public void AfterAnOvercountInABatchJobAnAdjustedSpeedThatIsNoNumberIsAskedForAgain()
        {
            using (var rig = Rig("# commands come from the test"))
                Run(f =>
            {
                RemoteStd remote = Connected(f, CountMode.RemoteMultiBatch);
                // Row columns: batch B01, then 3 packets of 12 in columns 3 and 4.
                f.subItemFirst = f.lstvList.Items.Add("1");
                foreach (string s in new[] { "B01", "", "3", "12", "", "", "", "" })
                    f.subItemFirst.SubItems.Add(s);
                SetField(f, "itNoperPacket", 12);
                SetField(f, "iTotal", 1);
                // The job the adjusted run starts anew: one batch of 3 packets of 12.
                remote.batchNo = f.cpData.iBacNo = 1;
                remote.packetNo = new[] { 3 };
                remote.Amount = new[] { 12 };
                f.cpData.Sensi = "5";
                f.cpData.feedSpeed_h = f.cpData.feedSpeed_l = "20";
                var card = (CounterCard)Field(f, "mySerialCom");
                // A count of 40 against 12 per packet is the overcount; valve state 4 is the value
                // the card reports after closing at count in SerialTests.
                card.SetCount(40);
                card.Chamber = 0;
                card.ValveState = 4;
                AnswerOvercount("");
                Exception error = null;
                var routine = new Thread(() => { try { Call(f, "remoteRoutine", (object)null); } catch (Exception e) { error = e; } });
                routine.Start();
                // The routine must open messFrame before the valve is closed at count 0.
                Assert.True(Wait(() => f.messFrame != null));
                card.CloseValveAtCount(0);
                // The wait also ends if the routine throws, so a failure shows up in error rather
                // than as a timeout.
                Answering(() => Assert.True(Wait(() => f.cpData.feedSpeed_h == "30" || error != null)));
                Assert.Null(error);
                remote.eCommand = "Disconnect";
                Assert.True(Wait(() => !routine.IsAlive));
            });
        }

        [Fact]
        public void AMalformedFrameGivesReceivedAbnormalData()
        {
            // After the crop name the frame carries only speed and sensitivity, with no gaps or
            // batch fields, so the form must warn and drop the link.
            using (var rig = Rig("Start,Wheat,60,5"))
                Run(f =>
            {
                Remote(f);
                Assert.Contains(warnings, w => w.Contains("Received abnormal data"));
                Assert.Null(Field(f, "Serialport_com3"));
                Assert.True(OnStartScreen(f));
            });
        }

        [Fact]
        public void WithoutCom3RemoteWarnsAndKeepsTheStartScreen()
        {
            using (var rig = Rig())
                Run(f =>
            {
                // With COM3 gone from dir, remote has no port to open.
                File.Delete(Path.Combine(dir, "COM3"));
                Remote(f);
                Assert.Contains(warnings, w => w.Contains("Please Exit Program"));
                Assert.True(OnStartScreen(f));
                // The count mode label must still be shown after the refused remote start.
                Assert.StartsWith("Count Mode", ((Label)Field(f, "lblCountMode")).Text);
            });
        }
    }
}
