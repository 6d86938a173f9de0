/*
 * Checks frame playback with one or two cameras. The play and reverse timers, the slider and the
 * Show Frame button must each update the preview pictures, the coordinate boxes, the chart marker
 * and the map centre together. The expected values follow the slider position i: frame width 401 +
 * i, easting 400000 + 100·i, northing 300000 + 50·i, elevation 10 + 2·i, chainage 1 + 25·i, and
 * section name "Section i". Waits go through Ui.WaitFor so the form's timers keep running while
 * the test polls.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DotSpatial.Controls;
using NUnit.Framework;
using ZedGraph;

namespace NorreNo.Tests
{
    public class PlaybackTests
    {
        static Form1 Load(int cameras)
        {
            // Two cameras are listed in the session text as "A B", a single camera as "A".
            Session session = new Session(6, cameras).Tile("tile");
            Form1 form = Ui.Start();
            OpenSessionTests.Open(form, OpenSessionTests.TextSession(session, "Playback", cameras == 1 ? "A" : "A B", "tile"));
            return form;
        }

        static int FrameWidth(Form1 form, string picture)
        {
            return Ui.Field<PictureEdit>(form, picture).Image.Width;
        }

        /// <summary>
        /// Returns the texts in this order: easting, northing, elevation, chainage, section name.
        /// </summary>
        static string[] Boxes(Form1 form)
        {
            return new[] { form.eastingsTxt, form.northingsTxt, form.elevationTxt, form.chainageTxt, form.sectionName }.Select(t => t.Text).ToArray();
        }

        static double[] MapCentre(Form1 form)
        {
            DotSpatial.Topology.Coordinate centre = Ui.Field<Map>(form, "mainMap").ViewExtents.Center;
            return new[] { centre.X, centre.Y };
        }

        [Test]
        public void PlayStepsForwardThroughBothCamerasAndStops()
        {
            using (Form1 form = Load(2))
            {
                Ui.Click(form, "Play");
                // Play must advance the slider to 1 on its own; Stop must then freeze it there.
                Assert.IsTrue(Ui.WaitFor(() => form.hScrollBar1.Value == 1));
                Ui.Click(form, "Stop");

                Assert.AreEqual(402, FrameWidth(form, "previewImage"));
                Assert.AreEqual(402, FrameWidth(form, "thumbnailImage"));
                Assert.AreEqual(new[] { "400100", "300050", "12", "26", "Section 1" }, Boxes(form));
                Assert.AreEqual(new[] { 400100.0, 300050 }, MapCentre(form));
                // WaitFor returns false only after five seconds without the value changing, so
                // this proves playback has stopped.
                Assert.IsFalse(Ui.WaitFor(() => form.hScrollBar1.Value != 1));
            }
        }

        [Test]
        public void ReverseStepsBackAndHoldsAtTheEndOfTheSlider()
        {
            using (Form1 form = Load(1))
            {
                // Setting Value in code raises no Scroll event; the frame shown is checked only
                // after Reverse steps to 2.
                form.hScrollBar1.Value = 3;
                Ui.Click(form, "Reverse");
                Assert.IsTrue(Ui.WaitFor(() => form.hScrollBar1.Value == 2));
                Assert.AreEqual(403, FrameWidth(form, "previewImage"));
                Assert.AreEqual(new[] { "400200", "300100", "14", "51", "Section 2" }, Boxes(form));
                Assert.AreEqual(new[] { 400200.0, 300100 }, MapCentre(form));

                // The next step would reach the slider's minimum, so frame 2 is shown again.
                Assert.IsTrue(Ui.WaitFor(() => form.hScrollBar1.Value == 1));
                // The slider then holds at 1 for the full five-second wait rather than stepping
                // below it.
                Assert.IsFalse(Ui.WaitFor(() => form.hScrollBar1.Value != 1));
                Assert.AreEqual(402, FrameWidth(form, "previewImage"));
                Ui.Click(form, "Stop");
            }
        }

        [Test]
        public void ScrollingShowsThatFramesPositionMarkerAndMap()
        {
            using (Form1 form = Load(1))
            {
                form.hScrollBar1.Value = 3;
                // OnScroll is protected, so it is invoked by reflection to raise the Scroll event
                // a dragged thumb would raise.
                Ui.Call(form.hScrollBar1, "OnScroll", new ScrollEventArgs(ScrollEventType.ThumbPosition, 3));

                // The frame number label is one-based, so slider value 3 shows "4".
                Assert.AreEqual("4", form.currentFrameNo.Text);
                Assert.AreEqual(new[] { "400300", "300150", "16", "76", "Section 3" }, Boxes(form));
                // The chart's grid line sits at the frame's chainage, 1 + 25·3 = 76.
                Assert.AreEqual(76.0, Ui.Field<LineObj>(form, "gridLine").Location.X);
                Assert.AreEqual(new[] { 400300.0, 300150 }, MapCentre(form));
                Assert.AreEqual(new[] { 400300.0, 300150 }, new[] { form.currentX, form.currentY });
            }
        }

        [Test]
        public void ShowFrameShowsTheSlidersFrameOfBothCameras()
        {
            using (Form1 form = Load(2))
            {
                form.hScrollBar1.Value = 4;
                // Show Frame reads the slider value 4 and loads that frame for both cameras,
                // giving width 401 + 4 = 405 in each picture.
                Ui.Click(form, "Show Frame");

                Assert.AreEqual(405, FrameWidth(form, "previewImage"));
                Assert.AreEqual(405, FrameWidth(form, "thumbnailImage"));
                Assert.AreEqual(4, imageReader.currentImage);
            }
        }

        [Test]
        public void FollowStopsTheTimerAndReleasingItRunsIt()
        {
            using (Form1 form = Load(1))
            {
                Timer timer = Ui.Field<Timer>(form, "refreshTimer");
                CheckButton follow = Ui.Field<CheckButton>(form, "followCheck");
                Ui.Click(form, "Play");
                // Checking follow while playing must stop refreshTimer at once, and unchecking
                // must restart it without pressing Play again.
                follow.Checked = true;
                Assert.IsFalse(timer.Enabled);
                follow.Checked = false;
                Assert.IsTrue(timer.Enabled);
                Ui.Click(form, "Stop");
            }
        }
    }
}
