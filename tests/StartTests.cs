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
                foreach (string name in new[] { "saveButton", "exportButton", "zoomInButton" })
                    Assert.IsFalse(Ui.Field<BarButtonItem>(form, name).Enabled, name);
                Assert.IsFalse(Ui.Field<RibbonPageGroup>(form, "analysisGroup").Enabled);
                foreach (string name in new[] { "applyButton", "calibrateButton", "nextButton", "resetButton", "followCheck", "hScrollBar1", "speedUpDown" })
                    Assert.IsFalse(Ui.Field<Control>(form, name).Enabled, name);
                Assert.AreEqual("100", Ui.Field<MaskedTextBox>(form, "dateMaskBox").Text);
            }
        }
    }
}
