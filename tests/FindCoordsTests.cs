/*
 * Drives the Find Coords window end to end: a session is opened through OpenSessionTests.Open,
 * Form2 is opened from the ribbon, an easting and a northing are typed in and Go is clicked. The
 * checks cover the slider, the position boxes, the map's centre and width and the single marker,
 * and show that an incomplete entry changes none of them.
 */
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Controls;
using DotSpatial.Data;
using NUnit.Framework;

namespace NorreNo.Tests
{
    public class FindCoordsTests
    {
        static Form2 OpenFindCoords(Form1 form)
        {
            Ui.Click(form, "Find Coords");
            // Single fails if the click opened no window or if an earlier one is still open; each
            // test disposes its Form2 through using.
            return Application.OpenForms.OfType<Form2>().Single();
        }

        static void Find(Form2 find, string easting, string northing)
        {
            Ui.Field<MaskedTextBox>(find, "txtEasting").Text = easting;
            Ui.Field<MaskedTextBox>(find, "txtCoordinatesNorthing").Text = northing;
            Ui.Click(find, "Go");
        }

        [Test]
        public void GoSendsTheWindowToTheNearestFrame()
        {
            Session session = new Session(6, 1).Tile("tile");
            using (Form1 form = Ui.Start())
            {
                OpenSessionTests.Open(form, OpenSessionTests.TextSession(session, "Find", "A", "tile"));
                Map map = Ui.Field<Map>(form, "mainMap");
                using (Form2 find = OpenFindCoords(form))
                {
                    // The expected boxes put frame 0 at 400000, 300000, with each frame 100
                    // further east and 50 further north. That puts the typed point about 14 from
                    // frame 3 (400300, 300150) and about 108 from frame 2, so frame 3 is chosen.
                    Find(find, "400290", "300160");
                    Assert.AreEqual(3, form.hScrollBar1.Value);
                    Assert.AreEqual(new[] { "400300", "300150", "16", "76", "Section 3", "3" },
                        new[] { form.eastingsTxt, form.northingsTxt, form.elevationTxt, form.chainageTxt, form.sectionName, form.currentFrameNo }.Select(t => t.Text));
                    // The map centres on the typed point, not on the frame found, and keeps the
                    // 1000-unit width set by the load.
                    Assert.AreEqual(new[] { 400290.0, 300160 }, new[] { map.ViewExtents.Center.X, map.ViewExtents.Center.Y });
                    Assert.AreEqual(1000.0, map.ViewExtents.MaxX - map.ViewExtents.MinX);
                    IFeature marker = Ui.Field<FeatureSet>(form, "shapeFeatures").Features.Single();
                    Assert.AreEqual(new[] { 400290.0, 300160 }, new[] { marker.Coordinates[0].X, marker.Coordinates[0].Y });

                    // Searching again moves the slider back: this point is about 14 from frame 1
                    // at 400100, 300050 against about 98 from frame 0.
                    Find(find, "400090", "300040");
                    Assert.AreEqual(1, form.hScrollBar1.Value);
                    Assert.AreEqual("Section 1", form.sectionName.Text);
                    Assert.AreEqual(400090.0, map.ViewExtents.Center.X);
                }
            }
        }

        [Test]
        public void AnEmptyBoxShowsTheMessageAndChangesNothing()
        {
            Session session = new Session(3, 1).Tile("tile");
            using (Form1 form = Ui.Start())
            {
                OpenSessionTests.Open(form, OpenSessionTests.TextSession(session, "Find", "A", "tile"));
                using (Form2 find = OpenFindCoords(form))
                {
                    Find(find, "400200", "");
                    Assert.IsTrue(Ui.Field<Label>(find, "label3").Visible);
                    Assert.AreEqual(0, form.hScrollBar1.Value);
                    Assert.AreEqual("400000", form.eastingsTxt.Text);
                    Assert.AreEqual(400000.0, Ui.Field<Map>(form, "mainMap").ViewExtents.Center.X);
                }
            }
        }
    }
}
