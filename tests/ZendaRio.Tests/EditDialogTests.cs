/*
 * Exercises the editing dialogs by building a cropData, opening the dialog non-modally with Show,
 * then setting its controls or calling its handlers and checking the values it returns and the
 * data it edits. A click that opens a modal child blocks inside ShowDialog until that child
 * closes. For that reason OnModal is always scheduled before such a click, and its timer hands
 * each modal that opens to the next queued action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    public class EditDialogTests
    {
        static T Find<T>(Form f, string name) where T : Control
        {
            // Controls.Find with true also searches nested containers. If no control has the name,
            // [0] throws, and a control of another type fails the cast, so a renamed control stops
            // the test at once.
            return (T)f.Controls.Find(name, true)[0];
        }

        // Each modal dialog that opens next is handed to the next action.
        static void OnModal(params Action<Form>[] acts)
        {
            // The actions run in the order given, one for each modal dialog that opens.
            var queue = new Queue<Action<Form>>(acts);
            // This is a WinForms timer, so Tick runs on the UI thread. The modal loop inside
            // ShowDialog keeps pumping messages, so ticks still arrive while the test is blocked
            // in PerformClick.
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                // f.Modal skips the dialog under test, which was opened with Show. DialogResult
                // None skips a modal that has already been answered but is still open, so no form
                // gets two actions.
                foreach (Form f in Application.OpenForms)
                    if (f.Modal && f.DialogResult == DialogResult.None && queue.Count > 0)
                    {
                        // At most one action runs per tick, and return leaves the loop before any
                        // further form is touched.
                        queue.Dequeue()(f);
                        // Once every action has run, the timer is disposed and stops polling.
                        if (queue.Count == 0) t.Dispose();
                        return;
                    }
            };
            t.Start();
        }

        [Fact]
        public void StoredProgramEditsTheChosenRowThroughAddCrop()
        {
            var cp = new cropData();
            cp.cropParam[0] = "wheat,3,100,30,80,5,5".Split(',');
            cp.cropParam[1] = "corn,4,120,40,90,6,6".Split(',');
            // m_iSize is set to the two rows filled above.
            cp.m_iSize = 2;
            var dlg = new storedProgram(true);
            dlg.setPara(cp);
            dlg.Show();
            // Row 1 (corn) is selected, so btEdit works on it and iSelected comes back as 1.
            Find<ListView>(dlg, "lstvPrm").Items[1].Selected = true;
            // Editing opens a modal whose tbSen gets "7", changing corn's second field: "corn,4,…"
            // becomes "corn,7,…" while the rest of the row stays the same.
            OnModal(f => { Find<TextBox>(f, "tbSen").Text = "7"; Find<Button>(f, "btnOk").PerformClick(); });
            Find<Button>(dlg, "btEdit").PerformClick();
            Assert.Equal(1, dlg.iSelected);
            Assert.True(dlg.iFlag);
            Assert.Equal("corn,7,120,40,90,6,6", string.Join(",", cp.cropParam[1]));
            dlg.Dispose();
        }

        [Fact]
        public void OpenSampledfileEditsACellDeletesARowAndGivesTheRowsBack()
        {
            // Path_File is static, so the old value is saved and restored before the asserts. A
            // failing assertion then cannot leave later tests reading from the temp directory.
            string old = cropData.Path_File, dir = Path.Combine(Path.GetTempPath(), "dialogs2");
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "authorized.txt"), new[] { "11", "22" });
            cropData.Path_File = dir;
            var cp = new cropData();
            // readAuthorized reads the "11" and "22" just written, and the input code is then set
            // to one of them.
            cp.readAuthorized();
            cropData.authoCode_input = "11";
            var dlg = new openSampledfile(2, cp);
            dlg.setEditFlag(true);
            // Three rows are added, with cells S1/P1, S2/P2 and S3/P3.
            for (int r = 1; r <= 3; r++)
            {
                dlg.itemListRow(r);
                dlg.itemListCol("S" + r);
                dlg.itemListCol("P" + r);
            }
            dlg.Show();
            var list = Find<ListView>(dlg, "lstvList");
            // SubItems[2] is the P cell of the first row. Aiming the click 5 pixels inside its
            // bounds makes the hit test land on that cell.
            var cell = list.Items[0].SubItems[2].Bounds;
            // The Keyboard raised by the double-click returns "X". The next modal dialog is
            // answered with Yes.
            OnModal(f => { ((Keyboard)f).textBoxNum = "X"; f.DialogResult = DialogResult.OK; },
                f => f.DialogResult = DialogResult.Yes);
            // The double-click handler is private, so it is reached through reflection with a
            // synthetic left double-click at the cell.
            typeof(openSampledfile).GetMethod("lstvList_MouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(dlg, new object[] { list, new MouseEventArgs(MouseButtons.Left, 2, cell.X + 5, cell.Y + 5, 0) });
            list.Items[1].Selected = true;
            Find<Button>(dlg, "btDelete").PerformClick();
            cropData.Path_File = old;
            cropData.authoCode_input = "";
            Assert.Equal(2, dlg.iSum);
            Assert.True(dlg.bModified);
            // getList is 1-based here. After P1 is changed to "X" and the S2 row is deleted, row 1
            // reads S1,X and row 2 reads S3,P3, which also gives iSum 2.
            Assert.Equal("S1,X,S3,P3", dlg.getList(1, 1) + "," + dlg.getList(1, 2) + "," + dlg.getList(2, 1) + "," + dlg.getList(2, 2));
            dlg.Dispose();
        }

        [Fact]
        public void BarcodeDefGivesBackTheEditedLayouts()
        {
            var cp = new cropData();
            cp.SourceBarcode = new[] { 2, 1, 2 };
            cp.PacketBarcode = new[] { 2, 1, 2, 7, 8 };
            var dlg = new BarcodeDef(5, 6, cp);
            dlg.setSourcebarcodeFormat(cp.SourceBarcode);
            dlg.setPacketbarcodeFormat(cp.PacketBarcode);
            dlg.setDelimited(1);
            dlg.Show();
            // The returned orders follow the selected indexes. Source {2,1,2} with combos 0 and 2
            // set to index 3 becomes {3,1,3}.
            Find<ComboBox>(dlg, "gbSource0").SelectedIndex = 3;
            Find<ComboBox>(dlg, "gbSource2").SelectedIndex = 3;
            // Packet {2,1,2,7,8} with combo 1 set to index 2 becomes {2,2,2,7,8}, and entries left
            // alone come back as given.
            Find<ComboBox>(dlg, "gbPacket1").SelectedIndex = 2;
            Find<ComboBox>(dlg, "cmbDelimited").SelectedIndex = 2;
            // The changes are read back only after btOK is clicked.
            Find<Button>(dlg, "btOK").PerformClick();
            Assert.Equal(new[] { 3, 1, 3 }, dlg.SourceOrder);
            Assert.Equal(new[] { 2, 2, 2, 7, 8 }, dlg.PacketOrder);
            Assert.Equal(2, dlg.iDelimited);
            dlg.Dispose();
        }

        [Fact]
        public void ViewcountSampleShowsCopiesOfTheRowsInTheModeColumns()
        {
            new About().Dispose();
            var main = new ListView();
            main.Items.Add(new ListViewItem(new[] { "1", "S1", "P1", "1", "20", "L", "R", "", "0" }));
            // The constructor takes the mode as an sbyte, so the enum is cast.
            var dlg = new viewcountSample((sbyte)CountMode.SingleBatchCounting);
            // listControl builds the mode's columns before itemList places the main list's row
            // into lstvView.
            dlg.listControl();
            dlg.itemList(1, main.Items[0]);
            var view = Find<ListView>(dlg, "lstvView");
            // The nine columns match the nine cells of the source row, and column 2, headed
            // PacketID, holds "P1".
            Assert.Equal(9, view.Columns.Count);
            Assert.Equal("PacketID", view.Columns[2].Text);
            Assert.Equal("P1", view.Items[0].SubItems[2].Text);
            dlg.Dispose();
        }
    }
}
