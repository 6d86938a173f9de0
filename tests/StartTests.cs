/*
 * Checks the window's state before any session is loaded: only Open and Exit may be enabled, while
 * the output buttons, the analysis ribbon group and every playback control stay disabled, and the
 * chart row box starts at 100.
 */
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using NUnit.Framework;

namespace NorreNo.Tests
{
    public class StartTests
    {
        [Test]
        public void BeforeASessionOnlyOpenAndExitAreEnabled()
        {
            using (Form1 form = Ui.Start())
            {
                Assert.IsTrue(Ui.Field<BarButtonItem>(form, "openButton").Enabled);
                Assert.IsTrue(Ui.Field<BarButtonItem>(form, "exitButton").Enabled);
                // The control name is passed as the assertion message so that a failure names the
                // control.
                foreach (string name in new[] { "saveButton", "printPreviewButton", "printButton" })
                    Assert.IsFalse(Ui.Field<BarButtonItem>(form, name).Enabled, name);
                Assert.IsFalse(Ui.Field<RibbonPageGroup>(form, "analysisGroup").Enabled);
                foreach (string name in new[] { "showFrameButton", "playForwardButton", "playBackwardButton", "stopPlaybackButton", "followCheck", "hScrollBar1", "speedUpDown" })
                    Assert.IsFalse(Ui.Field<Control>(form, name).Enabled, name);
                Assert.AreEqual("100", Ui.Field<MaskedTextBox>(form, "chartRowsBox").Text);
            }
        }
    }
}
