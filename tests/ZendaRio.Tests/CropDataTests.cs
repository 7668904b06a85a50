/*
 * Checks cropData's file readers against the shipped parameter files, checks that they return
 * false when a file is missing, and checks that what each writer produces reads back unchanged.
 * Setup points both the current directory and the static Path_File at the private copy folder,
 * since readers are called with bare names or none at all. Dispose puts both back and clears the
 * static authoCode_input that the authority tests set. Round-trip tests read into a fresh
 * cropData, so nothing carries over in instance fields.
 */
using System;
using System.IO;
using Xunit;

namespace ZendaRio.Tests
{
    // Each test works on copies of the shipped parameter files in a folder of its own.
    public class CropDataTests : IDisposable
    {
        /// <summary>
        /// These files must be present in the test output folder; a missing one makes File.Copy
        /// throw in the constructor and every test fail.
        /// </summary>
        static readonly string[] Shipped = { "SeedPara_TS.txt", "stored program.txt", "barcode format.txt",
            "count mode.txt", "authorized.txt", "Inventory_TS.txt", "Substitute code.txt" };
        readonly string dir = Path.Combine(Path.GetTempPath(), "cropdata-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor changes either value, so Dispose can restore this
        /// process-wide state for other test classes.
        /// </summary>
        readonly string oldCwd = Environment.CurrentDirectory, oldPath = cropData.Path_File;
        readonly cropData cp = new cropData();

        public CropDataTests()
        {
            Directory.CreateDirectory(dir);
            foreach (string f in Shipped)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, f), Path.Combine(dir, f));
            Environment.CurrentDirectory = dir;
            cropData.Path_File = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldCwd;
            cropData.Path_File = oldPath;
            cropData.authoCode_input = "";
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ReadsShippedCropTableAndStoredPrograms()
        {
            Assert.True(cp.readCropFile("SeedPara_TS.txt"));
            // Crop rows have a name and five values; the stored programs below have a name and
            // six.
            Assert.Equal(3, cp.m_iSize);
            Assert.Equal(new[] { "Wheat", "5", "40", "100", "3", "4" }, cp.cropParam[0]);
            Assert.Equal("Soybean", cp.cropParam[2][0]);

            cropData sp = new cropData();
            Assert.True(sp.readStoredPrm("stored program.txt"));
            Assert.Equal(2, sp.m_iSize);
            Assert.Equal(new[] { "Rice slow", "4", "30", "10", "120", "2", "3" }, sp.cropParam[1]);
        }

        [Fact]
        public void ReadsShippedBarcodeFormatCountModeAndCodes()
        {
            Assert.True(cp.readBarcodeFile());
            Assert.Equal(new[] { 1, 1, 0 }, cp.SourceBarcode);
            Assert.Equal(new[] { 2, 1, 2, 0, 0 }, cp.PacketBarcode);
            // cDelimited is an index into Delimited; the shipped layout selects ';', the separator
            // the barcode tests split on.
            Assert.Equal(';', cp.Delimited[cp.cDelimited]);

            Assert.True(cp.readCountmode());
            // cMode is a char, while the other count settings are parsed to int.
            Assert.Equal('0', cp.cMode);
            Assert.Equal(10, cp.iNoPac);
            Assert.Equal(1, cp.iBacNo);
            Assert.Equal(100, cp.iDelaytime);

            Assert.True(cp.readAuthorized());
            Assert.Equal("9999", cropData.authoAdmin);
        }

        [Fact]
        public void ReadsShippedInventoryAndSubstitutes()
        {
            Assert.True(cp.readInventory());
            // myInventory is keyed by source ID, and each entry keeps its remainder as text
            // together with the time it was stored.
            Assert.Equal(2, cp.myInventory.Count);
            Assert.Equal("25", cp.myInventory["S001"].getRemainder());
            Assert.Equal(new DateTime(2024, 5, 3, 14, 5, 0), cp.myInventory["S002"].getDt());

            Assert.True(cp.readSubstitute());
            // substiIDNo counts the filled entries of substiID, and each entry holds two codes
            // joined by ';' as in the file.
            Assert.Equal(2, cp.substiIDNo);
            Assert.Equal("S002;T002", cp.substiID[1]);
        }

        [Fact]
        public void ReadersFailWhenFilesAreMissing()
        {
            // With every copy gone, each reader must return false rather than throw.
            foreach (string f in Shipped)
                File.Delete(Path.Combine(dir, f));
            Assert.False(cp.readCropFile("SeedPara_TS.txt"));
            Assert.False(cp.readStoredPrm("stored program.txt"));
            Assert.False(cp.readBarcodeFile());
            Assert.False(cp.readCountmode());
            Assert.False(cp.readAuthorized());
            Assert.False(cp.readInventory());
            Assert.False(cp.readSubstitute());
        }

        // Writers get the path the callers build: Path_File + "\\name".
        [Fact]
        public void CropTableAndStoredProgramsReadBackAsWritten()
        {
            cp.readCropFile("SeedPara_TS.txt");
            // Raising m_iSize to 4 is what brings the row at index 3 into the written file. The
            // read-back then expects four rows, with the first one unchanged.
            cp.cropParam[3] = new[] { "Maize", "8", "25", "150", "6", "7" };
            cp.m_iSize = 4;
            Assert.True(cp.writeCropFile(cropData.Path_File + "\\SeedPara_TS.txt", 0));
            cropData back = new cropData();
            back.readCropFile("SeedPara_TS.txt");
            Assert.Equal(4, back.m_iSize);
            Assert.Equal(cp.cropParam[3], back.cropParam[3]);
            Assert.Equal(cp.cropParam[0], back.cropParam[0]);

            cropData sp = new cropData();
            sp.readStoredPrm("stored program.txt");
            // Changes the first program's third field to "55"; every other field is expected back
            // as shipped.
            sp.cropParam[0][2] = "55";
            Assert.True(sp.writeStoredPrm(cropData.Path_File + "\\stored program.txt", 1));
            back = new cropData();
            back.readStoredPrm("stored program.txt");
            Assert.Equal(2, back.m_iSize);
            Assert.Equal(new[] { "Wheat fast", "5", "55", "20", "100", "3", "4" }, back.cropParam[0]);
        }

