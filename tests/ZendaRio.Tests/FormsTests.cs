/*
 * Builds every dialog once to check that it constructs with its resources and has no background
 * image. It then drives the on-screen Keyboard by clicking its buttons, found by their captions,
 * and checks the text it collects.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ZendaRio.Tests
{
    public class FormsTests
    {
        [Fact]
        public void EveryDialogConstructsWithItsResources()
        {
            var cp = new cropData();
            // One crop row with six fields and m_iSize 1 gives the crop dialogs data to load.
            // addCrop is built with both index 0 and index 2.
            cp.cropParam[0] = new[] { "Wheat", "5", "60", "100", "3", "4" };
            cp.m_iSize = 1;
            Func<Form>[] dialogs =
            {
                () => new CounterFormat(cp), () => new CounterMode(cp), () => new CropParafile(cp),
                () => new addCrop(cp, 0), () => new addCrop(cp, 2), () => new DigitkeyBoard1(), () => new Digitkeyboard(),
                () => new Messageframe("a", "b", "c"), () => new SubstituteD(), () => new subsIDlist(),
                () => new sampleready(cp), () => new Remote("Remote"), () => new authoDialog(),
                () => new inventoryFrm(cp), () => new listSeedSensi(cp), () => new Keyboard(), () => new InputForm("t")
            };
            foreach (var make in dialogs)
                using (var f = make())
                    Assert.Null(f.BackgroundImage);
        }

        [Fact]
        public void KeyboardCollectsTheTypedKeys()
        {
            using (var k = new Keyboard())
            {
                k.Show();
                Func<string, Button> key = t => k.Controls.OfType<Button>().First(b => b.Text == t);
                // Trace: A and 7 give "A7", Space adds a blank, X is typed and then removed by
                // Back, and Z ends it as "A7 Z". Clear empties the text.
                foreach (var t in new[] { "A", "7", "Space", "X", "Back", "Z" })
                    key(t).PerformClick();
                Assert.Equal("A7 Z", k.textBoxNum);
                key("Clear").PerformClick();
                Assert.Equal("", k.textBoxNum);
            }
        }
    }
}
