/*
 * Opens a saved survey session chosen by the user and rebuilds the form's whole view from it:
 * camera previews, the map and the profile chart. A file with the exact extension ".geoV" is read
 * as plain lines; any other file is parsed as XML. Both formats fill the same shared fields:
 * sectionNames, mapTiles, shapeFileInfo, otherSurveyData, the survey file names, and the header
 * and data-start rows. Those fields then drive, in order, the camera frame setup, the position
 * table, the map layers (only if the map folder exists), the survey charts and the final map
 * extents.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraMap;
using DevExpress.XtraCharts;
using DevExpress.Utils;
using DevExpress.XtraBars;

using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Topology;

using ZedGraph;

using System.Xml;
using System.IO.Compression;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Linq;





namespace NorreNo
{
    public partial class Form1 : RibbonForm
    {
        private void OpenDataFileClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The dialog only lists ".geoV" files, but the extension test further down still sends
            // anything else to the XML parser.
            OpenFileDialog open1 = new OpenFileDialog();
            open1.Filter = "GPR Session files (.geoV)|*.geoV";
            open1.FilterIndex = 1;
            open1.RestoreDirectory = true;
            char[] splitter = { ' ' };
            
            // The grid checkbox is ticked before the dialog opens, so it stays ticked even if the
            // user cancels.
            showGridCheck.Checked = true;
            if (open1.ShowDialog() == DialogResult.OK)
            { 
               // Earlier session state is cleared only when pathTextBox already holds a directory,
               // which it does after a previous successful open. On the first open, the fields
               // keep their initial values.
               if (pathTextBox.Text.Length > 0)
                {
                    mainMap.ClearLayers();
                    dsGPS = null;
                    dtGPS = null;
                    gprdt = null;
                    gprTables = null;
                    gripdt = null;
                    gripTables = null;
                    eastingValues.Clear();
                    northingValues.Clear();
                    elevationValues.Clear();
                    depthValues.Clear();
                    previewImage.Image = null;
                    pointLayer = null;
                    shapeFeatures = null;
                    mapTiles.Clear();
                    shapeFileInfo.Clear();
                    // noCamsUsed is reset to 1 rather than 0, and each parser then overwrites it
                    // with the real camera count.
                    noCamsUsed = 1;
                    sectionNames.Clear();
                    otherSurveyData.Clear();
                    // The scrollbar is set back to 0 before its Maximum is reassigned below, which
                    // keeps Value inside the new range.
                    hScrollBar1.Value = 0;
                    profileGraph.GraphPane.GraphObjList.Clear();
                    profileGraph.AxisChange();
                    profileGraph.Invalidate();
                    profileGraph.Refresh();
                } 
                
                

                // The wait cursor is set back to Default only at the end of this method.
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    
                    // A failure anywhere in this try block, such as a bad integer in the XML, a
                    // missing frame or an empty position table, is rethrown as an
                    // ApplicationException whose message is the full text of the original
                    // exception.
                    SetControlsEnabled();
                    using StreamReader filein1 = new StreamReader(open1.FileName);
                    // dir is the folder holding the session file, and every later path (Survey,
                    // Photo2CartInfo, GoogleLengthTest) is built under it.
                    FileInfo file = new FileInfo(open1.FileName);
                    dir = file.DirectoryName;
                    pathTextBox.Text = dir;
                    // The comparison is case-sensitive, so a file ending in ".GEOV" is parsed as
                    // XML.
                    if (file.Extension == ".geoV")
                    {
                        framesFolder = dir + "\\Survey\\" + "Photo2Cart_Session.xml";
                        // In the line format, line one is the session title, line two lists the
                        // camera names separated by spaces, and line three lists the map or shape
                        // names.
                        this.Text = "GPR / GRIP Video Session   :   " + filein1.ReadLine();
                        // Without RemoveEmptyEntries, a double space adds an empty camera name: "A
                        // B" splits into three entries, and noCamsUsed becomes 3.
                        string[] cams = filein1.ReadLine().Split(splitter);
                        noCamsUsed = cams.Count();
                        for (int i = 0; i < noCamsUsed; i++)
                        { sectionNames.Add(cams[i]); }
                        string[] mapOrShps = filein1.ReadLine().Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < mapOrShps.Length; i++)
                        {
                            // Names ending in "as" go to shapeFileInfo and all other names go to
                            // mapTiles. The map section later loads shapes only when mapTiles is
                            // empty.
                            if (mapOrShps[i].EndsWith("as"))
                            {
                                int index = shapeFileInfo.Add(mapOrShps[i]);
                            }
                            else
                            {
                                int index = mapTiles.Add(mapOrShps[i]);
                            }

                        }
                        // Line four (GPS file name) and line five (survey files) are optional.
                        // Each one is read only if the stream has not ended.
                        if (!filein1.EndOfStream)
                        {
                            string tempfile = filein1.ReadLine();
                            positionItem.Caption = tempfile;
                            gpsFileName = tempfile;
                        }
                        if (!filein1.EndOfStream)
                        {
                            // surveyFileName always takes the first name on the line, and
                            // otherSurveyData gains one "GPS" entry for each name listed.
                            string[] surveyFiles = filein1.ReadLine().Split(splitter);
                            for (int i = 0; i < surveyFiles.Length; i++)
                            {
                                surveyFileName = surveyFiles[0];
                                otherSurveyData.Add("GPS");
                            }
                        }
                    }
                    else //XML file
                    {
                        // framesFolder holds the same path in both formats.
                        framesFolder = dir + "\\Survey\\" + "Photo2Cart_Session.xml";
                        XmlDocument projDocument = new XmlDocument();
                        // With a null resolver, the document loads without fetching any external
                        // DTD or entity.
                        projDocument.XmlResolver = null;
                        projDocument.Load(open1.FileName);
                        // Only the direct children of the root element are examined, and each one
                        // is tested against every name below, so the order of elements in the file
                        // does not matter.
                        foreach (XmlNode projectNode in projDocument.DocumentElement.ChildNodes)
                        {

                            if (projectNode.Name == "SessionName")
                            {
                                this.Text = "GPR / GRIP Video Session   :   " + projectNode.InnerText;
                            }
                            if (projectNode.Name == "cam1")
                            {
                                // The literal text "NULL" marks an unused camera slot. Any other
                                // text, including an empty string, is added as a section name.
                                if (projectNode.InnerText != "NULL")
                                { sectionNames.Add(projectNode.InnerText); }
                            }
                            if (projectNode.Name == "cam2" && projectNode.InnerText != "NULL")
                            { sectionNames.Add(projectNode.InnerText); }

                            if (projectNode.Name == "EN")
                            {
                                if (projectNode.InnerText != "NULL")
                                { sectionNames.Add(projectNode.InnerText); }
                            }
                            if (projectNode.Name == "OtherCam")
                            {
                                if (projectNode.InnerText != "NULL")
                                { sectionNames.Add(projectNode.InnerText); }
                            }
                            if (projectNode.Name == "MapsOrShapeFiles")
                            {
                                // Each child of MapsOrShapeFiles is sorted by suffix: text ending
                                // in "shp" goes to shapeFileInfo, and everything else goes to
                                // mapTiles.
                                foreach (XmlNode filenode in projectNode)
                                {
                                    int fnlength = filenode.InnerText.Length;
                                    if (filenode.InnerText.EndsWith("shp"))
                                    {
                                        int index = shapeFileInfo.Add(filenode.InnerText);
                                    }
                                    else { mapTiles.Add(filenode.InnerText); }
                                }
                            }
                            if (projectNode.Name == "GPRsurveyFile")
                            { surveyFileName = projectNode.InnerText; }
                            if (projectNode.Name == "GPRsurveyExtension")
                            {
                                gprSurveyExtension = projectNode.InnerText;
                                // An extension value of exactly "Column" flags this survey in
                                // otherSurveyData. A non-empty otherSurveyData later enables the
                                // chart refresh.
                                if (gprSurveyExtension == "Column")
                                { otherSurveyData.Add("GPS"); }
                            }
                            if (projectNode.Name == "GPRheaderRow")
                            { gprHeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "GPRdataStartRow")
                            { gprDataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "GPIC_SurveyExtension")
                            {
                                gpicSurveyExtension = projectNode.InnerText;
                                if (gpicSurveyExtension == "Column")
                                { otherSurveyData.Add("GPIC_Column"); }
                            }
                            if (projectNode.Name == "GPIC_HeaderRow")
                            { gpicHeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "GPIC_DataStartRow")
                            { gpicDataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "LVII_SurveyExtension")
                            {
                                lviiSurveyExtension = projectNode.InnerText;
                                if (lviiSurveyExtension == "Column")
                                { otherSurveyData.Add("LVII"); }
                            }
                            if (projectNode.Name == "LVIIheaderRow")
                            { lviiHeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "LVIIdataStartRow")
                            { lviiDataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "IPRD_SurveyExtension")
                            {
                                iprdSurveyExtension = projectNode.InnerText;
                                if (iprdSurveyExtension == "Column")
                                { int index = otherSurveyData.Add("IPRD"); }
                            }
                            if (projectNode.Name == "IPRDheaderRow")
                            { iprdHeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "IPRDdataStartRow")
                            { iprdDataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "BDS_SurveyExtension")
                            {
                                bdsSurveyExtension = projectNode.InnerText;
                                if (bdsSurveyExtension == "Column")
                                { otherSurveyData.Add("BDS"); }
                            }
                            if (projectNode.Name == "BDSheaderRow")
                            { bdsHeaderRow  = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "BDSdataStartRow")
                            { bdsDataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "CAT_SurveyExtension")
                            {
                                catSurveyExtension = projectNode.InnerText;
                                if (catSurveyExtension == "Column")
                                { otherSurveyData.Add("CAT"); }
                            }
                            if (projectNode.Name == "CATHeaderRow")
                            { catHeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "CATDataStartRow")
                            { catDataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile_1_extension")
                            {
                                extraFile1Extension = projectNode.InnerText;
                                if (extraFile1Extension == "Column")
                                { int index = otherSurveyData.Add("EF1"); }
                            }
                            if (projectNode.Name == "ExtraFile1HeaderRow")
                            { extraFile1HeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile1DataStartRow")
                            { extraFile1DataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile_2_extension")
                            {
                                extraFile2Extension = projectNode.InnerText;
                                if (extraFile2Extension == "Column")
                                { int index = otherSurveyData.Add("EF2"); }
                            }
                            if (projectNode.Name == "ExtraFile2HeaderRow")
                            { extraFile2HeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile2DataStartRow")
                            { extraFile2DataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile_3_extension")
                            {
                                extraFile3Extension = projectNode.InnerText;
                                if (extraFile3Extension == "Column")
                                { int index = otherSurveyData.Add("EF3"); }
                            }
                            if (projectNode.Name == "ExtraFile3HeaderRow")
                            { extraFile3HeaderRow  = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile3DataStartRow")
                            { extraFile3DataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile_4_extension")
                            {
                                extraFile4Extension = projectNode.InnerText;
                                if (extraFile4Extension == "Column")
                                { int index = otherSurveyData.Add("EF4"); }
                            }
                            if (projectNode.Name == "ExtraFile4HeaderRow")
                            { extraFile4HeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile4DataStartRow")
                            { extraFile4DataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile_5_extension")
                            {
                                extraFile5Extension = projectNode.InnerText;
                                if (extraFile5Extension == "Column")
                                { int index = otherSurveyData.Add("EF5"); }
                            }
                            if (projectNode.Name == "ExtraFile5HeaderRow")
                            { extraFile5HeaderRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "ExtraFile5DataStartRow")
                            { extraFile5DataStartRow = Convert.ToInt32(projectNode.InnerText); }
                            if (projectNode.Name == "GPS_surveyExtension")
                            {
                                // Setting gpsFileName here does not add anything to
                                // otherSurveyData.
                                gpsFileName = projectNode.InnerText;
                                positionItem.Caption = projectNode.InnerText;
                            }

                            // This recount runs after every child node, so after the loop
                            // noCamsUsed equals the number of camera entries that were not "NULL".
                            noCamsUsed = sectionNames.Count();
                        }
                    }
                    filein1.Close();
                    
                    // Only the first two section names trigger work. Index 0 sets up camera 1, the
                    // scrollbar, the preview and the position fields; index 1 sets up camera 2.
                    // Any further names are counted but not displayed.
                    for (int i = 0; i < sectionNames.Count(); i++)
                    {
                        if (i == 0)
                        {
                            // The panels are hidden when the first camera loads. cam2Panel
                            // becomes visible again only if a second camera exists, and mapPanel
                            // and dataPanel stay hidden in this method.
                            cam2Panel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
                            // mapPanel and dataPanel are hidden here.
                            mapPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
                            dataPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Hidden;
                            
                            // The frame list comes from imageReader using the framesFolder path,
                            // and the same array is stored as Cam1Images before it is sorted.
                            string[] cam1Frames = imageReader.cam1Controller(framesFolder);
                            imageReader.Cam1Images = cam1Frames;
                            this.hScrollBar1.Minimum = 0;
                            // The scrollbar runs from 0 to n-1 as frame indexes, while
                            // currentFrameNo shows a one-based number. For example, 250 frames
                            // give Maximum 249, and the box shows "1" for index 0.
                            this.hScrollBar1.Maximum = cam1Frames.Length - 1;
                            this.frameCountBox.Text = cam1Frames.Length.ToString();
                            currentFrameNo.Text = "1";
                            NumComparer numcomp = new NumComparer();
                            // cam1Frames is sorted with NumComparer after being handed to Cam1Images,
                            // and only after sorting is cam1Frames[0] taken as the preview frame and
                            // as the source of firstFrameName.
                            System.Array.Sort(cam1Frames, numcomp);
                            // An empty frame list makes this index throw, and the outer catch
                            // rethrows it.
                            firstFramePath = cam1Frames[0];
                            FileInfo picInfo = new FileInfo(firstFramePath);
                            firstFrameName = picInfo.Name;
                            using Bitmap pict = new Bitmap(firstFramePath);
                            // The preview gets its own Bitmap instance, separate from the one in
                            // the using declaration above.
                            this.previewImage.Image = new Bitmap(firstFramePath);
                            this.previewImage.Properties.SizeMode = PictureSizeMode.Stretch;

                            // The position table comes from the Photo2CartInfo subfolder, while
                            // framesFolder is the folder of camera frames in Survey.
                            p2cDir = dir + "\\Survey\\Photo2CartInfo\\Photo2Cart_Session.xml";
                            // createP2CTable must return at least one row with Easting, Northing,
                            // Chainage, Section and Name columns, because row 0 supplies every
                            // field below and the map centre later.
                            photoCart = createP2CTable(p2cDir);
                            // Math.Round with no mode rounds halves to even, so 2.5 becomes 2 and
                            // 3.5 becomes 4.
                            this.eastingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(photoCart.Rows[0]["Easting"])));
                            this.northingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(photoCart.Rows[0]["Northing"])));
                            // elevationTxt is filled from the Chainage column, and chainageTxt
                            // from the Section column. chainageTxt later gives the x position of
                            // the red marker on the profile chart.
                            this.elevationTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(photoCart.Rows[0]["Chainage"])));
                            this.chainageTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(photoCart.Rows[0]["Section"])));
                            this.sectionName.Text = Convert.ToString(photoCart.Rows[0]["Name"]);
                        }
                        if (i == 1)
                        {
                            cam2Panel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
                            // Camera 2 frames are looked up under framesFolder\Cam2 using camera
                            // 1's first file name.
                            imageReader.Cam2Images = imageReader.cam2Controller(framesFolder);
                            // firstFrameName holds the first frame's file name with every leading
                            // '1' removed, so "1105.jpg" becomes "05.jpg" for the Cam2 lookup.
                            string cam2Filename = (framesFolder + "\\Cam2\\" + firstFrameName.TrimStart('1')).Replace('\\', Path.DirectorySeparatorChar);
                            // A missing camera 2 picture does not abort the open. The failure is
                            // reported in camStatus instead.
                            try
                            {
                                thumbnailImage.Image = new Bitmap(cam2Filename);
                                thumbnailImage.Properties.SizeMode = PictureSizeMode.Stretch;
                            }
                            catch
                            {
                                camStatus.Text = "Pictures could not be found.";
                            }

                        }
                    }
                }
                catch (Exception ey)
                {
                    throw new System.ApplicationException(ey.ToString());
                }

                // The map, the GPS marker and the profile chart are built only if the
                // GoogleLengthTest folder exists under Survey. Otherwise, currentX and currentY
                // keep their earlier values for the extents set below.
                string mapFolder = dir + "\\Survey\\GoogleLengthTest";
                if (Directory.Exists(mapFolder))
                {
                    try
                    {

                        //create Map branch
                        DotSpatial.Data.IDataManager dataMan = new DotSpatial.Data.DataManager();
                        PointPairList lineIPRD; Bitmap glObject;
                        // Image tiles take priority: shapefiles are opened only when no tile names
                        // were read. Each tile is loaded as
                        // dir\Survey\GoogleLengthTest\<name>.png.
                        if (mapTiles.Count > 0)
                        {
                            foreach (string item in mapTiles)
                            {
                                DotSpatial.Data.IImageData imaged = dataMan.OpenImage(mapFolder + "\\" + item + ".png");
                                // The map projection is set to osgb36 before each layer is added,
                                // so every layer shares the map's projection.
                                mainMap.Projection = osgb36;
                                imaged.Projection = mainMap.Projection;
                                mainMap.Layers.Add(imaged);
                            }
                            
                        }
                        else
                        {
                            foreach (string shape in shapeFileInfo)
                            {
                                // Shapefile names are opened with ".shp" appended to the name as
                                // it was stored.
                                IFeatureSet fs = FeatureSet.Open(mapFolder + "\\" + shape + ".shp");
                                mainMap.Projection = osgb36;
                                fs.Projection = osgb36;
                                IMapFeatureLayer lyr = mainMap.Layers.Add(fs);
                            }
                        }
                        // A fresh point feature set is created for the GPS marker and added as its
                        // own layer after the base map layers. The cast assumes Layers.Add returns
                        // an IMapPointLayer for a point set.
                        shapeFeatures = new FeatureSet(FeatureType.Point);
                        shapeFeatures.Projection = osgb36;
                        IMapPointLayer gpsPoint = mainMap.Layers.Add(shapeFeatures) as IMapPointLayer;
                        gpsPoint.Projection = osgb36;
                        ImageCollection glImage = new ImageCollection();
                        glObject = new Bitmap(Launcher.ImageResources.GPS);
                        // The marker is drawn with the GPS image resource at size 40.
                        gpsPoint.Symbolizer = new PointSymbolizer(glObject, 40);
                        gpsPoint.DataSet.Name = "GPS";
                        gpsPoint.LegendText = "GPS Location";
                        double xx = Convert.ToDouble(photoCart.Rows[0]["Easting"]);
                        double yy = Convert.ToDouble(photoCart.Rows[0]["Northing"]);
                        // currentX and currentY hold the first position row. Later code centres
                        // the view and sets the extents from them.
                        currentX = xx;
                        currentY = yy;
                        currentCoordinate = new Coordinate(xx, yy);
                        AddPointFeature(xx, yy);
                        mainMap.CollisionDetection = true;
                        this.WindowCenter(mainMap, currentCoordinate);
                        double rowsPerPage = Convert.ToInt32(chartRowsBox.Text);
                        this.ClearGraph(profileGraph);
                        // The curve is built from the current contents of elevationValues and
                        // depthValues. Nothing in this method adds to them, so after the reset
                        // block it starts empty.
                        lineIPRD = new PointPairList(elevationValues.ToArray(), depthValues.ToArray());
                        profilePane = this.profileGraph.GraphPane;
                        profilePane.YAxis.MajorGrid.IsVisible = true;
                        profilePane.XAxis.MajorGrid.IsVisible = true;
                        profileCurve = profilePane.AddCurve("IPRD Line", lineIPRD, Color.Blue, SymbolType.None);
                        profilePane.Title.Text = "";
                        profilePane.XAxis.Title.Text = "X value";
                        profilePane.YAxis.Title.Text = "Level";
                        // AxisChange recalculates the axis scales from the curve, and the red line
                        // below reads YAxis.Scale.Min and Max, so the recalculation must come
                        // first.
                        this.profileGraph.AxisChange();
                        this.profileGraph.Invalidate();
                        this.profileGraph.Refresh();

                        gridLine.Location.CoordinateFrame = CoordType.AxisXYScale;
                        // The vertical marker is drawn at x equal to the chainageTxt value,
                        // running across the full y range. For example, chainageTxt "12" with a
                        // scale of 0 to 5 gives a line from (12,0) to (12,5).
                        gridLine = new LineObj(Color.Red, Convert.ToDouble(chainageTxt.Text), profilePane.YAxis.Scale.Min, Convert.ToDouble(chainageTxt.Text), profilePane.YAxis.Scale.Max);
                        // The "Chainage" tag labels this object within GraphObjList.
                        gridLine.Tag = "Chainage";
                        gridLine.IsClippedToChartRect = true;
                        gridLine.Line.Style = System.Drawing.Drawing2D.DashStyle.Solid;
                        gridLine.Line.Width = 4f;
                        profilePane.GraphObjList.Add(gridLine);
                        profileGraph.AxisChange();
                        profileGraph.Invalidate();
                        profileGraph.Refresh();
                    }
                    catch (Exception er)
                    {
                        throw new System.ApplicationException(er.ToString());
                    }
                }

                // Charts are refreshed only if some survey data was flagged. Otherwise the graph
                // panel auto-hides and chartRowsBox is disabled.
                if (otherSurveyData.Count > 0)
                {
                    try
                    {
                        // showFrameButton is disabled before the charts are refreshed.
                        showFrameButton.Enabled = false;
                        RefreshGprCharts();
                    }
                    catch (Exception ez)
                    {
                        throw new System.ApplicationException(ez.ToString());
                    }
                }
                else
                {
                    graphPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
                    chartRowsBox.Enabled = false;
                }

                // mapZoomLevel is a half-width in map units from user settings. The view becomes a
                // square of side 2×mapZoomLevel around currentX/currentY; for example, x 430000
                // with zoom 200 gives MinX 429800 and MaxX 430200.
                int mapZoomLevel = NorreNo.Properties.Settings.Default.mapZoomLevel;

                // Both branches set the same extents, whether tiles or shapes were loaded.
                if (mapTiles.Count > 0)
                {
                    this.mainMap.ViewExtents.MinX = currentX - mapZoomLevel;
                    this.mainMap.ViewExtents.MaxX = currentX + mapZoomLevel;
                    this.mainMap.ViewExtents.MinY = currentY - mapZoomLevel;
                    this.mainMap.ViewExtents.MaxY = currentY + mapZoomLevel;
                }
                else
                {
                    this.mainMap.ViewExtents.MinX = currentX - mapZoomLevel;
                    this.mainMap.ViewExtents.MaxX = currentX + mapZoomLevel;
                    this.mainMap.ViewExtents.MinY = currentY - mapZoomLevel;
                    this.mainMap.ViewExtents.MaxY = currentY + mapZoomLevel;
                }
                ((IRenderable)mainMap.MapFrame).Invalidate();
                mainMap.Refresh();
                // Printing, saving and the analysis group are enabled only after a session has
                // opened without throwing.
                printPreviewButton.Enabled = true;
                printButton.Enabled = true;
                saveButton.Enabled = true;
                analysisGroup.Enabled = true;
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
