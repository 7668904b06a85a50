/*
 * Holds the counter's settings and the sample being counted, and loads and saves them as
 * comma-separated text files. Reads take a fixed file name under Path_File and return false on any
 * exception. Writes take a full path from the caller and build every line before writing, through
 * writeLines. The static fields are shared by all instances, so a code typed once authorizes every
 * cropData until authoCode_input changes. checkbarcodeFormat splits a scanned code into the sample
 * fields, using the layouts and delimiter loaded by readBarcodeFile.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ZendaRio
{
    /// <summary>
    /// The program's parameters and the current sample, with the files they are kept in. Every file
    /// sits in Path_File, one record a line, fields separated by ','.
    /// </summary>
    public class cropData : IDisposable
    {
        public static string Operator_Name = "";
        public static string authoCode_input = "";
        public static string authoAdmin;
        public static string Path_File = Environment.CurrentDirectory;
        public static string Path_Data = Environment.CurrentDirectory;
        /// <summary>
        /// Set only by readAuthorized and compared with authoCode_input in isAutho.
        /// </summary>
        private static string authoOperator;

        public string Counter_No;
        public string curFold;
        public char cMode;
        public int[] SourceBarcode;
        public int[] PacketBarcode;
        public bool initBarcode;
        /// <summary>
        /// Delimiter choices; cDelimited indexes this array, so 1 selects ','.
        /// </summary>
        public char[] Delimited;
        public int cDelimited;
        public string SourceID, PacketID, PacketSID, Cropname, Location, Remark, Inventory;
        public string PacketNo, NoperPacket, Substitute, sSubsti, Sensi, feedSpeed_h, feedSpeed_l;
        /// <summary>
        /// Up to 50 rows; readTable replaces each row with its split line, so a row's length is its
        /// field count, not the 7 the constructor gives.
        /// </summary>
        public string[][] cropParam;
        public int m_iSize;
        public int iSelected;
        public bool cropStatus;
        public int iBacNo, iNoPac, iPacNo, iDelaytime, substiIDNo;
        public string[] substiID;
        public List<string> myPackAl;
        public Dictionary<string, remainderD> myInventory;

        public cropData()
        {
            Counter_No = "";
            cMode = '0';
            SourceBarcode = new int[3];
            PacketBarcode = new int[5];
            Delimited = new char[] { ';', ',', '-', '/', '|', ' ' };
            cropParam = new string[50][];
            for (int i = 0; i < 50; i++)
                cropParam[i] = new string[7];
            substiID = new string[500];
            myPackAl = new List<string>();
            myInventory = new Dictionary<string, remainderD>();
        }

        public void Dispose()
        {
        }

        private static string[] readLines(string name)
        {
            return File.ReadAllLines(Path.Combine(Path_File, name));
        }

        // The lines are made before the file is opened: a failure in either gives false and leaves
        // no half-written file.
        private static bool writeLines(string path, IEnumerable<string> lines)
        {
            try
            {
                File.WriteAllLines(path, lines.ToArray());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static int[] toInts(string line)
        {
            // "3,1,2" gives {3, 1, 2}; an empty or non-numeric field throws FormatException.
            return Array.ConvertAll(line.Split(','), int.Parse);
        }

        // Crop table rows have 6 fields, stored program rows 7 (iMode 1).
        private bool readTable(string name)
        {
            try
            {
                // The table restarts at row 0. A 51st non-empty line overflows cropParam, and
                // false is returned with the rows read so far left in place and counted by
                // m_iSize.
                m_iSize = 0;
                foreach (string line in readLines(name))
                {
                    if (line.Length > 0)
                        cropParam[m_iSize++] = line.Split(',');
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// readCropFile and readStoredPrm share cropParam and m_iSize, so reading either replaces
        /// the table the other loaded.
        /// </summary>
        public bool readCropFile(string name)
        {
            return readTable(name);
        }

        public bool readStoredPrm(string name)
        {
            return readTable(name);
        }

        public bool writeCropFile(string path, int iMode)
        {
            // Writes fields 0 to 5 of each row, plus the seventh when iMode is 1. A shorter row
            // makes Join throw while the lines are built, so false is returned and the file is
            // untouched.
            return writeLines(path, Enumerable.Range(0, m_iSize).Select(i => string.Join(",", cropParam[i], 0, 6 + iMode)));
        }

        public bool writeStoredPrm(string path, int iMode)
        {
            return writeCropFile(path, iMode);
        }

        // Line 1 source code layout, line 2 packet code layout, line 3 index of the delimiter.
        public bool readBarcodeFile()
        {
            try
            {
                string[] lines = readLines("barcode format.txt");
                // Fields are replaced in order, so a bad second or third line returns false with
                // SourceBarcode already changed.
                SourceBarcode = toInts(lines[0]);
                PacketBarcode = toInts(lines[1]);
                cDelimited = int.Parse(lines[2]);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool writeBarcodeFile(string path)
        {
            return writeLines(path, new string[] { string.Join(",", SourceBarcode), string.Join(",", PacketBarcode), cDelimited.ToString() });
        }

        public bool readCountmode()
        {
            try
            {
                string[] lines = readLines("count mode.txt");
                cMode = lines[0][0];
                iNoPac = int.Parse(lines[1]);
                iBacNo = int.Parse(lines[2]);
                iDelaytime = int.Parse(lines[3]);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool writeCountmode(string path)
        {
            return writeLines(path, new string[] { cMode.ToString(), iNoPac.ToString(), iBacNo.ToString(), iDelaytime.ToString() });
        }

        // Line 1 operator code, line 2 admin code.
        public bool readAuthorized()
        {
            try
            {
                string[] lines = readLines("authorized.txt");
                authoOperator = lines[0];
                // Fewer than two lines returns false, possibly after the operator code was already
                // replaced.
                authoAdmin = lines[1];
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool isAutho()
        {
            return authoCode_input == authoOperator;
        }

        // Asks for the operator code unless it was typed right before; it holds until log out.
        public bool askAutho()
        {
            if (isAutho())
            {
                return true;
            }
            authoDialog authoFrm = new authoDialog();
            if (authoFrm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The typed code is kept even when wrong, so the next call asks again; Cancel
                // returns false with no message.
                authoCode_input = authoFrm.authoCode;
                if (isAutho())
                {
                    return true;
                }
                new Messageframe("Wrong Authorized Code !").ShowDialog();
            }
            return false;
        }

        // Lines "source,remainder,time".
        public bool readInventory()
        {
            try
            {
                // Cleared first, so a failed read leaves only the entries before the bad line.
                // Lines without exactly three fields are skipped, and a repeated source keeps its
                // last line.
                myInventory.Clear();
                foreach (string line in readLines("Inventory_TS.txt"))
                {
                    string[] f = line.Split(',');
                    if (f.Length == 3)
                        myInventory[f[0]] = new remainderD(f[1], DateTime.Parse(f[2], CultureInfo.InvariantCulture));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool writeInventory(string path)
        {
            // ToString("s") writes the sortable pattern that DateTime.Parse reads back with the
            // invariant culture. A remainder holding a comma would split into extra fields and be
            // skipped on the next read.
            return writeLines(path, myInventory.Select(pair => pair.Key + "," + pair.Value.getRemainder() + "," + pair.Value.getDt().ToString("s")));
        }

        public void storeRemainder(string sourceId, DateTime t)
        {
            // Stores the current Inventory value, so set Inventory first; an existing entry for
            // the source is replaced.
            myInventory[sourceId] = new remainderD(Inventory, t);
        }

        // Lines "source<delimiter>substitute", kept as they are.
        public bool readSubstitute()
        {
            try
            {
                substiIDNo = 0;
                foreach (string line in readLines("Substitute code.txt"))
                {
                    // Up to 500 lines fit; the 501st overflows substiID, and the read returns
                    // false with substiIDNo counting the lines kept.
                    if (line.Length > 0)
                        substiID[substiIDNo++] = line;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool writeSubstitute(string path)
        {
            // Only the first substiIDNo entries are written, so leftovers from a longer earlier
            // read are dropped.
            return writeLines(path, substiID.Take(substiIDNo));
        }

        /// <summary>
        /// Source code layout: [0] field count, [1] position of the source ID, [2] position of the
        /// crop name (0: none); the other fields in order are the location and the remark. Packet
        /// code layout: [0] field count, [1] position of the packet ID, [2] position of the source
        /// ID (0: none). Positions count from 1.
        /// </summary>
        public bool checkbarcodeFormat(sbyte mode, int kind, string text)
        {
            // The delimiter and layouts come from readBarcodeFile, and layout positions must lie
            // within 1 to the field count.
            string[] f = text.Split(Delimited[cDelimited]);
            int[] layout = (kind == 0) ? SourceBarcode : PacketBarcode;
            // A code whose field count differs from layout[0] is rejected before any sample field
            // is assigned.
            if (f.Length != layout[0] || text.Length == 0)
                return false;
            if (kind == 0)
            {
                SourceID = f[layout[1] - 1];
                if (layout[2] > 0)
                    Cropname = f[layout[2] - 1];
                // With layout {4, 2, 0} and ';', "A;B;C;D" gives SourceID B and Location A, then
                // Remark C overwritten by D, so Remark ends as the last leftover field. Fields
                // with no place in the code keep their old values, and so does Cropname when
                // layout[2] is 0.
                int n = 0;
                for (int i = 1; i <= f.Length; i++)
                {
                    if (i == layout[1] || i == layout[2])
                        continue;
                    if (n++ == 0)
                        Location = f[i - 1];
                    else
                        Remark = f[i - 1];
                }
            }
            else
            {
                PacketID = f[layout[1] - 1];
                // With layout {3, 2, 1}, "A;B;C" gives PacketID B and PacketSID A; with no source
                // position, PacketSID is cleared.
                PacketSID = (layout[2] > 0) ? f[layout[2] - 1] : "";
            }
            return true;
        }
    }
}
