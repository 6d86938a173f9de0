/*
 * Provides a small dialog where the user types an easting and northing and presses Go to pan the
 * shared map so that point sits at the view centre, move the marker features onto it, and pick the
 * nearest row in the photo table. The map, marker set, photo table and owning Form1 all come in
 * through the constructor and are shared with that form, so changes made here show up there
 * directly. The chosen row index and its values are written back into Form1's scroll bar and text
 * boxes, and then the map is redrawn.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
namespace NorreNo
{
    public class Form2 : Form
    {
        public DotSpatial.Controls.Map uxMap;
        public DotSpatial.Topology.Coordinate gpsCoord;
        public double x;
        public double y;

        /// <summary>
        /// Marker features whose first coordinate is overwritten with the searched point in
        /// WindowCenter.
        /// </summary>
        DotSpatial.Data.FeatureSet markerList;
        /// <summary>
        /// Photo rows are read by index, and each needs Easting, Northing, Chainage, Section and
        /// Name columns; the row index becomes Form1's frame number.
        /// </summary>
        DataTable photoCoordTable;
        Form1 form1;

        public Form2(Form1 form1, DotSpatial.Controls.Map currentMap, DotSpatial.Data.FeatureSet currentMarkerList, DataTable photoDT)
        {
            InitializeComponent();
            uxMap = currentMap;
            markerList = currentMarkerList;
            photoCoordTable = photoDT;
            this.form1 = form1;
        }
        #region ---------------------Find a point's corresponding photo (Both entering coordinates and  locate the coordinates on the map)
        /// <summary>
        /// after enter  easting and northing,displock the photo according to its eastern and northing
        /// </summary>   
        private void btnFindCoords_Click(object sender, System.EventArgs e)
        {
            if(txtEasting.Text !="")
            {
                if(txtCoordinatesNorthing.Text != "")
                {
                    label3.Visible = false;
                  var x= Convert.ToDouble(txtEasting.Text);
                    var y = Convert.ToDouble(txtCoordinatesNorthing.Text);
                    gpsCoord = new DotSpatial.Topology.Coordinate(x, y);
                    WindowCenter(uxMap, gpsCoord);
                    // Returning here keeps the warning hidden after a successful search.
                    return;
                }
            }
            label3.Visible = true;
        }

        #endregion
        /// <summary>
        /// Returns the sum of squared differences with no square root, e.g. (0,0) and (3,4) give
        /// 25. The loop runs over p1.Count, so p2 needs at least as many entries.
        /// </summary>
        static double EuclideanDistance(IList<double> p1, IList<double> p2)
        {
            var sum = 0.0;
            
            for (var i = 0; i < p1.Count; i++)
            {
                var d = p1[i] - p2[i];
                
                sum += d * d;
            }

            return sum;
        }
        public void WindowCenter(DotSpatial.Controls.Map dsMapToCenter, DotSpatial.Topology.Coordinate dsMapPoint)
        {
            // Shifts the view envelope by the offset from its centre to the target while keeping
            // the zoom. For example, centre (100,200) and target (130,180) move it by (30,-20).
            var envRectangle = dsMapToCenter.ViewExtents.ToEnvelope();
            var ptCentreVE = dsMapToCenter.ViewExtents.Center;
            var ptClicked = dsMapPoint;
            DotSpatial.Topology.EnvelopeExt.Translate(envRectangle, ptClicked.X - ptCentreVE.X, ptClicked.Y - ptCentreVE.Y);
            // should move the preivously clicked point to the centre    
            dsMapToCenter.ViewExtents = new DotSpatial.Data.Extent(envRectangle);
            var features = this.markerList;
            ///move the stationing marker to the center
            foreach(var item in features.Features)
            {
                var pt = uxMap.ProjToPixel(item.Coordinates[0]);
                // Every marker's first coordinate is replaced by the same target point, so all
                // markers end up on it.
                item.Coordinates[0] = dsMapPoint;
            }
            // The search reads the text boxes again rather than using dsMapPoint, so those boxes
            // must still hold numbers.
            var easting = Convert.ToDouble(txtEasting.Text);
            var northing = Convert.ToDouble(txtCoordinatesNorthing.Text);
            var rows = photoCoordTable.Select().OrderBy(r => Math.Abs((double)r["Easting"] - easting)).ToList();
            var newRows = photoCoordTable.Select().OrderBy(r => Math.Abs((double)r["Northing"] - northing)).ToList();
            var count = photoCoordTable.Rows.Count;
            int ptID = 0;

            // The nearest-row scan is seeded with row 0, so the table must not be empty. The
            // strict less-than keeps the earliest row on ties.
            var distance = Math.Sqrt(Math.Pow(Convert.ToDouble(photoCoordTable.Rows[0]["Easting"]) - easting, 2) + Math.Pow(Convert.ToDouble(photoCoordTable.Rows[0]["Northing"]) - northing, 2));
            for(int i =1;i< count;i++)
            {
                var distanceNew = Math.Sqrt(Math.Pow(Convert.ToDouble(photoCoordTable.Rows[i]["Easting"]) - easting, 2) + Math.Pow(Convert.ToDouble(photoCoordTable.Rows[i]["Northing"]) - northing, 2));
                if (distanceNew < distance)
                {
                    distance = distanceNew;
                    ptID = i;
                }
            }
            // The row index must lie within the scroll bar's range, or setting Value throws.
            form1.hScrollBar1.Value = ptID;
            // Numeric columns are rounded to whole numbers for display, while Name is copied as
            // is.
            form1.eastingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(photoCoordTable.Rows[ptID]["Easting"])));
            form1.northingsTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(photoCoordTable.Rows[ptID]["Northing"])));
            form1.elevationTxt.Text = Convert.ToString(Math.Round(Convert.ToDouble(photoCoordTable.Rows[ptID]["Chainage"])));
            form1.chainageTxt.Text= Convert.ToString(Math.Round(Convert.ToDouble(photoCoordTable.Rows[ptID]["Section"])));
            form1.sectionName.Text= Convert.ToString(photoCoordTable.Rows[ptID]["Name"]);
                    form1.currentFrameNo.Text = ptID.ToString();
            // Invalidate and then Refresh so the new extent and the moved markers are redrawn at
            // once.
            dsMapToCenter.MapFrame.Invalidate();
            dsMapToCenter.Refresh();
        }

        #region -------InitializeComponent();------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the two nine-digit masked inputs, the Go button wired to btnFindCoords_Click and
        /// the red warning label, which starts hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            txtEasting = new System.Windows.Forms.MaskedTextBox();
            txtCoordinatesNorthing = new System.Windows.Forms.MaskedTextBox();
            btnFindCoords = new System.Windows.Forms.Button();
            label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(14, 15);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(47, 13);
            label1.TabIndex = 0;
            label1.Text = "Easting:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(159, 15);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(52, 13);
            label2.TabIndex = 1;
            label2.Text = "Northing:";
            // 
            // txtEasting
            // 
            txtEasting.Location = new System.Drawing.Point(67, 12);
            txtEasting.Mask = "000000000";
            txtEasting.Name = "txtEasting";
            txtEasting.Size = new System.Drawing.Size(70, 20);
            txtEasting.TabIndex = 2;
            txtEasting.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // txtCoordinatesNorthing
            // 
            txtCoordinatesNorthing.Location = new System.Drawing.Point(231, 12);
            txtCoordinatesNorthing.Mask = "000000000";
            txtCoordinatesNorthing.Name = "txtCoordinatesNorthing";
            txtCoordinatesNorthing.Size = new System.Drawing.Size(70, 20);
            txtCoordinatesNorthing.TabIndex = 3;
            txtCoordinatesNorthing.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnFindCoords
            // 
            btnFindCoords.Location = new System.Drawing.Point(226, 55);
            btnFindCoords.Name = "btnFindCoords";
            btnFindCoords.Size = new System.Drawing.Size(75, 23);
            btnFindCoords.TabIndex = 4;
            btnFindCoords.Text = "Go";
            btnFindCoords.UseVisualStyleBackColor = true;
            btnFindCoords.Click += new System.EventHandler(btnFindCoords_Click);
            // 
            // label3
            // 
            label3.ForeColor = System.Drawing.Color.Red;
            label3.Location = new System.Drawing.Point(8, 35);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(212, 43);
            label3.TabIndex = 242;
            label3.Text = "Please enter both coordiantes.";
            label3.Visible = false;
            // 
            // Form2
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(321, 88);
            Controls.Add(label3);
            Controls.Add(btnFindCoords);
            Controls.Add(txtCoordinatesNorthing);
            Controls.Add(txtEasting);
            Controls.Add(label2);
            Controls.Add(label1);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form2";
            Text = "Find Coords";
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion

        #region -------Declare Components---------------
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.MaskedTextBox txtEasting;
        private System.Windows.Forms.MaskedTextBox txtCoordinatesNorthing;
        private System.Windows.Forms.Button btnFindCoords;
        private System.Windows.Forms.Label label3;
        #endregion
    }

}
