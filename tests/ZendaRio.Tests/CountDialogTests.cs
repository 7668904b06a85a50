using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    public class CountDialogTests
    {
        /// <summary>
        /// The true argument searches nested containers, and [0] takes the first match. A name with
        /// no match throws IndexOutOfRangeException, and a control of another type throws
        /// InvalidCastException; either one fails the test.
        /// </summary>
        internal static T C<T>(Form f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Builds two rows, each a name followed by five values; m_iSize says how many cropParam
        /// rows are in use.
        /// </summary>
        static cropData Crops()
        {
            var cp = new cropData();
            cp.cropParam[0] = new[] { "Wheat", "5", "40", "100", "3", "4" };
            cp.cropParam[1] = new[] { "Rice", "4", "35", "120", "2", "3" };
            cp.m_iSize = 2;
            return cp;
        }

        [Fact]
        public void CroplistSetsTheChosenCrop()
        {
            cropData cp = Crops();
            using (var f = new Croplist(1))
            {
                f.setCropPara(cp);
                // Button.PerformClick raises Click only when the button can be selected, and that
                // needs the form to be visible.
                f.Show();
                C<ListView>(f, "lvCrop").Items[1].Selected = true;
                C<Button>(f, "btOk").PerformClick();
                Assert.Equal(DialogResult.OK, f.DialogResult);
                Assert.Equal("OK", f.iFlag);
            }
            // Checked after the form is disposed, because the choice is kept in cp. Row 1 (Rice)
            // gives iSelected 1, Sensi from field 1, feedSpeed_h from field 2 and iDelaytime
            // parsed from field 3, so "120" becomes 120.
            Assert.Equal(new object[] { 1, "Rice", "4", "35", 120 },
                new object[] { cp.iSelected, cp.Cropname, cp.Sensi, cp.feedSpeed_h, cp.iDelaytime });
        }

        [Fact]
        public void CroplistBackGivesRetryAndStoredProgramGivesStorePrm()
        {
            cropData cp = Crops();
            using (var f = new Croplist(0))
            {
                f.setCropPara(cp);
                f.Show();
                C<Button>(f, "btBack").PerformClick();
                Assert.Equal(DialogResult.Retry, f.DialogResult);
                Assert.Equal("Back", f.iFlag);
            }
            // Path_File is static, so the test points it at a temporary folder holding a stored
            // program file for btStored to load. The finally block restores it whatever the
            // outcome.
            string old = cropData.Path_File, dir = Path.Combine(Path.GetTempPath(), "zr-dlg1-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Stored programs carry seven fields, one more than crop rows. The assertion below
            // shows fields 1 to 4 landing in Sensi, feedSpeed_h, feedSpeed_l and iDelaytime.
            File.WriteAllLines(Path.Combine(dir, "stored program.txt"), new[] { "Wheat fast,5,60,20,150,3,4", "Rice slow,4,30,10,120,2,3" });
            cropData.Path_File = dir;
            try
            {
                using (var f = new Croplist(1))
                {
                    f.setCropPara(cp);
                    f.Show();
                    C<Button>(f, "btStored").PerformClick();
                    // No row is selected before btOk, yet the expected result is the first stored
                    // program, with iSelected 0.
                    C<Button>(f, "btOk").PerformClick();
                    Assert.Equal("storePrm", f.iFlag);
                }
            }
            finally
            {
                cropData.Path_File = old;
                Directory.Delete(dir, true);
            }
            Assert.Equal(new object[] { "Wheat fast", "5", "60", "20", 150, 0 },
                new object[] { cp.Cropname, cp.Sensi, cp.feedSpeed_h, cp.feedSpeed_l, cp.iDelaytime, cp.iSelected });
        }

        [Fact]
        public void TotalizeDialogKeepsTheCropSpeedsAfterDispose()
        {
            cropData cp = Crops();
            cp.Cropname = "Wheat";
            cp.feedSpeed_h = "60";
            cp.Sensi = "5";
            var d = new TOTATLIZEDIAL1();
            d.setCropPara(cp, 0);
            d.Show();
            C<Button>(d, "btOk").PerformClick();
            Assert.Equal(DialogResult.OK, d.DialogResult);
            d.Dispose();
            // The expected FeedValue_l of "20" does not come from cp, whose feedSpeed_l is never
            // set here. The other two values follow cp's feedSpeed_h and Sensi.
            Assert.Equal(new[] { "60", "20", "5" }, new[] { d.FeedValue_h, d.FeedValue_l, d.SenValue });
        }

        [Fact]
        public void SingleBatchNextKeepsLoopingAndOkEndsIt()
        {
            using (var sb = new SingleBatch())
            {
                sb.passPt(Crops());
                sb.SourceID = "B01";
                sb.PacketID = "P01";
                sb.Show();
                sb.tbPacketNo.Text = "2";
                sb.tbNoPerPacket.Text = "50";
                sb.tbLocation.Text = "Shelf 3";
                // Next records the typed values and sets iNext without giving the dialog the OK
                // result; OK then clears iNext.
                sb.btnNext.PerformClick();
                Assert.True(sb.iNext);
                Assert.NotEqual(DialogResult.OK, sb.DialogResult);
                Assert.Equal(new[] { "B01", "P01", "2", "50", "Shelf 3" },
                    new[] { sb.SourceID, sb.PacketID, sb.PacketNo, sb.NoPacket, sb.Location });
                C<Button>(sb, "btOk").PerformClick();
                Assert.False(sb.iNext);
                Assert.Equal(DialogResult.OK, sb.DialogResult);
                // A Cancel after Next must still leave iNext false and the result Cancel.
                sb.btnNext.PerformClick();
                C<Button>(sb, "btCancel").PerformClick();
                Assert.False(sb.iNext);
                Assert.Equal(DialogResult.Cancel, sb.DialogResult);
            }
        }
    }

    /// <summary>
    /// xUnit builds a new instance for each test and calls Dispose after it. Each test therefore
    /// has its own folder, device processes and serial port.
    /// </summary>
    public class CardDialogTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "zr-dlg1-" + Guid.NewGuid().ToString("N"));
        readonly string oldDir = Directory.GetCurrentDirectory();
        readonly DeviceRig rig;
        readonly CounterCard card = new CounterCard();

        public CardDialogTests()
        {
            Directory.CreateDirectory(dir);
            rig = new DeviceRig(dir);
            // InitCom runs with dir as the current folder, where the rig has just placed its COM
            // links.
            Directory.SetCurrentDirectory(dir);
            Assert.True(card.InitCom());
            Assert.True(card.Ping());
            card.myResetEvent.Set();
        }

        public void Dispose()
        {
            // Closes the port before the rig kills the device processes. dir stays the current
            // folder only until just before it is deleted.
            card.mySerialPort.Close();
            Directory.SetCurrentDirectory(oldDir);
            rig.Dispose();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void CounterStateReadsTheCardAndReturnsTheDelay()
        {
            // These card settings are what btRefresh must read back. The "100" put into delayTime
            // beforehand is shown until the refresh replaces it with the card's 250.
            card.SetCloseDelay(250);
            card.SetSpeed("30");
            card.CloseValve();
            using (var f = new CounterState(new cropData(), card))
            {
                f.delayTime = "100";
                f.Show();
                Shows("lblnDelay", f, "100");
                CountDialogTests.C<Button>(f, "btRefresh").PerformClick();
                Assert.Equal(new[] { "250", "30", "Closed" }, new[] { f.delayTime, f.turntableSpeed, f.valveState });
                Shows("lblnSpeed", f, "30");
                CountDialogTests.C<Button>(f, "btOk").PerformClick();
                Assert.Equal(DialogResult.OK, f.DialogResult);
            }
            card.SetSpeed("0");
        }

        static void Shows(string name, Form f, string text)
        {
            Assert.Equal(text, CountDialogTests.C<Control>(f, name).Text);
        }

        [Fact]
        public void MoreButtonZeroesTogglesTheValveAndEndsTheSession()
        {
            card.SetSpeed("0");
            card.SetCount(7);
            card.OpenValve();
            using (var f = new moreButton(new cropData()))
            {
                // The second argument decides whether btZero is usable. With 48 it zeroes the
                // count from 7 to 0; with 49 at the end of the test it is expected to be disabled.
                f.setPara(card, 48);
                f.valueZer = "7";
                f.valveState(card.ValveState);
                f.Show();
                CountDialogTests.C<Button>(f, "btZero").PerformClick();
                Assert.Equal("0", f.valueZer);
                Assert.Equal(0, card.GetCount());
                // The valve was opened above, so the toggle closes it and the button then offers
                // to open it.
                CountDialogTests.C<Button>(f, "btValve").PerformClick();
                Assert.Equal(EvlopeValve.CLOSED, card.ValveState);
                Shows("btValve", f, "Open Valve");
                CountDialogTests.C<Button>(f, "btLogout").PerformClick();
                Assert.True(f.iFlag);
                Assert.False(f.iLogFlag);
                f.setPara(card, 49);
                Assert.False(CountDialogTests.C<Button>(f, "btZero").Enabled);
            }
        }
    }
}
