/*
 * Drives a survey image viewer. It reads a tab-delimited survey table, then steps through one or
 * two camera image lists with a timer or a slider. As the frame changes, it keeps the coordinate
 * text boxes, a profile-graph marker and the map centre matched to that frame, and it can save or
 * print the shown image. The slider value is the one shared index: it picks the image in
 * imageReader.Cam1Images/Cam2Images and the row in photoCart. SetPlaybackSpeed or PlayBackward set
 * imageReader.playDirection and start refreshTimer, whose ticks call OnPlaybackTick to move the
 * slider one step.
 */
#region

using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using DotSpatial.Controls;
using DotSpatial.Data;
using DotSpatial.Symbology;
using DotSpatial.Topology;
#endregion

namespace NorreNo
{
    public partial class Form1
    {
        /// <summary>
        /// Wraps x and y in a point geometry and appends it to shapeFeatures, which must already
        /// exist.
        /// </summary>
        void AddPointFeature(double x, double y)
        {
            DotSpatial.Topology.Coordinate crd = new DotSpatial.Topology.Coordinate(x, y);
            DotSpatial.Topology.Point extpnt = new DotSpatial.Topology.Point(crd);

            shapeFeatures.AddFeature(extpnt);
        }
        /// <summary>
        /// Depth-first search of the layer tree that recurses into each MapGroup. It returns true
        /// on the first layer whose DataSet.Name equals nameToMatch exactly (case-sensitive),
        /// leaving newLayer pointing at that layer. Layers with no data set or a blank name are
        /// skipped. On an empty collection newLayer is left unchanged; otherwise a false result
        /// leaves it at the last layer visited.
        /// </summary>
        bool FindLayerByName(IMapLayerCollection layers, ref DotSpatial.Symbology.ILayer newLayer, string nameToMatch)
    {
            for (int i = 0; i < layers.Count; i++)
            {
                newLayer = layers[i];
                if (newLayer is MapGroup)
                {
                    MapGroup g = (MapGroup)newLayer;
                    IMapLayerCollection newLayers = g.Layers;
                    bool layerFound = FindLayerByName(newLayers, ref newLayer, nameToMatch);
                    if (layerFound == true)
                        return true;
                }
                else
                {

                    if (newLayer.DataSet != null)
                    {
                        IDataSet ds = newLayer.DataSet;
                        string strTmp = ds.Name;
                        if (string.IsNullOrWhiteSpace(strTmp) == false)
                        {
                            if (newLayer.DataSet.Name == nameToMatch)
                                return true;
                        }        
                    }
                }
            }
    return false;
    }
        /// <summary>
        /// Enables the playback controls only while showGridCheck is ticked, and disables them
        /// otherwise.
        /// </summary>
        void SetControlsEnabled() 
        {
            if (showGridCheck.Checked == true)
            {
               showFrameButton.Enabled = true;
               playForwardButton.Enabled = true;
               playBackwardButton.Enabled = true;
               stopPlaybackButton.Enabled = true;
               followCheck.Enabled = true;
               hScrollBar1.Enabled = true;
               speedUpDown.Enabled = true;
            }
            else
            {
                showFrameButton.Enabled = false;
                playForwardButton.Enabled = false;
                playBackwardButton.Enabled = false;
                stopPlaybackButton.Enabled = false;
                followCheck.Enabled = false;
                hScrollBar1.Enabled = false;
                speedUpDown.Enabled = false;
            }
        }

