using System;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;

//********************************************************************************
// Class for serial port 
//********************************************************************************

public partial class STups: IDisposable
{
    public SerialPort com2SerialPort;
    public int com2_read = 0;
    public int com2_blips = 0;
    public int iTotal_sec = 0;
    
    public bool bRead_Com2 = false;
    public bool blButton = false;

    public string readStr;
    public string readStr_1;
 
    public STups() { }

    public bool Init_Com2() 
    {
        com2SerialPort = new SerialPort();
        com2SerialPort.PortName = "COM2";
        com2SerialPort.BaudRate = 115200; 	// 115200
        com2SerialPort.Parity = Parity.None;
        com2SerialPort.StopBits = StopBits.One; // One
        com2SerialPort.DataBits = 8;
        com2SerialPort.Handshake = Handshake.None;

        // Open throws if COM2 is missing or in use, so the false branch below only covers a port
        // that opened and then reports closed.
        com2SerialPort.Open();
        if (com2SerialPort.IsOpen)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Sends "Ping" up to 5 times and stops early only when the whole reply equals "$ping OK" plus
    /// CR. It returns false when none of the 5 tries got that reply.
    /// </summary>
    public bool  send_Ping()
    {
        int i;
        bool  result;
        bool waiting = true;
        result = true;
        i = 0;
        string expectedReply = ("$ping OK" + '\r');
        Thread.Sleep(100);
        do
        {
            com2SerialPort.Write("Ping" + '\r');
            Thread.Sleep(50);
            i++;                                                              
            if (read_Com2())
            {
                result = true;
                // Exact compare, so a reply with extra text around the OK still counts as a miss
                // and a ping is sent again.
                if (String.Compare(readStr_1, expectedReply) != 0)
                    waiting = true;
                else
                    waiting = false;
            }
            Thread.Sleep(100);
            if (i >= 5 && waiting)
            {
                result = false;
                break;
            }
        }
        while (waiting);
        bRead_Com2 = false;
        return (result);
    }

    public bool send_getstatus(string command)
    {
        bool result;
        bool waiting = true;
        result = false;
        int tries = 0;
        
        com2SerialPort.Write(command);
        string expectedReply = ("$getstatus OK");
        // The loop ends once a reply containing "$getstatus OK" is read, or false after about 2 s
        // without one.
        do
        {
            if (read_Com2())
            {
                if (readStr_1.IndexOf(expectedReply)>= 0) 
                {
                    result = true;
                    waiting = false;
                }
                else 
                {
                    // A non-matching reply sets the result false and clears bRead_Com2, but the
                    // loop goes on waiting. A later OK reply turns the result back to true.
                    result = false;
                    bRead_Com2 = false;
                }
            }
            Thread.Sleep(50);
        }
        while (waiting && ++tries < 40);
        bRead_Com2 = false;
        return (result);
    }

    public void send_poweroff(string command)
    {
        bool waiting = true;
        int tries = 0;

        com2SerialPort.Write(command);
        string expectedReply = ("$poweroff OK");
        // The loop returns after a reply containing "$poweroff OK" is read, or after about 2 s
        // without one.
        do
        {
            if (read_Com2())
            {
                if (readStr_1.IndexOf(expectedReply) < 0)
                    waiting = true;
                else
                    waiting = false;
            }
            Thread.Sleep(50);
        }
        while (waiting && ++tries < 40);
        bRead_Com2 = false;
    }

    // Takes the first complete line ("...\r") that arrived into readStr_1. A status line
    // "$status blips=<n> sec=<s> button=<0|1>" also sets com2_blips, iTotal_sec and blButton.
    public bool read_Com2()
    {
        readStr += com2SerialPort.BytesToRead > 0 ? com2SerialPort.ReadExisting().Replace("\n", "") : "";
        int crIndex = readStr.IndexOf('\r');
        if (crIndex < 0)
            return false;
        readStr_1 = readStr.Substring(0, crIndex + 1);
        readStr = readStr.Substring(crIndex + 1);
        string[] fields = readStr_1.TrimEnd('\r').Split(' ', '=');
        if (fields[0] == "$status")
        {
            com2_blips = int.Parse(fields[2]);
            iTotal_sec = int.Parse(fields[4]);
            blButton = fields[6] == "1";
        }
        bRead_Com2 = true;
        return true;
    }

    public bool isButtonPush()
    {
        return blButton;
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (com2SerialPort != null) com2SerialPort.Dispose();
            if (com2_read != 0) com2_read = 0;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
