/*
 * Runs a serial link to a remote controller: InitCom opens COM3 and hooks readData, which first
 * waits for a 0x05/0x06 handshake and then gathers chars in buf1 until a 0x03 ends a frame.
 * prepareData splits that frame into eCommand and the Start or M values kept in the public fields,
 * and sendData writes replies in the same comma-and-0x03 form. On Mono a background thread polls
 * the port and calls readData in place of the DataReceived event. Ping reports whether the
 * handshake has finished, and Dispose closes the port and drops the buffers.
 */
using System;
using System.IO.Ports;
using System.Threading;

public partial class RemoteStd : IDisposable
{
    public string message;
	public SerialPort mySerialPort;
    public AutoResetEvent myResetEvent;
    public int cmdSend;
    public int cmdRead;
    public int batchNo;
    /// <summary>
    /// Next write position in buf1; it stays above 0 only while a frame is still waiting for its
    /// 0x03.
    /// </summary>
    public int offset;
    /// <summary>
    /// Becomes true once a 0x06 arrives, switching readData from handshake mode to frame
    /// collection; nothing shown sets it back to false.
    /// </summary>
    public bool connFlag;
    /// <summary>
    /// Name of the last parsed command, or "Error" when a frame could not be parsed.
    /// </summary>
    public string eCommand;
    public string cropName;
    public string speed;
    public string vergapStr;
    public string horigapStr;
	public string sensitivityStr;
	public char[] buf1;
    public int[] packetNo;
    public int[] Amount;
    public char[] tempA;
    public RemoteStd()
	{
        myResetEvent = new AutoResetEvent(false);
		// clearData clears exactly 4096 chars, so this size and that count must stay equal.
		buf1 = new char[4096];
		packetNo = null;
		Amount = null;
		connFlag = false;
        offset = 0;
	}
    private void releaseResources()
    {
        if (this.myResetEvent != null)
        {
            this.myResetEvent.Dispose();
        }
        if (this.packetNo != null)
        {
            this.packetNo = null;
        }
        if (this.Amount != null)
        {
            this.Amount = null;
        }
        // The port is closed before buf1 is cleared, so no read runs into a null buffer.
        SerialPort port = this.mySerialPort;
        if (port != null)
        {
            port.Close();
            port.Dispose();
        }
        this.mySerialPort = null;
        this.buf1 = null;
    }
   
    public bool InitCom()
    {
       
        this.mySerialPort = new SerialPort();
        // Fixed settings of COM3, 9600 baud, 7 data bits, odd parity, one stop bit and no
        // handshake; the remote side has to use the same.
        this.mySerialPort.PortName = "COM3";
        this.mySerialPort.BaudRate = 9600;
        mySerialPort.Parity = Parity.Odd;
        mySerialPort.StopBits = StopBits.One;
        mySerialPort.DataBits = 7;
        mySerialPort.Handshake = Handshake.None;
        mySerialPort.Open();
        myResetEvent.Set();
        if (!mySerialPort.IsOpen)
        {
            return false;
        }
        // The handler is attached only after the open check, so a false return leaves it
        // unattached.
        mySerialPort.DataReceived += new SerialDataReceivedEventHandler(readData);
        // Mono never raises DataReceived, so a thread polls the port instead.
        if (Type.GetType("Mono.Runtime") != null)
        {
            SerialPort port = this.mySerialPort;
            new Thread(() => pollData(port)) { IsBackground = true }.Start();
        }

        return true;
    }
    public bool Ping()
	{
		return this.connFlag;
    }

    public void clearData()
    {
        Array.Clear(this.buf1, 0, 4096);
        // packetNo and Amount are only allocated by a parsed Start frame, so this call needs one
        // to have arrived first.
        Array.Clear(this.packetNo, 0, this.packetNo.Length);
        Array.Clear(this.Amount, 0, this.Amount.Length);
    }
    public void closePort()
    {
        this.mySerialPort.Close();
    }
    private void readData(object sender, SerialDataReceivedEventArgs e)
    {
        SerialPort sport = (SerialPort)sender;
        // The read is capped by the space left after offset, so chars beyond that stay in the port
        // for the next call.
        int read_len = Math.Min(sport.BytesToRead, this.buf1.Length - this.offset);
     
        int readCount = sport.Read(buf1, offset, read_len);//readCount 本次读出来的数据长度
        if (!connFlag)
        {
            // Handshake: an incoming 0x05 is answered with one 0x06, and an incoming 0x06 marks
            // the link up; both reset offset so the first frame starts at buf1[0].
            if (searchBuf((char)0x05, readCount) != -1)
            {
                this.tempA = new char[2];
                this.tempA[0] = (char)(0x06);
                mySerialPort.Write(this.tempA, 0, 1);
                this.tempA = null;
                this.offset = 0;

            }
            if (searchBuf((char)0x06, readCount) != -1)
            {
                connFlag = true;
                this.offset = 0;
            }
        }
        else
        {
            int bufferedLength = this.offset + readCount;
            // searchBuf scans from index 0 over everything buffered so far, so a terminator from
            // an earlier partial read is found as well.
            if (searchBuf((char)0x03, bufferedLength) == -1)
            {
                this.offset += readCount;//如果新读到的数据包尾部没有包尾，那么buff索引延长到readCount
                // If the buffer fills with no terminator, writing starts over at 0 and the partial
                // frame is overwritten.
                if (this.offset >= this.buf1.Length)
                {
                    this.offset = 0;
                }
            }
            else
            {
                this.offset = 0;//把索引位置设置于0，新数据涌入进来
                prepareData(bufferedLength);
            }
        }

    }
  
