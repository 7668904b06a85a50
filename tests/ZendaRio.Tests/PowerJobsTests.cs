/*
 * Covers Form1's power and shutdown paths: a long outage that shows the closing screen, writes the
 * inventory and powers off, and the outage counting in powerHandler fed over a serial pair. It
 * also covers refusing exit with a wrong code, the counter state dialog carrying a new delay to
 * the card, and the counter state button staying disabled when no card answered. Card traffic is
 * checked through DeviceRig.Saw, and shutdown through shutdown.log in dir.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    public class PowerJobsTests : Form1Harness
    {
        [Fact]
        public void ALongOutageShowsTheClosingScreenWritesTheInventoryAndPowersOff()
        {
            using (var rig = new DeviceRig(dir))
            {
                Form1 f = Answering(() => new Form1());
                f.Show();
                var cp = (cropData)Field(f, "cpData");
                // Inventory "12" is stored for S0009, which is why Inventory_TS.txt must contain
                // "S0009,12,".
                cp.Inventory = "12";
                cp.storeRemainder("S0009", DateTime.Now);
                // Creating POWER_OUT in dir is how this test starts the outage.
                File.WriteAllText(Path.Combine(dir, "POWER_OUT"), "");
                string log = Path.Combine(dir, "shutdown.log");
                // Two Wait periods are allowed because the outage has to run its course before the
                // log is written.
                Assert.True(Wait(() => File.Exists(log)) || Wait(() => File.Exists(log)));
                Assert.Contains("/s /f /t 0", File.ReadAllText(log));
                Assert.True(rig.Saw("PC> poweroff time 60"));
                Assert.Contains("S0009,12,", File.ReadAllText(Path.Combine(dir, "Inventory_TS.txt")));
                var closing = (Label)Field(f, "lblClosing");
                Assert.True(closing.Visible);
                // made visible by the form's own thread, which paints it
                Assert.False(closing.InvokeRequired);
                Assert.False(((Button)Field(f, "ID_bnTOTALIZE")).Visible);
                f.Close();
            }
        }

        [Fact]
        public void AnOutageCountsOnlyOnceTheClockMovesMoreThan1000WithoutABreak()
        {
            using (Form1 f = Answering(() => new Form1()))
            {
                // Creates a linked pseudo-terminal pair in dir: the form's STups opens COM2, and
                // the test writes device status lines to COM2.dev.
                Process socat = Process.Start(new ProcessStartInfo("socat", "pty,link=COM2,raw,echo=0 pty,link=COM2.dev,raw,echo=0")
                    { UseShellExecute = false, WorkingDirectory = dir });
                var com2 = new STups();
                var dev = new SerialPort("COM2.dev");
                try
                {
                    // The link must exist before either port can be opened.
                    Assert.True(Wait(() => File.Exists(Path.Combine(dir, "COM2.dev"))));
                    com2.Init_Com2();
                    dev.Open();
                    SetField(f, "Serialport_com2", com2);
                    SetField(f, "bPowerFlag", true);
                    SetField(f, "ExittoDesk", true);
                    var power = new Thread(() => Call(f, "powerHandler", (object)null));
                    power.Start();
                    // Each status line ends with \r. The helper waits until com2 has parsed sec
                    // into iTotal_sec, then pauses 200 ms so powerHandler can act on it.
                    Action<int, int> status = (blips, sec) =>
                    {
                        dev.Write("$status blips=" + blips + " sec=" + sec + " button=0\r");
                        Assert.True(Wait(() => com2.iTotal_sec == sec));
                        Thread.Sleep(200);
                    };
                    status(1, 100);
                    status(1, 1100);
                    // blips=0 at 1150 breaks the run, so the 100 to 1100 stretch (exactly 1000)
                    // does not count, and a new run starts at 1200.
                    status(0, 1150);
                    status(1, 1200);
                    // 2200 is exactly 1000 after 1200, so the thread must still be running.
                    status(1, 2200);
                    Assert.True(power.IsAlive);
                    // 2201 is 1001 after 1200, more than 1000 without a break, so powerHandler
                    // ends within 2 s and powerFlag is cleared.
                    status(1, 2201);
                    Assert.True(power.Join(2000));
                    Assert.False((bool)Field(f, "powerFlag"));
                }
                finally
                {
                    // The port, the STups and the pty process are closed even when an assert
                    // fails.
                    dev.Close();
                    com2.Dispose();
                    socat.Kill();
                    socat.WaitForExit();
                }
            }
        }

        [Fact]
        public void ExitWithAWrongCodeIsRefused()
        {
            // Every authoDialog is answered with "1234", which the exit path refuses.
            answers.Add(d =>
            {
                var a = d as authoDialog;
                if (a == null) return false;
                a.authoCode = "1234";
                a.DialogResult = DialogResult.OK;
                return true;
            });
            using (Form1 f = Answering(() => new Form1()))
            {
                // Warnings from construction are cleared, so only the exit's warning is checked.
                warnings.Clear();
                Answering(() => Call(f, "exitToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.Contains(warnings, w => w.Contains("Wrong password, try again !"));
                Assert.False((bool)Field(f, "ExittoDesk"));
                Assert.False(f.IsDisposed);
            }
        }

        [Fact]
        public void CounterStateShowsTheCardAndANewDelayReachesIt()
        {
            using (var rig = new DeviceRig(dir))
            {
                Form1 f = Answering(() => new Form1());
                f.Show();
                // The card's speed is set to 40 so the dialog can be checked to show it.
                var card = (CounterCard)Field(f, "mySerialCom");
                card.SetSpeed("40");
                string shown = null;
                answers.Add(d =>
                {
                    var s = d as CounterState;
                    if (s == null) return false;
                    // The speed the dialog displays is captured, and a delay of 400 is entered.
                    shown = s.turntableSpeed;
                    s.delayTime = "400";
                    s.DialogResult = DialogResult.OK;
                    return true;
                });
                Answering(() => Call(f, "ID_bnCOUNTERSTATE_Click", null, EventArgs.Empty));
                Assert.Equal("40", shown);
                // The new delay reaches both cpData and the card's close delay. The card's speed
                // reads 0 after the dialog.
                Assert.Equal(400, ((cropData)Field(f, "cpData")).iDelaytime);
                Assert.Equal(400, card.GetCloseDelay());
                Assert.Equal(0, card.GetSpeed());
                f.Close();
            }
        }

        [Fact]
        public void BackOnTheStartScreenCounterStateStaysOffAfterTheCardFailed()
        {
            // No DeviceRig is open here, so the card check at construction fails, and going back
            // to the start screen leaves the button disabled.
            using (Form1 f = Answering(() => new Form1()))
            {
                Call(f, "ShowFirstItems");
                Assert.False(((Button)Field(f, "ID_bnCOUNTERSTATE")).Enabled);
            }
        }
    }
}