        [Fact]
        public void BarcodeFormatAndCountModeReadBackAsWritten()
        {
            // Every value differs from the shipped ones checked above (iNoPac, for example, goes
            // from 10 to 50). The round trip therefore cannot pass by leaving the files as they
            // were.
            cp.SourceBarcode = new[] { 4, 2, 1 };
            cp.PacketBarcode = new[] { 3, 2, 3, 1, 0 };
            cp.cDelimited = 1;
            cp.cMode = '2';
            cp.iNoPac = 50;
            cp.iBacNo = 4;
            cp.iDelaytime = 80;
            Assert.True(cp.writeBarcodeFile(cropData.Path_File + "\\barcode format.txt"));
            Assert.True(cp.writeCountmode(cropData.Path_File + "\\count mode.txt"));

            cropData back = new cropData();
            Assert.True(back.readBarcodeFile());
            Assert.True(back.readCountmode());
            Assert.Equal(cp.SourceBarcode, back.SourceBarcode);
            Assert.Equal(cp.PacketBarcode, back.PacketBarcode);
            Assert.Equal(1, back.cDelimited);
            Assert.Equal(new object[] { '2', 50, 4, 80 }, new object[] { back.cMode, back.iNoPac, back.iBacNo, back.iDelaytime });
        }

        [Fact]
        public void InventoryAndSubstitutesReadBackAsWritten()
        {
            DateTime t = new DateTime(2024, 6, 1, 8, 15, 30);
            cp.readInventory();
            cp.Inventory = "12";
            // storeRemainder records the current Inventory text as the remainder of a new source,
            // taking the shipped count of two entries to three.
            cp.storeRemainder("S003", t);
            Assert.True(cp.writeInventory(cropData.Path_File + "\\Inventory_TS.txt"));
            cp.readSubstitute();
            // Writes at index substiIDNo and then raises the count, so the writer includes the new
            // entry.
            cp.substiID[cp.substiIDNo++] = "S003;T003";
            Assert.True(cp.writeSubstitute(cropData.Path_File + "\\Substitute code.txt"));

            cropData back = new cropData();
            back.readInventory();
            back.readSubstitute();
            Assert.Equal(3, back.myInventory.Count);
            Assert.Equal("12", back.myInventory["S003"].getRemainder());
            Assert.Equal(t, back.myInventory["S003"].getDt());
            // The shipped S001 entry survives, so the writer puts back every entry, not only the
            // new one.
            Assert.Equal("25", back.myInventory["S001"].getRemainder());
            Assert.Equal(3, back.substiIDNo);
            Assert.Equal(new[] { "S001;T001", "S002;T002", "S003;T003" }, new[] { back.substiID[0], back.substiID[1], back.substiID[2] });
        }

        [Theory]
        [InlineData("1234", true)]
        [InlineData("9998", false)]
        [InlineData("", false)]
        public void IsAuthoAcceptsOnlyTheOperatorCode(string typed, bool ok)
        {
            // readAuthorized loads the codes. Only the operator code is accepted; a near miss or
            // an empty input is refused.
            cp.readAuthorized();
            cropData.authoCode_input = typed;
            Assert.Equal(ok, cp.isAutho());
            // The new instance never read the file, so getting the same answer shows that isAutho
            // depends only on static state.
            Assert.Equal(ok, new cropData().isAutho());
        }

        [Fact]
        public void CheckBarcodeFormatSplitsCodesOfTheFileLayout()
        {
            cp.readBarcodeFile();
            // The second argument picks the layout: 0 for a source code, 1 for a packet code. With
            // the shipped layout a source code is one field and a packet code is two, the second
            // being the source. Codes with a different field count are refused.
            Assert.True(cp.checkbarcodeFormat(49, 0, "S001"));
            Assert.Equal("S001", cp.SourceID);
            Assert.True(cp.checkbarcodeFormat(49, 1, "P007;S001"));
            Assert.Equal("P007", cp.PacketID);
            Assert.Equal("S001", cp.PacketSID);

            Assert.False(cp.checkbarcodeFormat(49, 0, "S001;Wheat"));
            Assert.False(cp.checkbarcodeFormat(49, 1, "P007"));

            // Layout {4, 2, 1} makes a source code four fields. In the example the second field
            // becomes SourceID, and the first, third and fourth become Cropname, Location and
            // Remark.
            cp.SourceBarcode = new[] { 4, 2, 1 };
            Assert.True(cp.checkbarcodeFormat(49, 0, "Rice;S009;Field 3;dry"));
            Assert.Equal(new[] { "S009", "Rice", "Field 3", "dry" }, new[] { cp.SourceID, cp.Cropname, cp.Location, cp.Remark });
        }

        [Fact]
        public void StoreRemainderReplacesTheEntryOfTheSameSource()
        {
            DateTime t = new DateTime(2024, 7, 1, 10, 0, 0);
            cp.readInventory();
            cp.Inventory = "3";
            // Storing for an existing source replaces its entry. The count stays at two while the
            // remainder and time take the new values.
            cp.storeRemainder("S001", t);
            Assert.Equal(2, cp.myInventory.Count);
            Assert.Equal("3", cp.myInventory["S001"].getRemainder());
            Assert.Equal(t, cp.myInventory["S001"].getDt());
        }
    }
}
