/*
 * Loads sessions through the Open button, with the file dialog answered by Ui.ChooseFile, in both
 * the line-per-field text form and the tagged XML form. The checks cover what a load sets:
 * caption, frame count, slider range, camera images, position boxes, map layers and extent,
 * marker, profile curve, chart bindings and enabled controls. Other cases show that a header row
 * that is not a number aborts the load and that a trailing space on the map line is trimmed. They
 * also show that a session with no map or survey hides the charts.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using DotSpatial.Controls;
using DotSpatial.Data;
using NUnit.Framework;
using ZedGraph;

namespace NorreNo.Tests
{
    public class OpenSessionTests
    {
        /// <summary>Opens a session file through the Open button and the file dialog.</summary>
        public static void Open(Form1 form, string path)
        {
            Ui.ChooseFile(path, "Open");
            Ui.Click(form, "Open");
        }

        /// <summary>
        /// The assertions below tie the lines, in order, to the session name, the camera names, the
        /// map tile, the position file and the survey file; FindCoordsTests uses this too.
        /// </summary>
        internal static string TextSession(Session session, params string[] lines)
        {
            return session.Write("session.geoV", lines);
        }

        [Test]
        public void TextSessionShowsFramesPositionMapProfileAndCharts()
        {
            Session session = new Session(6, 2).Tile("tile").Gpr("S1", 150);
            using (Form1 form = Ui.Start())
            {
                Open(form, TextSession(session, "Test run", "A B", "tile", "gps.txt", "S1"));

                StringAssert.EndsWith(":   Test run", form.Text);
                Assert.AreEqual("6", Ui.Field<TextBox>(form, "frameCountBox").Text);
                Assert.AreEqual("1", form.currentFrameNo.Text);
                // Six frames give slider values 0 to 5, and the frame box shows 1 at value 0.
                Assert.AreEqual(5, form.hScrollBar1.Maximum);
                Assert.AreEqual(401, Ui.Field<PictureEdit>(form, "previewImage").Image.Width);
                // The ?. turns a missing second image into a failed comparison with null rather
                // than a NullReferenceException.
                Assert.AreEqual(401, Ui.Field<PictureEdit>(form, "thumbnailImage").Image?.Width);
                Assert.AreEqual(new[] { "400000", "300000", "10", "1", "Section 0" },
                    new[] { form.eastingsTxt, form.northingsTxt, form.elevationTxt, form.chainageTxt, form.sectionName }.Select(t => t.Text));
                Assert.AreEqual("gps.txt", Ui.Field<BarStaticItem>(form, "positionItem").Caption);

                Map map = Ui.Field<Map>(form, "mainMap");
                Assert.AreEqual(2, map.Layers.Count);
                Assert.AreEqual("tile", map.Layers[0].DataSet.Name);
                Assert.AreEqual("GPS", map.Layers[1].DataSet.Name);
                // The first view is 1000 units square, centred on frame 0's position: 400000 − 500
                // to 400000 + 500 east, and the same about 300000 north.
                Assert.AreEqual(new[] { 399500.0, 400500, 299500, 300500 }, new[] { map.ViewExtents.MinX, map.ViewExtents.MaxX, map.ViewExtents.MinY, map.ViewExtents.MaxY });
                IFeature marker = Ui.Field<FeatureSet>(form, "shapeFeatures").Features.Single();
                Assert.AreEqual(new[] { 400000.0, 300000 }, new[] { marker.Coordinates[0].X, marker.Coordinates[0].Y });

                IPointList profile = Ui.Field<ZedGraphControl>(form, "profileGraph").GraphPane.CurveList[0].Points;
                Assert.AreEqual(6, profile.Count);
                Assert.AreEqual(new[] { 25.6, 12.4 }, new[] { profile[1].X, profile[1].Y });
                // The grid line sits at 1.0, the chainage shown for frame 0.
                Assert.AreEqual(1.0, Ui.Field<LineObj>(form, "gridLine").Location.X);

                ChartControl chart = form.chartControl2;
                // S1 is made with 150 here and S2 with 30 below; with the default 100 rows per
                // page the first gives 100 table rows and a range ending at 100, the second a
                // range ending at 30.
                Assert.AreEqual(100, ((DataTable)chart.Series["GPR Volts14"].DataSource).Rows.Count);
                // The series named GPR Volts14 reads the column Volts14 as its one value member.
                Assert.AreEqual("Volts14", chart.Series["GPR Volts14"].ValueDataMembers.Single());
                Assert.AreEqual(100.0, ((XYDiagram)chart.Diagram).AxisX.VisualRange.MaxValue);
                Assert.IsTrue(Ui.Field<MaskedTextBox>(form, "chartRowsBox").Enabled);

                // The three ribbon buttons created disabled are enabled by the load.
                foreach (string name in new[] { "saveButton", "printPreviewButton", "printButton" })
                    Assert.IsTrue(Ui.Field<BarButtonItem>(form, name).Enabled, name);
                Assert.IsTrue(Ui.Field<RibbonPageGroup>(form, "analysisGroup").Enabled);
                Assert.IsTrue(form.hScrollBar1.Enabled);
            }
        }

        [Test]
        public void XmlSessionSkipsNullCamerasAndReadsShapeFiles()
        {
            Session session = new Session(4, 1).Shape("roads_shp").Gpr("S2", 30);
            // The XML form names each setting by tag; cam1 set to NULL is left out, so only one
            // camera is counted.
            string path = session.Write("session.GEOV", "<Session>", "<SessionName>Xml run</SessionName>", "<cam1>NULL</cam1>",
                "<cam2>Front</cam2>", "<MapsOrShapeFiles><File>roads_shp</File></MapsOrShapeFiles>", "<GPRsurveyFile>S2</GPRsurveyFile>",
                "<GPRsurveyExtension>Column</GPRsurveyExtension>", "<GPRheaderRow>0</GPRheaderRow>", "<GPS_surveyExtension>track.gps</GPS_surveyExtension>", "</Session>");
            using (Form1 form = Ui.Start())
            {
                Open(form, path);

                StringAssert.EndsWith(":   Xml run", form.Text);
                Assert.AreEqual(1, form.noCamsUsed);
                // With one camera in use, the Camera 2 panel is the one hidden.
                Assert.AreEqual(DockVisibility.Hidden, Ui.Field<DockPanel>(form, "cam2Panel").Visibility);
                Assert.AreEqual("4", Ui.Field<TextBox>(form, "frameCountBox").Text);
                Map map = Ui.Field<Map>(form, "mainMap");
                Assert.AreEqual("roads_shp", map.Layers[0].DataSet.Name);
                // roads_shp is read back as a line layer holding one feature of two coordinates.
                Assert.AreEqual(FeatureType.Line, ((IFeatureSet)map.Layers[0].DataSet).FeatureType);
                Assert.AreEqual(2, ((IFeatureSet)map.Layers[0].DataSet).Features.Single().Coordinates.Count);
                Assert.AreEqual("track.gps", Ui.Field<BarStaticItem>(form, "positionItem").Caption);
                Assert.AreEqual(30.0, ((XYDiagram)form.chartControl2.Diagram).AxisX.VisualRange.MaxValue);
            }
        }

        [Test]
        public void XmlSessionWithANonNumberRowAborts()
        {
            Session session = new Session(2, 1);
            string path = session.Write("bad.GEOV", "<Session>", "<cam1>Front</cam1>", "<GPRheaderRow>ten</GPRheaderRow>", "</Session>");
            using (Form1 form = Ui.Start())
            {
                // A header row of ten cannot be parsed; the load reports this as an
                // ApplicationException whose message names FormatException.
                ApplicationException thrown = Assert.Throws<ApplicationException>(() => Open(form, path));
                StringAssert.Contains("FormatException", thrown.Message);
            }
        }

        [Test]
        public void MapLineWithATrailingSpaceAndAOneLetterTileLoads()
        {
            Session session = new Session(2, 1).Tile("t");
            using (Form1 form = Ui.Start())
            {
                // The map line is t followed by a space; it is trimmed before the tile t is found,
                // and the GPS layer follows as in the first case.
                Open(form, TextSession(session, "Short run", "A", "t "));

                Map map = Ui.Field<Map>(form, "mainMap");
                Assert.AreEqual(2, map.Layers.Count);
                Assert.AreEqual("t", map.Layers[0].DataSet.Name);
            }
        }

        [Test]
        public void TextSessionWithoutMapOrSurveyHidesTheCharts()
        {
            Session session = new Session(3, 1);
            using (Form1 form = Ui.Start())
            {
                // The third line names a tile this session never made, and there are no position
                // or survey lines. As a result no layer is added, the chart panel is set to
                // AutoHide and the rows box is disabled, while Show Frame stays enabled.
                Open(form, TextSession(session, "Plain run", "A", "tile"));

                Assert.AreEqual("3", Ui.Field<TextBox>(form, "frameCountBox").Text);
                Assert.AreEqual(0, Ui.Field<Map>(form, "mainMap").Layers.Count);
                Assert.AreEqual(DockVisibility.AutoHide, Ui.Field<DockPanel>(form, "graphPanel").Visibility);
                Assert.IsFalse(Ui.Field<MaskedTextBox>(form, "chartRowsBox").Enabled);
                Assert.IsTrue(Ui.Field<SimpleButton>(form, "showFrameButton").Enabled);
            }
        }
    }
}
