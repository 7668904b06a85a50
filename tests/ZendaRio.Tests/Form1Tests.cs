/*
 * Runs Form1 against the harness's temp directory dir and, where a test needs the counter card, a
 * DeviceRig. The tests cover start-up, leaving through the exit menu versus a plain close, a
 * missing crop file, and saving the checked rows of a totalize list as text and as Excel. Anything
 * Form1 shows while it is built or while a handler runs happens inside Answering. warnings is
 * checked for the texts the tests expect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;

namespace ZendaRio.Tests
{
    public class Form1Tests : Form1Harness
    {
        [Fact]
        public void StartsWithTheCardTestedAndTheFilesReadAndExitsWithoutShutdown()
        {
            // The count mode file is written before Form1 is built, and the label's text is
            // checked against it afterwards.
            File.WriteAllLines(Path.Combine(dir, "count mode.txt"), new[] { "2", "10", "1", "100" });
            using (var rig = new DeviceRig(dir))
            {
                Form1 f = Answering(() => new Form1());
                Assert.Empty(warnings);
                Assert.True(((Button)Field(f, "ID_bnCOUNTERSTATE")).Enabled);
                Assert.StartsWith("Count Mode 2:", ((Label)Field(f, "lblCountMode")).Text);
                f.Show();
                // Leaving through the exit menu disposes the form. It neither sends the poweroff
                // line to the card nor writes shutdown.log, unlike the plain Close in the next
                // test.
                Answering(() => { ((ToolStripMenuItem)Field(f, "exitToolStripMenuItem")).PerformClick(); return 0; });
                Assert.True(f.IsDisposed);
                Assert.False(rig.Saw("PC> poweroff time 60"));
                Assert.False(File.Exists(Path.Combine(dir, "shutdown.log")));
            }
        }

        [Fact]
        public void ClosingOtherwiseSendsPoweroffAndShutsDown()
        {
            using (var rig = new DeviceRig(dir))
            {
                Form1 f = Answering(() => new Form1());
                f.Show();
                f.Close();
                Assert.True(rig.Saw("PC> poweroff time 60"));
                // The log is polled with Wait because it may appear only after Close has returned.
                Assert.True(Wait(() => File.Exists(Path.Combine(dir, "shutdown.log"))));
                Assert.Contains("/s /f /t 0", File.ReadAllText(Path.Combine(dir, "shutdown.log")));
            }
        }

        [Fact]
        public void AMissingCropFileGivesItsWarning()
        {
            // The crop file is deleted before construction, so its warning comes from the
            // constructor.
            File.Delete(Path.Combine(dir, "SeedPara_TS.txt"));
            using (Answering(() => new Form1()))
                Assert.Contains(warnings, w => w.Contains("Failed to Load Crop Parameter file"));
        }

        // A totalize list of two samples, the first one finished (checked).
        Form1 WithRows()
        {
            // listControl builds the columns for TotalizedCounting before any rows are added. Only
            // the first row is checked.
            Form1 f = Answering(() => new Form1());
            f.fCountMode = CountMode.TotalizedCounting;
            Call(f, "listControl");
            f.lstvList.Items.Add(new ListViewItem(new[] { "1", "S0001", "Wheat", "A1", "120", "first" })).Checked = true;
            f.lstvList.Items.Add(new ListViewItem(new[] { "2", "S0002", "Wheat", "", "", "" }));
            // iFile_Save is cleared so that the asserts afterwards show the save set it again.
            SetField(f, "iFile_Save", false);
            return f;
        }

        [Fact]
        public void SaveTextWritesTheCheckedRows()
        {
            string file = Path.Combine(dir, "out.txt");
            using (Form1 f = WithRows())
            {
                Call(f, "saveTextF", file);
                Assert.True((bool)Field(f, "iFile_Save"));
            }
            // Only the checked row S0001 is written, under a header, with ",\t" between fields.
            // The unchecked S0002 row is left out.
            Assert.Equal(new[] { "SourceID,\tSeed,\tLocation,\tCount,\tRemarks", "S0001,\tWheat,\tA1,\t120,\tfirst" },
                File.ReadAllLines(file));
        }

        [Fact]
        public void SaveExcelWritesTheCheckedRowsToSheetEsc2()
        {
            string file = Path.Combine(dir, "out.xlsx");
            using (Form1 f = WithRows())
            {
                Call(f, "saveExcelF", file);
                Assert.True((bool)Field(f, "iFile_Save"));
            }
            // The workbook is opened read-only (the third argument), with Type.Missing for the
            // other optional parameters.
            Excel.Application app = new Excel.ApplicationClass();
            Excel.Workbook book = app.Workbooks.Open(file, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            var sheet = (Excel.Worksheet)app.ActiveSheet;
            Assert.Equal("esc2", sheet.Name);
            // The used range is the header plus one data row across the five fields.
            Assert.Equal(new[] { 2, 5 }, new[] { sheet.UsedRange.Rows.Count, sheet.UsedRange.Columns.Count });
            Func<int, int, object> cell = (r, c) => ((Excel.Range)sheet.Cells[r, c]).Value2;
            // Value2 returns the count as the string "120", so it was written as text.
            Assert.Equal(new object[] { "SourceID", "Count", "S0001", "120", "first" },
                new[] { cell(1, 1), cell(1, 4), cell(2, 1), cell(2, 4), cell(2, 5) });
            book.Close(false, file, Type.Missing);
        }
    }
}