        /// <summary>
        /// Each non-empty line becomes one row, and its fields fill the six columns by position.
        /// The DataTable converts the text to each column's type, so a non-numeric field in the
        /// first five columns, or more than six fields, throws. Fields 3 and 4 are also parsed and
        /// appended to depthValues and elevationValues. For example, "1000\t2000\t50\t12.5\t3\tA"
        /// adds 12.5 to depthValues and 3 to elevationValues.
        /// </summary>
        public DataTable createP2CTable(string path)
        {
            char[] delimiterChars = "\t".ToCharArray();
            using StreamReader streamReader = new StreamReader(path);

            DataTable datatable = new DataTable();
            DataColumn dec1 = datatable.Columns.Add("Easting", typeof(double));
            DataColumn dec2 = datatable.Columns.Add("Northing", typeof(double));
            
            datatable.Columns.Add("Elevation", typeof(double));
            DataColumn dec3 = datatable.Columns.Add("Chainage", typeof(double));
            DataColumn dec4 = datatable.Columns.Add("Section", typeof(double));
            DataColumn dec5 = datatable.Columns.Add("Name", typeof(string));
            
            string strLine;
            // rowNumber counts only rows actually added, so blank lines skipped below do not shift
            // the row index.
            int rowNumber = 0;
            while ((strLine = streamReader.ReadLine()) != null)
            {
                if (strLine.Length == 0)
                    continue;
                string[] strarray = strLine.Split(delimiterChars);
                DataRow dr = datatable.NewRow();
                // The row is added before it is filled, so it can be addressed through
                // Rows[rowNumber] in the loop.
                datatable.Rows.Add(dr);
                for (int i = 0; i <= strarray.GetUpperBound(0); i++)
                {
                    datatable.Rows[rowNumber][i] = strarray[i];

                    if (i == 3)
                    {

                            depthValues.Add(System.Convert.ToDouble(strarray[i]));
                     
                    }
                    if (i == 4)
                    {
                        elevationValues.Add(System.Convert.ToDouble(strarray[i]));
                    }
                }
                rowNumber++;
            }

            return datatable;
        }


        #region Event methods

            /// <summary>
            /// Closes the form.
            /// </summary>
            private void ExitMenuItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
            {
                this.Close();
            }
        private void SaveCurrentImage(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The suggested file name is the frame number shown in currentFrameNo.
            string imagePath = currentFrameNo.Text;

            // code to open the dialog box and save the image
            SaveFileDialog savechart = new SaveFileDialog();
            savechart.Filter = "(*.JPG)|*.JPG";
            savechart.Title = "Select directory and type filename to save";
            savechart.FileName = imagePath;// text to appear in the filename textbox

            // Built from the suggested name before the dialog opens, so the second file's name
            // comes from the frame number, not the name the user types. For frame text "12" it is
            // "maskOf12.jpg".
            FileInfo new_file = new FileInfo(savechart.FileName);//get the fileinfo

            if (savechart.ShowDialog() == DialogResult.OK)
            {
                if (savechart.FileName != "")
                {
                    // The second file goes into the same directory as the one chosen.
                    string PathToSave = Path.GetDirectoryName(savechart.FileName);

                    previewImage.Image?.Save(savechart.FileName, ImageFormat.Jpeg); //save the file

                    //To save the mask as well
                    if (previewImage.Image != null)
                        {
                        // Written from the same previewImage.Image as the first save.
                        previewImage.Image.Save(PathToSave + "/maskOf" + new_file.Name + ".jpg", ImageFormat.Jpeg);
                    }
                }
            }
        }

        private void ShowPrintPreview(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Opens a preview of printDocument in landscape. What appears on the page is drawn by
            // the document's page-printing handler.
            printPreview.Document = printDocument;            
            printDocument.DefaultPageSettings.Landscape = true; //to keep the image frame in landscape mode
            printPreview.ShowDialog();
        }

        private void DrawImageOnPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // The source rectangle is the whole bitmap. The destination starts 150 units in from
            // the top-left and is full paper width by half paper height, so the image is stretched
            // to that box whatever its aspect ratio. On 850 × 1100 paper the box is 850 wide and
            // 550 tall.
            if (previewImage != null)
            {
                // Prints the file at firstFramePath rather than the image shown in previewImage.
                using Bitmap image = new Bitmap(firstFramePath);// contain the image file eg. tif image.
                    RectangleF sRect = new Rectangle(0, 0, image.Width, image.Height); //sorce rect

                int dwidth = e.PageSettings.PaperSize.Width;
                int dheight = e.PageSettings.PaperSize.Height;
                RectangleF dRect = new Rectangle(150, 150, dwidth, dheight / 2); //destinatoin rect

                e.Graphics.DrawImage(image, dRect, sRect, GraphicsUnit.Pixel);
            }
        }
        private void PrintImage(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (previewImage != null)
            {
                // Prints only when the dialog is confirmed. A cancelled dialog prints nothing.
                printDialog.Document = printDocument;
                printDocument.DefaultPageSettings.Landscape = true;

                if (printDialog.ShowDialog() == DialogResult.OK)//if user says yes
                {
                    printDocument.Print();
                }
            }
        }

