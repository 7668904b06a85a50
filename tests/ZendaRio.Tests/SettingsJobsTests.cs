/*
 * Runs Form1's Setup menu jobs and their dialogs, then checks the files written in dir and the
 * form's state. Each entry in the harness's answers list is a predicate given an open form. On,
 * Code and the inline MessageBoxForm checks add entries that act on a matching dialog that has no
 * DialogResult yet and return true when they do. Menu clicks and handler calls run inside
 * Answering, so these entries fire while the dialogs are up. Some tests build a dialog by hand
 * from a cropData and call its private handlers by reflection instead of going through the menu.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    // The Setup menu jobs as Form1 runs them: each dialog is answered with its own buttons.
    public class SettingsJobsTests : Form1Harness
    {
        static T Find<T>(Form f, string name) where T : Control
        {
            // Searches the whole control tree by name; an unknown name throws at [0] instead of
            // returning null.
            return (T)f.Controls.Find(name, true)[0];
        }

        // Answers the first dialog of type T with act; later in a posted call when act opens dialogs.
        void On<T>(Action<T> act, bool posted = false) where T : Form
        {
            // done makes the entry act only once; a dialog that already has a DialogResult is on
            // its way out and is passed over.
            bool done = false;
            answers.Add(d =>
            {
                if (done || !(d is T) || d.DialogResult != DialogResult.None)
                    return false;
                done = true;
                // Posting lets the predicate return before act runs, so dialogs that act opens are
                // shown from the first dialog's own message loop.
                if (posted)
                    d.BeginInvoke(act, d);
                else
                    act((T)d);
                return true;
            });
        }

        /// <summary>
        /// Always returns true, so it can end an &amp;&amp; chain inside a predicate.
        /// </summary>
        static bool Answer(Form d, DialogResult r)
        {
            d.DialogResult = r;
            return true;
        }

        void Code(string code)
        {
            cropData.authoCode_input = "";
            // Answers only the next open authoDialog: it types code and presses OK.
            answers.Add(d =>
            {
                var a = d as authoDialog;
                if (a == null || a.DialogResult != DialogResult.None)
                    return false;
                a.authoCode = code;
                a.DialogResult = DialogResult.OK;
                return true;
            });
        }

        Form1 Start()
        {
            // Callers own the returned form and dispose it.
            Form1 f = Answering(() => new Form1());
            f.Show();
            return f;
        }

        void Menu(Form1 f, string item)
        {
            // The private menu item is clicked inside Answering so its dialogs get answered.
            Answering(() => ((ToolStripMenuItem)Field(f, item)).PerformClick());
        }

        string[] Lines(string file)
        {
            return File.ReadAllLines(Path.Combine(dir, file));
        }

        [Fact]
        public void SeedParametersAreEditedRemovedAndReadBackAtTheNextStart()
        {
            using (Form1 f = Start())
            {
                // Posted because Edit opens addCrop: row 1 gets feed speed 38, and row 2 is
                // removed after a Yes in the message box, leaving two lines in SeedPara_TS.txt.
                On<CropParafile>(d =>
                {
                    var crops = Find<ComboBox>(d, "cmbSeedName");
                    crops.SelectedIndex = 1;
                    Find<Button>(d, "btEdit").PerformClick();
                    crops.SelectedIndex = 2;
                    Find<Button>(d, "btRemove").PerformClick();
                    Find<Button>(d, "btOk").PerformClick();
                }, true);
                On<addCrop>(a => { Find<TextBox>(a, "tbFeedSpeedh").Text = "38"; Find<Button>(a, "btnOk").PerformClick(); });
                answers.Add(d => d.GetType().Name == "MessageBoxForm" && Answer(d, DialogResult.Yes));
                Menu(f, "editSeedParaToolStripMenuItem");
                Assert.Equal(new[] { "Wheat,5,40,100,3,4", "Rice,4,38,100,2,3" }, Lines("SeedPara_TS.txt"));
            }
            // A second form started from the same directory must read 38 back, so the edit reached
            // the file and not only the first form's memory.
            using (Form1 g = Answering(() => new Form1()))
                Assert.Equal("38", ((cropData)Field(g, "cpData")).cropParam[1][2]);
        }

        [Fact]
        public void AFullTableOfFiftyProfilesRefusesAnAddAndIsEditedAndRemoved()
        {
            var cp = new cropData();
            // All 50 slots are filled, and ReciverData is given a size of 50.
            for (int i = 0; i < 50; i++)
                cp.cropParam[i] = ("C" + i + ",5,40,100,3,4").Split(',');
            var d = new CropParafile(cp);
            d.ReciverData(50, 0, cp.cropParam);
            // A new crop's OK stays disabled until its fields are typed, so each of these answers
            // also sets DialogResult itself.
            answers.Add(m => m.GetType().Name == "MessageBoxForm" && Answer(m, DialogResult.Yes));
            // A new crop's OK stays disabled until its fields are typed, so OK is also set here.
            On<addCrop>(a => { Find<TextBox>(a, "tbFeedSpeedh").Text = "38"; Find<Button>(a, "btnOk").PerformClick(); a.DialogResult = DialogResult.OK; });
            // The single addCrop answer is used by Edit, which writes 38 into row 0.
            Answering(() => Call(d, "btAdd_Click", null, EventArgs.Empty));
            Answering(() => Call(d, "btEdit_Click", null, EventArgs.Empty));
            Assert.Equal("38", d.cropPara[0][2]);
            // Remove cuts the size to 49, and C49 moves down one slot to index 48.
            Answering(() => Call(d, "btRemove_Click", null, EventArgs.Empty));
            Assert.Equal(49, d.iSize);
            Assert.Equal("C49,5,40,100,3,4", string.Join(",", d.cropPara[48]));
        }

        [Fact]
        public void AStoredProgramIsEditedAndWrittenAndTheProgramGoesOn()
        {
            using (Form1 f = Start())
            {
                On<storedProgram>(d =>
                {
                    Find<ListView>(d, "lstvPrm").Items[1].Selected = true;
                    Find<Button>(d, "btEdit").PerformClick();
                    Find<Button>(d, "btOK").PerformClick();
                }, true);
                On<addCrop>(a => { Find<TextBox>(a, "tbFeedSpeedl").Text = "15"; Find<Button>(a, "btnOk").PerformClick(); });
                Menu(f, "editStoredParaToolStripMenuItem");
                Assert.Equal("Rice slow,4,30,15,120,2,3", Lines("stored program.txt")[1]);
                Assert.False(f.IsDisposed);
            }
        }

        [Fact]
        public void BarcodeFormatAndCountModeAreSavedBehindTheAdminCode()
        {
            // The CounterMode dialog is confirmed without changes, so the file must keep these
            // four lines and the label must show mode 2.
            File.WriteAllLines(Path.Combine(dir, "count mode.txt"), new[] { "2", "10", "1", "100" });
            using (Form1 f = Start())
            {
                On<BarcodeDef>(d => { Find<ComboBox>(d, "cmbDelimited").SelectedIndex = 1; Find<Button>(d, "btOK").PerformClick(); });
                Menu(f, "menuBarcodeformat");
                On<CounterMode>(d => Find<Button>(d, "btOK").PerformClick());
                Menu(f, "menuCountmode");
                Assert.Equal("1", Lines("barcode format.txt")[2]);
                Assert.Equal(new[] { "2", "10", "1", "100" }, Lines("count mode.txt"));
                Assert.StartsWith("Count Mode 2:", ((Label)Field(f, "lblCountMode")).Text);
            }
        }

        [Fact]
        public void TheAdminMenusRefuseAnotherCode()
        {
            // Taken before the form starts, so the comparison proves that the refused menus write
            // nothing.
            string[] format = Lines("barcode format.txt");
            using (Form1 f = Start())
            {
                Code("1234");
                Menu(f, "menuBarcodeformat");
                Code("1234");
                Menu(f, "menuCountmode");
            }
            Assert.Equal(2, warnings.FindAll(w => w.Contains("Wrong Authorized Code")).Count);
            Assert.Equal(format, Lines("barcode format.txt"));
            Assert.Equal("0", Lines("count mode.txt")[0]);
        }

        [Fact]
        public void CodeMatchingStaysOffAfterAWrongCode()
        {
            using (Form1 f = Start())
            {
                Code("9999");
                On<CounterMode>(d =>
                {
                    Find<RadioButton>(d, "rdbIDMatchNo").PerformClick();
                    Find<RadioButton>(d, "rdbIDMatchYes").PerformClick();
                    Find<Button>(d, "btOK").PerformClick();
                }, true);
                Menu(f, "menuCountmode");
            }
            Assert.Contains(warnings, w => w.Contains("Wrong Authorized Code"));
            Assert.Equal("0", Lines("count mode.txt")[0]);
        }

        [Fact]
        public void TheValveTimeReachesTheCardAndTheFile()
        {
            using (var rig = new DeviceRig(dir))
            using (Form1 f = Start())
            {
                Code("1234");
                On<CounterFormat>(d =>
                {
                    Call(d, "lblnValveclose_Click", null, EventArgs.Empty);
                    Find<Button>(d, "btnOk").PerformClick();
                }, true);
                On<DigitkeyBoard1>(k => { k.textBoxNum = "150"; Find<Button>(k, "keyEnter").PerformClick(); });
                Menu(f, "menuValvetime");
                Assert.Equal(150, ((CounterCard)Field(f, "mySerialCom")).GetCloseDelay());
                Assert.Equal("150", Lines("count mode.txt")[3]);
                // Leftover entries are cleared before Exit, so nothing answers the dialogs Exit
                // shows.
                answers.Clear();
                Menu(f, "exitToolStripMenuItem");
            }
        }

        [Fact]
        public void SubstituteCodesAreAddedAndDeletedBehindTheOperatorCode()
        {
            using (Form1 f = Start())
            {
                // With 1234 accepted, Add asks for S003 and T003 through InputForm, item 0 is
                // deleted after a Yes, and OK saves the file.
                Code("1234");
                On<subsIDlist>(d =>
                {
                    Find<Button>(d, "btAdd").PerformClick();
                    Find<ListView>(d, "listVSub").Items[0].Selected = true;
                    Find<Button>(d, "btDelete").PerformClick();
                    Find<Button>(d, "btOk").PerformClick();
                }, true);
                On<InputForm>(i => { i.txtInput1 = "S003"; i.txtInput2 = "T003"; i.DialogResult = DialogResult.OK; });
                On<Messageframe>(m => m.DialogResult = DialogResult.Yes);
                Menu(f, "menuSubstitute");
                Assert.Equal(new[] { "S002;T002", "S003;T003" }, Lines("Substitute code.txt"));
            }
        }

        [Fact]
        public void AddingASubstituteCodeRefusesAnotherCode()
        {
            var cp = new cropData();
            // readAuthorized loads the codes into cp before the dialog receives it; since 9999 is
            // refused, the list keeps its 2 rows.
            cp.readAuthorized();
            Code("9999");
            var d = new subsIDlist();
            d.passPoint(cp);
            d.listSubID(';');
            Answering(() => Call(d, "btAdd_Click", null, EventArgs.Empty));
            Assert.Contains(warnings, w => w.Contains("Wrong Authorized Code"));
            Assert.Equal(2, Find<ListView>(d, "listVSub").Items.Count);
        }

        [Fact]
        public void TheSubstituteDialogSplitsAtTheChosenDelimiter()
        {
            File.WriteAllLines(Path.Combine(dir, "Substitute code.txt"), new[] { "S001,T001" });
            var cp = new cropData();
            // cDelimited 1 makes the dialog split S001,T001 at the comma, putting T001 in column
            // 2.
            cp.cDelimited = 1;
            var d = new SubstituteD();
            d.passPoint(cp);
            answers.Add(m => m.GetType().Name == "MessageBoxForm" && Answer(m, DialogResult.OK));
            Answering(() => d.listSubID());
            Assert.Equal("T001", Find<ListView>(d, "lstvSubstitute").Items[0].SubItems[2].Text);
        }

        [Fact]
        public void TheSubstituteDialogSkipsALineWithoutSeparatorAndPicksTheRowsAfterIt()
        {
            // S002 and S004 have no ';' and are skipped, so row 1 is S003 and selecting it fills
            // the box with T003.
            File.WriteAllLines(Path.Combine(dir, "Substitute code.txt"), new[] { "S001;T001", "S002", "S003;T003", "S004" });
            using (var d = new SubstituteD())
            {
                d.passPoint(new cropData());
                answers.Add(m => m.GetType().Name == "MessageBoxForm" && Answer(m, DialogResult.OK));
                Answering(() => d.listSubID());
                var box = Find<TextBox>(d, "tbSubID");
                Find<ListView>(d, "lstvSubstitute").Items[1].Selected = true;
                Assert.Equal("T003", box.Text);
                box.Text = "T009";
                // Enter is sent through ProcessCmdKey while the box holds T009, which no row has,
                // and the dialog must warn "not in the list".
                Answering(() => Call(d, "ProcessCmdKey", Message.Create(box.Handle, 0x100, (IntPtr)13, IntPtr.Zero), Keys.Return));
                Assert.Contains(warnings, w => w.Contains("not in the list"));
            }
        }

        [Fact]
        public void TheSubstituteListSkipsALineWithoutDelimiterAndDeletesAndSavesTheRest()
        {
            // S002 is skipped, so the rows are S001, S003 and S004; deleting row 1 removes S003,
            // and OK leaves S001 and S004 in subIDList.
            File.WriteAllLines(Path.Combine(dir, "Substitute code.txt"), new[] { "S001;T001", "S002", "S003;T003", "S004;T004" });
            var cp = new cropData();
            cp.readAuthorized();
            Code("1234");
            On<Messageframe>(m => m.DialogResult = DialogResult.Yes);
            var d = new subsIDlist();
            d.passPoint(cp);
            Answering(() => d.listSubID(';'));
            Find<ListView>(d, "listVSub").Items[1].Selected = true;
            Answering(() => Call(d, "btDelete_Click", null, EventArgs.Empty));
            Call(d, "btOk_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "S001;T001", "S004;T004" }, d.subIDList);
        }
    }
}