    /// <summary>
    /// Returns the last index of target within the first length chars, or -1.
    /// </summary>
    private int searchBuf(char target, int length)
    {

        int lastIndex;
        int result = lastIndex = -1;
        for (int i = 0; i < length; i++)
        {
            if (this.buf1[i] == target)
            {
                lastIndex = i;
            }
            result = lastIndex;
        }
        return result;
    }

    private void pollData(SerialPort port)
    {
        try
        {
            while (true)
            {
                // Polls every 10 ms; the loop ends only when BytesToRead or readData throws, as
                // happens once the port is closed.
                if (port.BytesToRead > 0)
                {
                    readData(port, null);
                }
                Thread.Sleep(10);
            }
        }
        catch (Exception)
        {
            // The port was closed or disposed.
        }
    }

    /// <summary>
    /// Parses the frame in buf1 (fields separated by ',', ended by 0x03) into eCommand and its
    /// data: "Start,crop,speed,sensitivity,horigap,vergap,batchNo" followed by "packets,amount"
    /// for each batch (packets 0 in the first batch is a bulk job), "M,speed", or one of Stop,
    /// Reset, Zero, Dump, Disconnect. Anything else gives "Error".
    /// </summary>
    private void prepareData(int len)
    {
        // Only text before the first 0x03 is used, trimmed of whitespace. Example:
        // "Start,Wheat,3,5,10,20,2,0,100,4,50" has 11 fields, which is 7 + 2*2, giving batchNo 2,
        // packetNo {0,4} and Amount {100,50}.
        string[] fields = new string(this.buf1, 0, len).Split((char)0x03)[0].Trim().Split(',');
        try
        {
            switch (fields[0])
            {
                case "Start":
                    this.batchNo = int.Parse(fields[6]);
                    if (this.batchNo < 1 || fields.Length != 7 + 2 * this.batchNo)
                    {
                        throw new FormatException();
                    }
                    this.cropName = fields[1];
                    // Parsing and re-printing the speed rejects non-numeric text and turns forms
                    // such as "05" into "5".
                    this.speed = int.Parse(fields[2]).ToString();
                    this.sensitivityStr = fields[3];
                    this.horigapStr = fields[4];
                    this.vergapStr = fields[5];
                    this.packetNo = new int[this.batchNo];
                    this.Amount = new int[this.batchNo];
                    for (int i = 0; i < this.batchNo; i++)
                    {
                        this.packetNo[i] = int.Parse(fields[7 + 2 * i]);
                        this.Amount[i] = int.Parse(fields[8 + 2 * i]);
                    }
                    break;
                case "M":
                    this.speed = int.Parse(fields[1]).ToString();
                    break;
                case "Stop":
                case "Reset":
                case "Zero":
                case "Dump":
                case "Disconnect":
                    break;
                default:
                    throw new FormatException();
            }
            // Reached only after the whole frame parsed, so any parse or index failure leaves
            // "Error" instead.
            this.eCommand = fields[0];
        }
        catch (Exception)
        {
            this.eCommand = "Error";
        }
    }

    /// <summary>
    /// Sends one frame "cmd,data,n" ended by 0x03.
    /// </summary>
    public void sendData(string cmd, string data, int n)
    {
        // Example: sendData("Done", "ok", 2) writes "Done,ok,2" followed by 0x03.
        this.mySerialPort.Write(cmd + "," + data + "," + n + (char)0x03);
    }

    protected virtual void Dispose(bool disposing)
    {

        if (disposing)
        {
           

            this.releaseResources();
        }
    }
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