        private void ResetImage()
        {
            // Reloads the first frame from disk into the preview.
            previewImage.Image = new Bitmap(firstFramePath);
        }
        #endregion

        private void SetPlaybackSpeed(object sender, EventArgs e)
            {
                // Maps speed 1 to 300 ms, 2 to 200 ms, and any other value to 100 ms per frame.
                if (speedUpDown.Value == 1)
                {
                refreshTimer.Interval = 300;
                }
                else if (speedUpDown.Value == 2)
                {
                refreshTimer.Interval = 200;
                }
                else 
                {
                refreshTimer.Interval = 100;
                }
                refreshTimer.Start();
                // Removing before adding keeps exactly one subscription, however often this runs.
                // Removing a handler that is not attached does nothing.
                refreshTimer.Tick -= new EventHandler(OnPlaybackTick);
                refreshTimer.Tick += new EventHandler(OnPlaybackTick);
                // Forward playback. Setting the direction after Start is fine because the tick
                // cannot run until this handler returns on the UI thread.
                imageReader.playDirection = 1;
            }

        /*
          This method gets the next images from the streams and displays them together with their survey values.
         */
        private void OnPlaybackTick(object sender, EventArgs e)
            {
            // Clears the follow option on every playback step.
            followCheck.Checked = false;
  
            // Images from Image.FromFile keep their files locked until disposed, so the previous
            // frames are released before new ones load.
            if (previewImage.Image != null)
                previewImage.Image.Dispose();
            previewImage.Image = null;

            if (thumbnailImage.Image != null)
                thumbnailImage.Image.Dispose();
            thumbnailImage.Image = null;


             // One camera fills only the main preview. Otherwise the second camera's list feeds
             // the thumbnail at the same index.
             if (noCamsUsed == 1)
             {
                //get the images from the datastream
                camfiles = imageReader.Cam1Images;
                }

            else
                {
                //get the images from the datastream
                camfiles = imageReader.Cam1Images;
                camfiles2 = imageReader.Cam2Images;
                }

            playDirection = imageReader.playDirection;

            // Detached while the tick moves the slider, so OnSliderValueChanged does not run for
            // these moves.
            hScrollBar1.ValueChanged -= new EventHandler(OnSliderValueChanged);
            int value = hScrollBar1.Value;
     
            // The next index must lie strictly inside the slider range. With Minimum 0 and Maximum
            // 100, stepping from 99 to 100 fails, so the branch below reshows frame 99.
            if (value+playDirection < hScrollBar1.Maximum & value + playDirection > hScrollBar1.Minimum)
            {
                if (noCamsUsed == 1) 
                    {
                    previewImage.Image = System.Drawing.Image.FromFile(camfiles[value + playDirection]);
                    previewImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    previewImage.Refresh();
                    }
                 else
                    {
                    previewImage.Image = System.Drawing.Image.FromFile(camfiles[value + playDirection]);
                    previewImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    previewImage.Refresh();
                 
                    thumbnailImage.Image = System.Drawing.Image.FromFile(camfiles2[value + playDirection]);
                    thumbnailImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    thumbnailImage.Refresh();
                }
            // Keeps imageReader's position the same as the slider.
            hScrollBar1.Value = value + playDirection;
            imageReader.currentImage = value + playDirection;

            // Values are rounded with Math.Round's round-half-to-even rule, so 2.5 shows as 2.
            // elevationTxt shows the Chainage column and chainageTxt shows the Section column.
            eastingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[hScrollBar1.Value]["Easting"])));
            northingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[hScrollBar1.Value]["Northing"])));
            elevationTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[hScrollBar1.Value]["Chainage"])));
            chainageTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[hScrollBar1.Value]["Section"])));
            sectionName.Text = Convert.ToString(this.photoCart.Rows[hScrollBar1.Value]["Name"]);
            }
            // At either limit the current frame is reloaded and the position stays put. The timer
            // keeps running, so each later tick reloads that same frame until playback is stopped
            // or reversed.
            if (value + playDirection == hScrollBar1.Maximum || value + playDirection == hScrollBar1.Minimum)
            {

                if (noCamsUsed == 1)
                    {

                    previewImage.Image = System.Drawing.Image.FromFile(camfiles[value]);
                    previewImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    previewImage.Refresh();
                    }
                    else
                    {
                        previewImage.Image = System.Drawing.Image.FromFile(camfiles[value]);
                        previewImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                        previewImage.Refresh();
                    thumbnailImage.Image = System.Drawing.Image.FromFile(camfiles2[value]);
                    thumbnailImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    thumbnailImage.Refresh();
                    }

            hScrollBar1.Value = value;
            imageReader.currentImage = value;
            eastingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Easting"])));
            northingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Northing"])));
            elevationTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Chainage"])));
            chainageTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Section"])));
            sectionName.Text = Convert.ToString(this.photoCart.Rows[value]["Name"]);
            }

            // Reattached so user moves of the slider update the frame label and graph marker
            // again.
            hScrollBar1.ValueChanged += new EventHandler(OnSliderValueChanged);
                 
            // Centres the map on the current row's unrounded easting and northing, but only once
            // shapeFeatures exists.
            if (shapeFeatures != null)
            {
                double eas = Convert.ToDouble(this.photoCart.Rows[hScrollBar1.Value]["Easting"]);
                double nor = Convert.ToDouble(this.photoCart.Rows[hScrollBar1.Value]["Northing"]);

                Coordinate cPlot = new Coordinate(eas, nor);

                WindowCenter(mainMap, cPlot);
            }
        }

        /*
         This event updates the frame number and the marker on the graph as the slider value changes. 
         */
        private void OnSliderValueChanged(object sender, EventArgs e)
        {
            // The label is one-based: slider value 0 shows frame 1.
            int value = hScrollBar1.Value;
            currentFrameNo.Text = (value + 1).ToString();

            // The marker's X is parsed from chainageTxt as last written, which holds the rounded
            // Section value. That text must parse as a number.
            gridLine.Location.X = Convert.ToDouble(this.chainageTxt.Text);
            // Recomputes the axes, then forces an immediate redraw.
            this.profileGraph.AxisChange();
            this.profileGraph.Invalidate();
            this.profileGraph.Refresh();
        }

        private void PlayBackward(object sender, EventArgs e)
            {
            refreshTimer.Tick -= new EventHandler(OnPlaybackTick);
            refreshTimer.Tick += new EventHandler(OnPlaybackTick);
            // Interval is 1000 / (speed × 3) in integer milliseconds: speed 1 gives 333, 2 gives
            // 166, 3 gives 111. speedUpDown.Value must not be zero.
            refreshTimer.Interval = (1000 / (Convert.ToInt16(speedUpDown.Value)*3));
            refreshTimer.Enabled = true;
            refreshTimer.Start();
            // -1 makes each tick step the slider toward Minimum.
            imageReader.playDirection = -1;
            }

            private void StopPlayback(object sender, EventArgs e)
            {
                // Only stops the timer. The slider position and play direction are kept for the
                // next start.
                refreshTimer.Stop();
            }
            private void OnSliderScroll(object sender, ScrollEventArgs e)
            {
                // Updates run only when the slider differs from initialSliderValue. That value
                // then rises by one, however far the slider moved, so from 0 a move to 5 updates
                // and leaves it at 1.
                if (hScrollBar1.Value != initialSliderValue)
                {
                    int value = hScrollBar1.Value;

                    eastingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Easting"])));
                    northingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Northing"])));
                    elevationTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Chainage"])));
                    chainageTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.photoCart.Rows[value]["Section"])));
                    sectionName.Text =  Convert.ToString(this.photoCart.Rows[value]["Name"]);
 
                    gridLine.Location.X = Convert.ToDouble(this.chainageTxt.Text);
                    this.profileGraph.AxisChange();
                    this.profileGraph.Invalidate();
                    this.profileGraph.Refresh();

                if (shapeFeatures != null)
                {
                    double eas = Convert.ToDouble(this.photoCart.Rows[value]["Easting"]);
                    double nor = Convert.ToDouble(this.photoCart.Rows[value]["Northing"]);

                    // Stores the unrounded position in currentX and currentY as well as centring
                    // the map.
                    currentX = eas;
                    currentY = nor;
                    Coordinate cPlot = new Coordinate(eas, nor);

                    WindowCenter(mainMap, cPlot);
                    mainMap.Refresh();
                }

                    initialSliderValue++;
                }
            }

            /// <summary>
            /// Shows one bar-width window on the X axis that contains the position given in sText.
            /// The window width comes from chartRowsBox.
            /// </summary>
            private void UpdateGraphRange(string sText, ZedGraph.ZedGraphControl zgc1) //main limit function
                {
                double step = Convert.ToDouble(sText);

                double barwidth = Convert.ToDouble(chartRowsBox.Text);

                // For step 35 and width 10, noInterval is 4, giving a range of 30 to 40. A step of
                // 5 gives 0 to 10. A step of 0 gives noInterval 0, and the range falls back to 0
                // to barwidth.
                double noInterval = Math.Ceiling(step / barwidth); //30/10=3

                int endstep;
                if (step != 0)
                {
                    // Convert.ToInt16 rounds to the nearest whole number and throws if the result
                    // exceeds 32767.
                    endstep = Convert.ToInt16(noInterval * barwidth);
                }
                else
                    endstep = Convert.ToInt16(barwidth);
                int finalstep;
                if (noInterval - 1 < 1)
                {
                    finalstep = 0;
                }
                else
                {
                    finalstep = Convert.ToInt16((noInterval - 1) * barwidth);
                }

                // When the survey data includes "Threshold", chainageLine is pinned to the current
                // chainageTxt value with Y set to 0.
                if (otherSurveyData.Contains("Threshold"))
                {
                    chainageLine.Location.X1 = Convert.ToDouble(this.chainageTxt.Text);
                    chainageLine.Location.Y1 = 0;
                    chainageLine.Location.X = Convert.ToDouble(this.chainageTxt.Text);
                    chainageLine.Location.Y = 0;
                }

                //This is limit the X axis
                zgc1.GraphPane.XAxis.Scale.Min = finalstep;
                zgc1.GraphPane.XAxis.Scale.Max = endstep;
                zgc1.AxisChange();                               
                zgc1.Invalidate();
                zgc1.Refresh();
                }

        /// <summary>
        /// The body is empty, so calls have no effect.
        /// </summary>
        private void ReservedNoOp(Int32 distLoc, bool posImpact)
                {              
                }

        #region 1 stream
        private void BrowseFolder(object sender, EventArgs e)
        {
            // The text box changes only when the dialog is confirmed.
            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                pathTextBox.Text = folderDialog.SelectedPath;
            }
        }
        private void UpdatePlaybackState(object sender, EventArgs e)
        {
            // Following stops the timer. Clearing it re-enables the timer, which resumes playback
            // even after StopPlayback.
            if (followCheck.Checked == true)
            {
                refreshTimer.Enabled = false;
            }
            else
            {
                refreshTimer.Enabled = true;
            }
        }
        private void OnManualControlClick(object sender, EventArgs e)
        {
        
            // Leaves follow mode before showing the frame picked by the user.
            followCheck.Checked = false;
            
          
            manualControl(sender,e);
        }
        /// <summary>
        /// Reloads the image or images at the current slider index and records that index in
        /// imageReader. Coordinates, slider and graph are left as they are. The index must be valid
        /// in both camera lists when two cameras are used.
        /// </summary>
        public void manualControl(object sender, EventArgs e)
            {
            int value = hScrollBar1.Value;

            if (previewImage.Image != null)
            {
                previewImage.Image.Dispose();
                }
                previewImage.Image = null;
                 if (thumbnailImage.Image != null)
                {
                    thumbnailImage.Image.Dispose();
                }
                thumbnailImage.Image = null;

                if (noCamsUsed == 1)
                {
                    camfiles = imageReader.Cam1Images;
                    previewImage.Image = System.Drawing.Image.FromFile(camfiles[value]);
                    previewImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    previewImage.Refresh();

                }
                else
                {
                    //get the images from the datastream
                    camfiles = imageReader.Cam1Images;
                    previewImage.Image = System.Drawing.Image.FromFile(camfiles[value]);
                    previewImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    previewImage.Refresh();

                    camfiles2 = imageReader.Cam2Images;
                    thumbnailImage.Image = System.Drawing.Image.FromFile(camfiles2[value]);
                    thumbnailImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
                    thumbnailImage.Refresh();

                }

                imageReader.currentImage = value;
        }
        #endregion
    }
}
