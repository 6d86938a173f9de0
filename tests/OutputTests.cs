/*
 * Drives the main window's output commands end to end. Each test opens a small text session
 * through OpenSessionTests, queues an answer for the dialog a command will show, and clicks the
 * command. It then checks what reached the disk, the preview page or the printer output. Dialog
 * answers must be queued with Ui.Answer or Ui.ChooseFile before the click, because the click
 * blocks in the dialog's modal loop until the queued answer closes it. The expected 401 by 300
 * size matches the playback tests, where a frame's width is 401 plus its slider value.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NUnit.Framework;

namespace NorreNo.Tests
{
    public class OutputTests
    {
        /// <summary>
        /// Shared by every test here; the window comes back with the session already loaded, so the
        /// output buttons that start disabled can be clicked.
        /// </summary>
        static Form1 Load()
        {
            Session session = new Session(2, 1);
            Form1 form = Ui.Start();
            OpenSessionTests.Open(form, OpenSessionTests.TextSession(session, "Output", "A", "tile"));
            return form;
        }

        [Test]
        public void SaveImageWritesTheFrameAndItsMask()
        {
            // Session(1, 0).Dir only supplies a directory to write into; it must start empty for
            // the exact file list below to hold.
            string folder = Directory.CreateDirectory(new Session(1, 0).Dir).FullName;
            using (Form1 form = Load())
            {
                Ui.ChooseFile(Path.Combine(folder, "frame.jpg"), "Save");
                Ui.Click(form, "Save Image");
            }
            // Saving one frame also writes a mask file beside it; sorting the names makes the
            // comparison independent of the order GetFiles returns them in.
            Assert.AreEqual(new[] { "frame.jpg", "maskOf1.jpg" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
            // Both images must have the first frame's size, so the mask is written at frame
            // resolution too.
            foreach (string file in Directory.GetFiles(folder))
                using (Image saved = Image.FromFile(file))
                    Assert.AreEqual(new Size(401, 300), saved.Size, file);
        }

        [Test]
        public void SaveAfterAFailedOpenWritesNothing()
        {
            string folder = Directory.CreateDirectory(new Session(1, 0).Dir).FullName;
            using (Form1 form = Load())
            {
                // The header row holds text where a number belongs, so opening this session must
                // fail.
                string bad = new Session(1, 1).Write("bad.GEOV", "<Session>", "<GPRheaderRow>ten</GPRheaderRow>", "</Session>");
                Assert.Throws<ApplicationException>(() => OpenSessionTests.Open(form, bad));
                Ui.ChooseFile(Path.Combine(folder, "frame.jpg"), "Save");
                // The save is attempted after the failed open; an empty folder afterwards shows
                // the failure left the window with nothing to write.
                Ui.Click(form, "Save Image");
            }
            Assert.IsEmpty(Directory.GetFiles(folder));
        }

        [Test]
        public void CancellingTheSaveDialogWritesNothing()
        {
            string folder = Directory.CreateDirectory(new Session(1, 0).Dir).FullName;
            // The working directory is pointed at the checked folder so that a save falling back
            // to a relative path would also be caught, and it is restored in finally so later
            // tests keep their directory.
            string current = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                using (Form1 form = Load())
                {
                    Ui.Answer(dialog => Ui.Click(dialog, "Cancel"));
                    Ui.Click(form, "Save Image");
                }
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
            Assert.IsEmpty(Directory.GetFiles(folder));
        }

        [Test]
        public void PrintPreviewDrawsTheFrameOnALandscapePage()
        {
            using (Form1 form = Load())
            {
                Color[] pixels = null;
                Ui.Answer(dialog =>
                {
                    // The preview control keeps its rendered pages in a non-public field that
                    // stays null until rendering finishes, so the field is polled before page one
                    // is read.
                    PrintPreviewControl preview = Ui.All<PrintPreviewControl>(dialog).Single();
                    FieldInfo pages = preview.GetType().GetField("page_infos", BindingFlags.Instance | BindingFlags.NonPublic);
                    Ui.WaitFor(() => pages.GetValue(preview) != null);
                    Bitmap page = new Bitmap(((PreviewPageInfo[])pages.GetValue(preview))[0].Image);
                    // Point (100, 100) is expected blank white, while (400, 300) must be nearly
                    // black, with brightness under 0.1, showing the frame was drawn there.
                    pixels = new[] { page.GetPixel(100, 100), page.GetPixel(400, 300) };
                    dialog.Close();
                });
                // The answer closes the preview itself, so this click returns only after the
                // pixels have been sampled.
                Ui.Click(form, "Print Preview");

                Assert.IsTrue(Ui.Field<PrintDocument>(form, "printDocument").DefaultPageSettings.Landscape);
                Assert.AreEqual(Color.White.ToArgb(), pixels[0].ToArgb());
                Assert.Less(pixels[1].GetBrightness(), 0.1);
            }
        }

        [Test]
        public void PrintSendsTheFrameToThePrinter()
        {
            // Printing is checked through the PDF written under the user profile's PDF folder; the
            // start time is taken one second early so a file stamped within the same second still
            // counts.
            string output = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            DateTime start = DateTime.Now.AddSeconds(-1);
            using (Form1 form = Load())
            {
                Ui.Answer(dialog => Ui.Click(dialog, "OK"));
                Ui.Click(form, "Print");
            }
            // Finds any PDF written since start; it is polled every 200 ms for up to 30 seconds
            // because the file can appear after the click has returned.
            Func<string> printed = () => Directory.Exists(output) ? Directory.GetFiles(output, "*.pdf").FirstOrDefault(f => File.GetLastWriteTime(f) >= start) : null;
            DateTime end = DateTime.Now.AddSeconds(30);
            while (printed() == null && DateTime.Now < end)
                System.Threading.Thread.Sleep(200);
            Assert.IsNotNull(printed(), "no PDF in " + output);
            System.Threading.Thread.Sleep(500);
            string pdf = File.ReadAllText(printed());
            // The frame travels as a PDF image, whose dictionary records its pixel size as /Width
            // and /Height.
            StringAssert.Contains("/Width 401", pdf);
            StringAssert.Contains("/Height 300", pdf);
        }

        [Test]
        public void BrowsePutsTheChosenFolderInThePathBox()
        {
            string folder = Directory.CreateDirectory(new Session(1, 0).Dir).FullName;
            using (Form1 form = Ui.Start())
            {
                // The dialog is preset to the folder and accepted unchanged, so the path box must
                // end up holding exactly that folder.
                Ui.Field<FolderBrowserDialog>(form, "folderDialog").SelectedPath = folder;
                Ui.Answer(dialog => Ui.Click(dialog, "OK"));
                Ui.Click(form, "Browse...");
                Assert.AreEqual(folder, Ui.Field<TextBox>(form, "pathTextBox").Text);
            }
        }

        [Test]
        public void ExitClosesTheWindow()
        {
            // Not wrapped in using: Exit itself must dispose the window, which IsDisposed
            // confirms.
            Form1 form = Ui.Start();
            Ui.Click(form, "Exit");
            Assert.IsTrue(form.IsDisposed);
        }
    }
}
