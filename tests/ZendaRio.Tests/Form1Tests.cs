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
    public class Form1Tests : IDisposable
    {
        readonly string oldDir = Directory.GetCurrentDirectory(), oldPath = cropData.Path_File;
        readonly string dir = Path.Combine(Path.GetTempPath(), "zr-form1-" + Guid.NewGuid().ToString("N"));
        readonly List<string> warnings = new List<string>();

        public Form1Tests()
        {
            Directory.CreateDirectory(dir);
            foreach (string file in Directory.GetFiles(Path.Combine(DeviceRig.Root, "src/data")))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            Directory.SetCurrentDirectory(dir);
            cropData.Path_File = cropData.Path_Data = dir;
            string bin = Path.Combine(DeviceRig.Root, "stubs/bin");
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(bin))
                Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(oldDir);
            cropData.Path_File = cropData.Path_Data = oldPath;
            Directory.Delete(dir, true);
        }

        static object Field(Form1 f, string name)
        {
            return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }

        static object Call(Form1 f, string name, params object[] args)
        {
            return typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, args);
        }

        // Runs act while a timer answers the dialogs it opens: a Messageframe is closed and its
        // texts kept in warnings, an authoDialog gets the admin code.
        T Answering<T>(Func<T> act)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form d in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (d is Messageframe)
                    {
                        warnings.Add(string.Join(" ", d.Controls.OfType<Label>().Select(l => l.Text)));
                        d.Close();
                    }
                    else if (d is authoDialog)
                    {
                        ((authoDialog)d).authoCode = cropData.authoAdmin;
                        d.DialogResult = DialogResult.OK;
                    }
                }
            };
            timer.Start();
            try { return act(); }
            finally { timer.Dispose(); }
        }

        bool Wait(Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++)
                Thread.Sleep(100);
            return done();
        }

        [Fact]
        public void StartsWithTheCardTestedAndTheFilesReadAndExitsWithoutShutdown()
        {
            File.WriteAllLines(Path.Combine(dir, "count mode.txt"), new[] { "2", "10", "1", "100" });
            using (var rig = new DeviceRig(dir))
            {
                Form1 f = Answering(() => new Form1());
                Assert.Empty(warnings);
                Assert.True(((Button)Field(f, "ID_bnCOUNTERSTATE")).Enabled);
                Assert.StartsWith("Count Mode 2:", ((Label)Field(f, "lblCountMode")).Text);
                f.Show();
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
                Assert.True(Wait(() => File.Exists(Path.Combine(dir, "shutdown.log"))));
                Assert.Contains("/s /f /t 0", File.ReadAllText(Path.Combine(dir, "shutdown.log")));
            }
        }

        [Fact]
        public void AMissingCropFileGivesItsWarning()
        {
            File.Delete(Path.Combine(dir, "SeedPara_TS.txt"));
            using (Answering(() => new Form1()))
                Assert.Contains(warnings, w => w.Contains("Failed to Load Crop Parameter file"));
        }

        // A totalize list of two samples, the first one finished (checked).
        Form1 WithRows()
        {
            Form1 f = Answering(() => new Form1());
            f.fCountMode = CountMode.TotalizedCounting;
            Call(f, "listControl");
            f.lstvList.Items.Add(new ListViewItem(new[] { "1", "S0001", "Wheat", "A1", "120", "first" })).Checked = true;
            f.lstvList.Items.Add(new ListViewItem(new[] { "2", "S0002", "Wheat", "", "", "" }));
            typeof(Form1).GetField("iFile_Save", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, false);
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
            Excel.Application app = new Excel.ApplicationClass();
            Excel.Workbook book = app.Workbooks.Open(file, Type.Missing, true, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            var sheet = (Excel.Worksheet)app.ActiveSheet;
            Assert.Equal("esc2", sheet.Name);
            Assert.Equal(new[] { 2, 5 }, new[] { sheet.UsedRange.Rows.Count, sheet.UsedRange.Columns.Count });
            Func<int, int, object> cell = (r, c) => ((Excel.Range)sheet.Cells[r, c]).Value2;
            Assert.Equal(new object[] { "SourceID", "Count", "S0001", "120", "first" },
                new[] { cell(1, 1), cell(1, 4), cell(2, 1), cell(2, 4), cell(2, 5) });
            book.Close(false, file, Type.Missing);
        }
    }
}
