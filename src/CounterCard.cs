/*
 * Drives a counter and valve card over a serial port by building checksummed command frames,
 * writing them to COM1 and reading the numbered replies. InitCom opens the port and must succeed
 * before any command is sent. Each command method advances the shared seq counter and asks
 * MsgToBytes or MsgToBytes_ADC_DAC for a frame, which also sets cmdSend as the byte count to
 * write. It then writes the frame and polls ReadData until a reply in buf1 carries the same
 * sequence byte. Every sending method except Ping holds myResetEvent while it does this, so only
 * one of them uses the port and buf1 at a time. The valve methods release that event before
 * calling SetDO, which takes it again.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Text;
using System.Threading;


public partial class CounterCard : IDisposable
{
    
    // Class properties below
    public string message;
    /// <summary>
    /// Created and opened by InitCom; every command method writes and reads through it.
    /// </summary>
    public SerialPort mySerialPort;
    /// <summary>
    /// Works as a one-at-a-time gate: each command method waits on it before touching seq, the port
    /// and buf1, and sets it when done, which lets exactly one waiting caller through.
    /// </summary>
    public AutoResetEvent myResetEvent;
    /// <summary>
    /// Byte count of the frame last built by MsgToBytes or MsgToBytes_ADC_DAC; callers pass it to
    /// Write right after building, so building another frame in between would change it.
    /// </summary>
    public int cmdSend;
    /// <summary>
    /// Reply length the last built command expects; several commands leave it unchanged, and
    /// ReadData relies on the frame's own length byte instead.
    /// </summary>
    public int cmdRead;
    /// <summary>
    /// Shared receive buffer: ReadData puts a whole reply frame here, with the length in byte 0,
    /// the sequence in byte 1, the status in byte 2 (0 means success) and any payload from byte 3.
    /// </summary>
    public byte[] buf1; // 4096 size
    /// <summary>
    /// Sequence byte of the last command; each guarded method increments it before building a
    /// frame, wrapping 255 to 0, so with the default 0 the first command carries 1.
    /// </summary>
    public int seq;
    /// <summary>
    /// These four bytes are filled by GetDIOState from a successful reply and keep their old values
    /// when that call fails.
    /// </summary>
    public byte D_Input_State_High;
    public byte D_Input_State_Low;
    public byte D_Output_State_High;
    public byte D_Output_State_Low;
    /// <summary>
    /// Cached valve state, set only by OpenValve, CloseValve and the ValveState setter; nothing
    /// here reads it back from the card.
    /// </summary>
    private int iValveState;
    /// <summary>
    /// Backing value for Chamber; the code here only sets it in the constructor and through the
    /// setter.
    /// </summary>
    private int iFull;
    // A command gives up after this many reads without its reply, about 3 s at ReadData's
    // 100 ms timeout.
    private const int maxReads = 30;

    // Constructor
    public CounterCard()
    {
        // The event starts unsignalled, so the first WaitOne in any command method blocks until
        // myResetEvent has been set once from outside the command methods.
        myResetEvent = new AutoResetEvent(false);
        // All reply frames land here; the length is a single byte, so a frame never uses more than
        // 255 of the 4096 bytes.
        this.buf1 = new byte[4096];
        this.iValveState = 0;
        this.iFull = 0;
        D_Input_State_Low = 0;
        D_Input_State_High = 0;
        D_Output_State_Low = 0;
        D_Output_State_High = 0;
    }


    // Releases the serial port, the reset event and the receive buffer.
    private void ReleaseResources()
    {
        // This check lets Dispose run even when InitCom was never called.
        if (this.mySerialPort != null)
        {
            this.mySerialPort.Dispose();
        }
        // Clearing buf1 means any later ReadData or reply access fails.
        if (this.myResetEvent != null)
        {
            // Once the event is disposed, the WaitOne at the start of every command method throws
            // ObjectDisposedException.
            this.myResetEvent.Dispose();
        }
        this.buf1 = null;
    }

    // Open the serial port on COM1
    public bool InitCom()
    {
        // Each call builds a new port object with fixed settings: COM1, 115200 baud, 8 data bits,
        // no parity, one stop bit and no handshake.
        this.mySerialPort = new SerialPort();
        this.mySerialPort.PortName = "COM1";
        this.mySerialPort.BaudRate = 115200;
        this.mySerialPort.Parity = Parity.None;
        this.mySerialPort.StopBits = StopBits.One;
        this.mySerialPort.DataBits = 8;
        this.mySerialPort.Handshake = Handshake.None;
        // Open throws if the port is missing or already in use, so a failure normally surfaces as
        // an exception rather than as a false return.
        this.mySerialPort.Open();
        int opened;
        if (this.mySerialPort.IsOpen)
        {
            opened = 1;
        }
        else
        {
            opened = 0;
        }
        return opened != 0;
    }

    // The Ping function is similar to the ping command used in networking,
    // This command sends an inquiry at 4 bytes, and depending on the response
    // the value is returned.
    public bool Ping()
    {
        // Unlike the other commands, this one does not wait on myResetEvent, advance seq or check
        // the reply's sequence byte, so any reply read within the next two seconds counts.
        int retries = 0;
        bool result = false;
        // Uses the fixed sequence byte 1, so the frame is 4, 1, 1 and checksum 250, since 4 + 1 +
        // 1 = 6 and 256 - 6 = 250.
        byte[] request = this.MsgToBytes(1, 1, 0);
        this.mySerialPort.Write(request, 0, 4);
        DateTime now = DateTime.Now;
        // Time is kept as seconds within the hour; the hour wrap is handled below by adding 3600
        // and taking the remainder.
        int startSeconds = now.Minute * 60 + now.Second;
        int elapsed;
        do
        {
            // The loop keeps reading for the full wait even after a success, so a later reply can
            // change result again.
            if (this.ReadData())
            {
                // A zero status byte counts as success; a non-zero one triggers up to two resends,
                // and a third non-zero reply sets false.
                if (this.buf1[2] == 0)
                {
                    result = true;
                }
                else if (retries < 2)
                {
                    this.mySerialPort.Write(request, 0, 4);
                    retries++;
                }
                else
                {
                    result = false;
                }
            }
            now = DateTime.Now;
            // Example across the hour: a start at 59:59 gives 3599 and a time of 00:01 gives 1, so
            // (1 - 3599 + 3600) % 3600 = 2, which ends the loop. Because the count moves in whole
            // seconds, the wait lasts between about one and two seconds, plus up to one 100 ms
            // read timeout.
            elapsed = (now.Minute * 60 + now.Second - startSeconds + 3600) % 3600;
        }
        while (elapsed < 2);
        return result;
    }

    // Reads one reply frame into buf1. The first byte of a frame is its length; cmdRead is not
    // used because some commands leave it at the previous command's value.
    public bool ReadData()
    {
        // Each Read below waits at most 100 ms for data before throwing TimeoutException.
        this.mySerialPort.ReadTimeout = 100;
        try
        {
            // The first byte read is the frame length, stored in buf1[0].
            int n = this.mySerialPort.Read(this.buf1, 0, 1);
            // Read can return fewer bytes than asked for, so the loop keeps appending until n
            // reaches the length; a length of 0 or 1 skips the loop and returns just that byte.
            while (n < this.buf1[0])
            {
                n += this.mySerialPort.Read(this.buf1, n, this.buf1[0] - n);
            }
            return true;
        }
        catch (TimeoutException)
        {
            // A timeout on the length byte or partway through a frame lands here; bytes already
            // stored stay in buf1.
            return false;
        }
    }

    // This function constructs messages according to the card's interface protocol.
    // The commands are listed in a C# switch statement
    public byte[] MsgToBytes(int cmd, int seque, int data)
    {
        // Stays null for any command number not listed below, and the default case returns it as
        // null.
        byte[] array = null;
        byte[] dataBytes;
        short sum;
        int check;
        switch (cmd)
        {
            // Ping
            case 1:
                // Every frame has the layout length, sequence, command, payload, checksum, and the
                // checksum makes all bytes of the frame sum to 0 modulo 256.
                array = new byte[4];
                this.cmdRead = 4;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                // The & binds looser than +, so the whole sum is masked to a byte. Example with
                // seque 7: 4 + 1 + 7 = 12, so check = 244, and 4 + 7 + 1 + 244 = 256, which is 0
                // modulo 256.
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Get digital IO state
            case 3:
                array = new byte[4];
                // The request is 4 bytes but an 8-byte reply is expected.
                this.cmdRead = 8;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Set digital output
            case 4:
                array = new byte[6];
                this.cmdRead = 4;
                this.cmdSend = 6;
                array[0] = 6;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                // The data packs two nibbles: SetDO passes doIndex * 16 + value, so doIndex 1 and
                // value 0 give 16, sent as 1 then 0.
                array[3] = (byte)(data >> 4);
                array[4] = (byte)(data & 15);
                // Checksum example for doIndex 1, value 0 and sequence 2: 6 + 2 + 4 + 1 + 0 = 13,
                // so the check byte is 243.
                sum = (short)(array[4] + array[3] + array[2] + array[1] + array[0] & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[5] = (byte)check;
                break;
            // Set flow rate
            case 16:
                array = new byte[8];
                this.cmdSend = 8;
                this.cmdRead = 8;
                array[0] = 8;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                // BitConverter writes the int in the machine's byte order; the getters below
                // decode payloads with byte 3 as the least significant, which matches this on a
                // little-endian machine.
                dataBytes = BitConverter.GetBytes(data);
                for (int i = 0; i < dataBytes.Length; i++)
                {
                    array[i + 3] = dataBytes[i];
                }
                // Adds all seven bytes before the check byte, only grouped differently.
                sum = (short)(array[0] + (array[3] + cmd + (array[6] + array[5] + array[4])) + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[7] = (byte)check;
                break;
            // Get flow rate
            case 17:
                array = new byte[4];
                this.cmdRead = 8;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Get counter
            case 18:
                array = new byte[4];
                this.cmdRead = 8;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Set count
            case 19:
                array = new byte[8];
                // This case, like 21, 22, 27 and 28, leaves cmdRead at whatever the previous
                // command set.
                this.cmdSend = 8;
                array[0] = 8;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                dataBytes = BitConverter.GetBytes(data);
                for (int i = 0; i < dataBytes.Length; i++)
                {
                    array[i + 3] = dataBytes[i];
                }
                sum = (short)(array[0] + (array[3] + cmd + (array[6] + array[5] + array[4])) + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[7] = (byte)check;
                break;
            // Close valve
            case 20:
                array = new byte[4];
                this.cmdRead = 4;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Close valve at count, and close valve at count and zero the counter
            case 21:
            // Both commands share one 8-byte layout, and only the command byte differs.
            case 22:
                array = new byte[8];
                this.cmdSend = 8;
                array[0] = 8;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                dataBytes = BitConverter.GetBytes(data);
                for (int i = 0; i < dataBytes.Length; i++)
                {
                    array[i + 3] = dataBytes[i];
                }
                sum = (short)(array[0] + (array[3] + cmd + (array[6] + array[5] + array[4])) + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[7] = (byte)check;
                break;
            // Open valve
            case 23:
                array = new byte[4];
                this.cmdRead = 4;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Inquire valve state
            case 24:
                array = new byte[4];
                // The valve, sensor and command 26 queries expect a 5-byte reply, whose single
                // payload byte is at index 3.
                this.cmdRead = 5;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Inquire envelope sensor state
            case 25:
                array = new byte[4];
                this.cmdRead = 5;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            case 26:
                // Same 4-byte request and 5-byte reply length as the two cases above, with command
                // byte 26.
                array = new byte[4];
                this.cmdRead = 5;
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Set close delay
            case 27:
                array = new byte[8];
                this.cmdSend = 8;
                array[0] = 8;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                dataBytes = BitConverter.GetBytes(data);
                for (int i = 0; i < dataBytes.Length; i++)
                {
                    array[i + 3] = dataBytes[i];
                }
                sum = (short)(array[0] + (array[3] + cmd + (array[6] + array[5] + array[4])) + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[7] = (byte)check;
                break;
            // Get close delay
            case 28:
                array = new byte[4];
                // cmdRead is not set here, though GetCloseDelay reads a 4-byte payload from the
                // reply.
                this.cmdSend = 4;
                array[0] = 4;
                array[1] = (byte)seque;
                array[2] = (byte)cmd;
                sum = (short)(array[0] + cmd + seque & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                array[3] = (byte)check;
                break;
            // Other commands are not built here
            default:
                // Leaves array null.
                break;
        }
        return array;
    }

    // Builds the messages for the ADC and DAC commands
    public byte[] MsgToBytes_ADC_DAC(int cmd, int seque, byte adc_Index, int value)
    {
        // Null is returned for any command other than 5, 6 or 7, since the switch has no default.
        byte[] result = null;
        short sum;
        int check;
        switch (cmd)
        {
            // Set DAC
            case 5:
                // The layout is length 9, sequence, command 5, channel index, four value bytes in
                // machine order, then the checksum.
                result = new byte[9];
                this.cmdRead = 4;
                this.cmdSend = 9;
                result[0] = 9;
                result[1] = (byte)seque;
                result[2] = 5;
                result[3] = adc_Index;
                byte[] bytes = BitConverter.GetBytes(value);
                for (int i = 0; i < bytes.Length; i++)
                {
                    result[i + 4] = bytes[i];
                }
                // Adds bytes 0 to 7, with result[2] written as the constant 5.
                sum = (short)(result[3] + seque + (result[7] + result[6] + result[5] + result[4]) + result[0] + 5 & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                result[8] = (byte)check;
                break;
            // Read ADC
            case 6:
                // The Read ADC request is 5 bytes: the channel index sits at byte 3 and the
                // checksum at byte 4.
                result = new byte[5];
                this.cmdRead = 4;
                this.cmdSend = 5;
                result[0] = 5;
                result[1] = (byte)seque;
                result[2] = 6;
                result[3] = adc_Index;
                sum = (short)(result[3] + result[2] + result[1] + result[0] & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                result[4] = (byte)check;
                break;
            // Calibrate ADC and DAC
            case 7:
                result = new byte[4];
                this.cmdSend = 4;
                this.cmdRead = 4;
                result[0] = 4;
                result[1] = (byte)seque;
                result[2] = 7;
                sum = (short)(seque + result[0] + 7 & 255);
                if (sum == 0)
                {
                    check = 0;
                }
                else
                {
                    check = 256 - sum;
                }
                result[3] = (byte)check;
                break;
        }
        return result;
    }

    // The SetCount function is a wrapper to correctly format the desiredPulseCount according to the protocol doc
    // and to call the function to send it down the serial port.
    public bool SetCount(int desiredPulseCount)
    {
        // Blocks until no other command holds the gate; the Set call at the end releases it.
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        // Wrap example: 254 becomes 255 and 255 becomes 0, so the sequence byte cycles through all
        // 256 values.
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        // Example with sequence 3 and count 1000 on a little-endian machine: the payload is 232,
        // 3, 0, 0, so the sum is 8 + 3 + 19 + 232 + 3 = 265, which masks to 9, and the check byte
        // is 247.
        byte[] array = this.MsgToBytes(19, this.seq, desiredPulseCount);
        // cmdSend was just set to 8 by MsgToBytes, the length of this frame.
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        // Gives the card 50 ms before the first read.
        Thread.Sleep(50);
        // A retry is counted only when ReadData returns data with a different sequence number.
        // After more than three mismatches, or maxReads reads without the reply, the default
        // result is returned.
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    result = this.buf1[2] == 0;
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        // The gate is released on every path out of the loop, including running out of reads, so
        // the next waiting command can run.
        this.myResetEvent.Set();
        return result;
    }

    // The GetCount function is a wrapper to send a request for the count, and decode the bytes returned.
    public int GetCount()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(18, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        // -1 is returned when no matching reply arrives or the status is non-zero.
        int result = -1;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    byte[] reply = this.buf1;
                    if (reply[2] == 0)
                    {
                        // Payload bytes 3 to 6 are read least significant first, so 0x10, 0x27, 0,
                        // 0 give 0x2710 = 10000. With C#'s default unchecked arithmetic, a byte 6
                        // of 128 or more wraps, so the four bytes read as a signed 32-bit number.
                        result = ((reply[6] * 256 + reply[5]) * 256 + reply[4]) * 256 + reply[3];
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // The SetSpeed function is a wrapper to convert the desired speed into a bytes, and set it at the counter
    public int SetSpeed(string sSpeed)
    {
        // The card value is 2.5 times the speed with integer division, so "100" gives 250 and "3"
        // gives 7. int.Parse throws on text that is not a whole number, and it runs before the
        // gate is taken.
        int speedValue = int.Parse(sSpeed) * 5 / 2;
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(16, this.seq, speedValue);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        Thread.Sleep(50);
        // -1 means no matching reply arrived or the status was non-zero.
        int result = -1;
        int retries = 0;
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    byte[] reply = this.buf1;
                    if (reply[2] == 0)
                    {
                        // Undoes the 2.5 scaling on the reply's payload: 250 becomes 500 / 5 =
                        // 100, and 7 becomes 14 / 5 = 2.8, truncated to 2.
                        result = (int)(((((reply[6] * 256 + reply[5]) * 256 + reply[4]) * 256 + reply[3]) << 1) / 5d);
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // The GetSpeed function is a wrapper to convert the returned bytes into a speed, and return it
    public int GetSpeed()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(17, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        int result = -1;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    byte[] reply = this.buf1;
                    if (reply[2] == 0)
                    {
                        // Same conversion as SetSpeed's reply, so a raw 250 gives 100.
                        result = (int)(((((reply[6] * 256 + reply[5]) * 256 + reply[4]) * 256 + reply[3]) << 1) / 5d);
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // The closeValve command is corrected formatted, then sent to the card.
    public bool CloseValve()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(20, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    if (this.buf1[2] == 0)
                    {
                        result = true;
                        // Only the cached state changes here; ValveState returns it without asking
                        // the card.
                        this.iValveState = ZendaRio.EvlopeValve.CLOSED;
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        // The gate must be released before SetDO, which waits on the same event; calling it while
        // still holding the gate would block forever.
        this.myResetEvent.Set();
        if (result)
        {
            // Output 1 is set to 0 after a successful close; SetDO's own result does not affect
            // the return value.
            this.SetDO(1, 0);
        }
        return result;
    }

    // The closeValveAtCount command is wrapper to format the message correctly.
    public bool CloseValveAtCount(int desiredCount)
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        // desiredCount goes into the four payload bytes in machine byte order.
        byte[] array = this.MsgToBytes(21, this.seq, desiredCount);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    result = this.buf1[2] == 0;
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        // Unlike CloseValve, a success here leaves iValveState unchanged but still drives output 1
        // to 0.
        if (result)
        {
            this.SetDO(1, 0);
        }

        return result;
    }

    // Closes the valve at the desired count and zeroes the counter.
    public bool CloseValveAtCountAndZeroCounter(int desiredCount)
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        // Same frame as CloseValveAtCount apart from command byte 22.
        byte[] array = this.MsgToBytes(22, this.seq, desiredCount);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    result = this.buf1[2] == 0;
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        if (result)
        {
            // As in the other close methods, output 1 is driven to 0 only after the gate is
            // released.
            this.SetDO(1, 0);
        }
        return result;
    }

    // The open valve command opens the valve on command
    public bool OpenValve()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(23, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    if (this.buf1[2] == 0)
                    {
                        result = true;
                        this.iValveState = ZendaRio.EvlopeValve.OPENED;
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        if (result)
        {
            // After a successful open, output 0 is set to 0, again only after the gate is
            // released.
            this.SetDO(0, 0);
        }
        return result;
    }

    // Get valve state returns an integer indicating the valve state
    public int GetValveState()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(24, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        // 0 is returned when no matching reply arrives.
        int result = 0;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                byte[] reply = this.buf1;
                if (reply[1] == this.seq)
                {
                    // The status byte at index 2 is not checked here; the state comes straight
                    // from payload byte 3, and iValveState is not updated.
                    byte state = reply[3];
                    // A state above 4 ends the loop with the result 0, as when retries run out.
                    if (state <= 4)
                    {
                        result = state;
                    }
                    break;
                }
                else
                {
                    if (retries > 3)
                    {
                        break;
                    }
                    retries++;
                    Thread.Sleep(50);
                }
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // Get envelope sensor state - returns 0 or 1, or 2 when the card does not answer.
    public int GetEnvelopeSensorState()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(25, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        // 2 stays as the result when no reply matches or its status is non-zero.
        int result = 2;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    byte[] reply = this.buf1;
                    if (reply[2] == 0)
                    {
                        // Only the lowest bit of payload byte 3 is kept, so a byte of 3 yields 1.
                        result = reply[3] & 1;
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // Placeholder, always reports success
    public int AdvanceEnvelopeChanger()
    {
        return 1;
    }

    // Sends a request for digital io state, and sets the properties high and low accordingly.
    public bool GetDIOState()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(3, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        // A false result also means the four state fields still hold their previous values.
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    byte[] reply = this.buf1;
                    if (reply[2] == 0)
                    {
                        // The high output byte is always cleared; the reply supplies one output
                        // byte and two input bytes, at indexes 3, 4 and 5.
                        this.D_Output_State_High = 0;
                        this.D_Output_State_Low = reply[3];
                        this.D_Input_State_High = reply[4];
                        this.D_Input_State_Low = reply[5];
                        result = true;
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // Sets the Digital IO - and returns the result as confirmation.
    public bool SetDO(byte doIndex, byte value)
    {

        // The valve methods also call this, after they have released the gate; calling it while
        // the same thread holds the gate would block.
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        // doIndex goes in the high nibble and value in the low one, and MsgToBytes splits them
        // apart again; a value above 15 carries into the index byte, so 2 and 20 arrive as 3 and
        // 4.
        byte[] array = this.MsgToBytes(4, this.seq, doIndex * 16 + value);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    result = this.buf1[2] == 0;
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // Get close delay
    public int GetCloseDelay()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes(28, this.seq, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        // -1 means no matching reply arrived or the status was non-zero.
        int result = -1;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    byte[] reply = this.buf1;
                    if (reply[2] == 0)
                    {
                        // Decoded like GetCount: payload bytes 3 to 6, least significant first,
                        // with no unit conversion.
                        result = ((reply[6] * 256 + reply[5]) * 256 + reply[4]) * 256 + reply[3];
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // Set close delay - returns 1 on success, 0 otherwise
    public int SetCloseDelay(int delayMs)
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        // delayMs goes into the payload unchanged, in machine byte order.
        byte[] array = this.MsgToBytes(27, this.seq, delayMs);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    result = this.buf1[2] == 0;
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        // Converts the outcome to 1 for success and 0 for a non-zero status or no reply.
        return result ? 1 : 0;
    }

    // Sets a DAC output value
    public bool SetDAC(byte adc_Index, int value)
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        // Builds the 9-byte frame with the channel index followed by four value bytes.
        byte[] array = this.MsgToBytes_ADC_DAC(5, this.seq, adc_Index, value);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    result = this.buf1[2] == 0;
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // Calibrates the analogue to digital and digital to analogue converters.
    public bool ADC_DAC_Calib()
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes_ADC_DAC(7, this.seq, 0, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        bool result = false;
        int retries = 0;
        // Waits 500 ms instead of the usual 50 before the first read; the loop then allows up to
        // maxReads more reads of up to 100 ms each.
        Thread.Sleep(500);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    result = this.buf1[2] == 0;
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    // This appears to read raw data from the analogue to digital convertor
    public int readADC(byte Channel)
    {
        this.myResetEvent.WaitOne();
        int seq = this.seq;
        if (seq >= 255)
        {
            this.seq = 0;
        }
        else
        {
            this.seq = seq + 1;
        }
        byte[] array = this.MsgToBytes_ADC_DAC(6, this.seq, Channel, 0);
        this.mySerialPort.Write(array, 0, this.cmdSend);
        // 0 is returned when no matching reply arrives or the status is non-zero, which a caller
        // cannot tell apart from a zero reading.
        int result = 0;
        int retries = 0;
        Thread.Sleep(50);
        for (int reads = 0; reads < maxReads; reads++)
        {
            if (this.ReadData())
            {
                if (this.buf1[1] == this.seq)
                {
                    byte[] reply = this.buf1;
                    if (reply[2] == 0)
                    {
                        // Same four-byte decode as GetCount; the request sets cmdRead to 4, but
                        // the reply's length byte decides how much is read.
                        result = ((reply[6] * 256 + reply[5]) * 256 + reply[4]) * 256 + reply[3];
                    }
                    break;
                }
                if (retries > 3)
                {
                    break;
                }
                retries++;
                Thread.Sleep(50);
            }
        }
        this.myResetEvent.Set();
        return result;
    }

    /// <summary>
    /// Reads and writes the cached iValveState; setting it sends nothing to the card.
    /// </summary>
    public int ValveState
    {
        get
        {
            return this.iValveState;
        }
        set
        {
            this.iValveState = value;
        }
    }

    /// <summary>
    /// Exposes iFull directly, and neither get nor set talks to the card.
    /// </summary>
    public int Chamber
    {
        get
        {
            return this.iFull;
        }
        set
        {
            this.iFull = value;
        }
    }

    /// <summary>
    /// Only the disposing path releases anything; called with false, the method does nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.ReleaseResources();
        }
    }

    /// <summary>
    /// Releases the port, the gate and the buffer, after which no command method can be used.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
