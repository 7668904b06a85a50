/*
 * Exercises the serial drivers CounterCard, STups and RemoteStd directly against a DeviceRig,
 * without a form. Each test gets a fresh temp directory that holds a job script and becomes the
 * current directory, and the silent test creates its COM1 and COM2 links there. Dispose restores
 * the old directory, stops the rig and deletes the directory. The script sends a full Start frame,
 * then a wait line, then a cut-short Start frame, which the remote test reads as Start followed by
 * Error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace ZendaRio.Tests
{
    public class SerialTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own unique directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "zr-serial-" + Guid.NewGuid().ToString("N"));
        readonly string oldDir = Directory.GetCurrentDirectory();
        readonly DeviceRig rig;

        public SerialTests()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "job.txt"), new[] { "Start,Wheat,60,5,3,4,2,3,20,2,30", "wait 1", "Start,Wheat,x" });
            rig = new DeviceRig(dir, Path.Combine(dir, "job.txt"));
            // Made current only after the rig has started; Dispose undoes this before it stops the
            // rig.
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
            rig.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart, which is about five seconds, and returns at the
        /// first true check.
        /// </summary>
        static bool WaitFor(Func<bool> f)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(50))
                if (f())
                    return true;
            return false;
        }

        /// <summary>
        /// Opens and pings the card, then sets myResetEvent, which every test here does before
        /// sending any command.
        /// </summary>
        static CounterCard OpenCard()
        {
            var card = new CounterCard();
            Assert.True(card.InitCom());
            Assert.True(card.Ping());
            card.myResetEvent.Set();
            return card;
        }

        [Fact]
        public void CounterCardStartUpCountsAndClosesAtCount()
        {
            CounterCard card = OpenCard();
            // SetCloseDelay returns 1 and the delay reads back unchanged; SetSpeed returns the
            // speed it set.
            Assert.Equal(1, card.SetCloseDelay(250));
            Assert.Equal(250, card.GetCloseDelay());
            Assert.Equal(50, card.SetSpeed("50"));
            Assert.Equal(50, card.GetSpeed());
            Thread.Sleep(500);
            // Half a second at speed 50 must give a nonzero count.
            Assert.True(card.GetCount() > 0);
            Assert.True(card.OpenValve());
            Assert.True(card.SetCount(0));
            Assert.True(card.CloseValveAtCountAndZeroCounter(5));
            int last = 0;
            // The card zeroes itself on closing at 5, so success is the count dropping below the
            // previous poll; last carries that reading from one poll to the next.
            Assert.True(WaitFor(() => { int now = card.GetCount(); bool zeroed = now < last; last = now; return zeroed; }));
            Assert.Equal(4, card.GetValveState());
            Assert.True(WaitFor(() => card.GetEnvelopeSensorState() == 1));
            Assert.Equal(0, card.SetSpeed("0"));
            // A non-numeric speed throws FormatException, yet the next SetSpeed must finish within
            // 5 s, so the card stays usable after the failed call.
            Assert.Throws<FormatException>(() => card.SetSpeed("5x"));
            Assert.True(Task.Run(() => card.SetSpeed("0")).Wait(5000));
            card.Dispose();
            Assert.False(card.mySerialPort.IsOpen);
        }

        [Fact]
        public void CounterCardSkipsRepliesWithOtherSequenceAndReadsFourByteCounts()
        {
            CounterCard card = OpenCard();
            card.SetSpeed("0");
            card.SetCount(70000);
            // A reply whose sequence is 100 ahead is put on the line first; GetCount must skip it
            // and still read 70000, which is above 65535 and so needs four bytes.
            card.mySerialPort.Write(card.MsgToBytes(17, card.seq + 100, 0), 0, 4);
            Assert.Equal(70000, card.GetCount());
            // The same skip must hold for the DIO state reply.
            card.mySerialPort.Write(card.MsgToBytes(18, card.seq + 100, 0), 0, 4);
            Assert.True(card.GetDIOState());
            Assert.Equal(0, card.D_Output_State_Low);
            card.mySerialPort.Close();
        }

        [Fact]
        public void SilentCardAndPowerUnitFailTheirCommandsInTime()
        {
            // A fresh subdirectory with socat pairs named COM1 and COM2 gives both drivers open
            // ports that nothing ever answers.
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(dir, "silent")).FullName);
            Process com1 = Process.Start("socat", "pty,link=COM1,raw,echo=0 pty,link=COM1.dev,raw,echo=0");
            Process com2 = Process.Start("socat", "pty,link=COM2,raw,echo=0 pty,link=COM2.dev,raw,echo=0");
            Assert.True(WaitFor(() => File.Exists("COM1") && File.Exists("COM2")));
            var card = new CounterCard();
            var ups = new STups();
            Assert.True(card.InitCom() && ups.Init_Com2());
            card.myResetEvent.Set();
            int count = 0;
            bool status = true;
            // All three calls share one task capped at 15 s, so a driver that waits forever fails
            // the test; the silent card must return -1 and getstatus false.
            bool inTime = Task.Run(() => { count = card.GetCount(); status = ups.send_getstatus("getstatus\r"); ups.send_poweroff("poweroff time 60\r\n"); }).Wait(15000);
            // The socat processes are killed before the assertions, so a failing assertion does
            // not leave them running.
            com1.Kill();
            com2.Kill();
            Assert.True(inTime);
            Assert.Equal(-1, count);
            Assert.False(status);
            card.Dispose();
            ups.Dispose();
        }

        [Fact]
        public void PowerUnitAnswersAndReportsOutage()
        {
            var ups = new STups();
            Assert.True(ups.Init_Com2());
            Assert.True(ups.send_Ping());
            Assert.True(ups.send_getstatus("getstatus\r"));
            // POWER_OUT is created in the current directory, and read_Com2 is then polled until
            // one blip and a positive iTotal_sec show the outage.
            File.WriteAllText("POWER_OUT", "");
            Assert.True(WaitFor(() => ups.read_Com2() && ups.com2_blips == 1 && ups.iTotal_sec > 0));
            Assert.StartsWith("$status blips=1", ups.readStr_1);
            Assert.False(ups.isButtonPush());
            ups.Dispose();
        }

        [Fact]
        public void RemoteParsesStartSendsDataAndFlagsBadFrame()
        {
            // A first link is opened and disposed at once; the second must still open the port.
            new RemoteStd().Dispose();
            var remote = new RemoteStd();
            Assert.True(remote.InitCom());
            Assert.True(WaitFor(() => remote.Ping() && remote.eCommand == "Start"));
            // Fields follow the frame order: crop, speed, sensitivity, horigap, vergap, batch
            // count 2, then a packet count and amount for each batch, here 3 of 20 and 2 of 30.
            Assert.Equal(new object[] { "Wheat", "60", "5", "3", "4", 2 },
                new object[] { remote.cropName, remote.speed, remote.sensitivityStr, remote.horigapStr, remote.vergapStr, remote.batchNo });
            Assert.Equal(new[] { 3, 2 }, remote.packetNo);
            Assert.Equal(new[] { 20, 30 }, remote.Amount);
            // eCommand is cleared so that the Error seen later can only come from the cut-short
            // Start,Wheat,x frame.
            remote.eCommand = "";
            remote.sendData("Data", "12", 1);
            Assert.True(WaitFor(() => rig.Saw("PC> Data,12,1")));
            Assert.True(WaitFor(() => remote.eCommand == "Error"));
            remote.Dispose();
        }
    }
}
