/*
 * Loads survey recordings into DataTables and presents them as charts, a profile graph and a map
 * view. The RSE and GRIP readers share one decryption scheme. Their first line, decrypted with
 * fixed settings, lists the IV bytes used to decrypt every later line. The GPR reader parses plain
 * tab-separated text. RefreshGprCharts splits the GPR table with SplitTableIntoChunks and binds
 * the first chunk to the chart series, storing the chunk size and frame count in fields for
 * paging. The RSE reader appends to the shared eastingValues and northingValues lists, and
 * SubtractOffsetFromTable rebuilds elevationValues. DrawProfileGraph plots elevationValues against
 * depthValues, so both must be filled before it is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ZedGraph;

namespace NorreNo
{
    public partial class Form1 : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Rebuilds the GPR chart on each pass where otherSurveyData contains "GPS", reading the
        /// GPR file from the current survey's folder.
        /// </summary>
        private void RefreshGprCharts()
        {
            foreach (string survey in otherSurveyData)
            {
                if (survey == "GPS")
                {
                    chartRowsBox.Enabled = true;
                    gprdt = createGPRTable(dir + "\\FO_Files\\" + surveyFileName + "\\grr.json");
                    // The chunk size comes from the text box, so text that is not a number, or
                    // that is above 32767, throws here before any series is bound.
                    rowsinTable = Convert.ToInt16(chartRowsBox.Text);
                    gprTables = SplitTableIntoChunks(gprdt, rowsinTable);
                    double ss = gprdt.Rows.Count;
                    // The frame count matches the number of chunks made above. For example, 120
                    // rows with 50 rows per chunk gives Ceiling(2.4) = 3 frames, holding 50, 50
                    // and 20 rows.
                    frameCounter = Convert.ToInt16(Math.Ceiling(ss / rowsinTable));
                    string[] valueMembers = { "Volts14", "Volts28", "CC", "Pass_Count", "Volts10", "Volts120", "Volts180" };
                    string[] seriesNames = { "GPR Volts14", "Volts28", "GPR CC", "GPR Pass_Count", "GPR Volts10", "GPR Volts120", "GPR Volts180" };
                    // valueMembers and seriesNames are paired by index, so each named series in
                    // chartControl2 shows the column at the same position.
                    for (int i = 0; i < seriesNames.Length; i++)
                    {
                        DevExpress.XtraCharts.Series series = chartControl2.Series[seriesNames.ElementAt(i)];
                        // Only the first chunk is bound here, so the GPR table must have at least
                        // one data row for gprTables[0] to exist.
                        series.DataSource = gprTables[0];
                        series.ArgumentScaleType = DevExpress.XtraCharts.ScaleType.Numerical;
                        series.ArgumentDataMember = "Epoch";
                        series.ValueScaleType = DevExpress.XtraCharts.ScaleType.Numerical;
                        series.ValueDataMembers.AddRange(new string[] { valueMembers[i] });
                        DevExpress.XtraCharts.XYDiagram diagram = (DevExpress.XtraCharts.XYDiagram)this.chartControl2.Diagram;
                        int count = gprTables[0].Rows.Count - 1;
                        // Ends the visible X range at the last Epoch of the first chunk, so the
                        // first frame fills the axis.
                        diagram.AxisX.VisualRange.MaxValue = Convert.ToDouble(gprTables[0].Rows[count]["Epoch"]);
                    }
                }

                graphPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;

            }

        }

        /// <summary>
        /// Does nothing until a profile curve has been drawn. After that it removes every curve and
        /// switches all four axis limits back to automatic, so the next AxisChange rescales to the
        /// new data.
        /// </summary>
        private void ClearGraph(ZedGraph.ZedGraphControl chart)
        {
            if (profileCurve != null)
            {
                chart.GraphPane.CurveList.Clear();
                chart.GraphPane.YAxis.Scale.MaxAuto = true;
                chart.GraphPane.XAxis.Scale.MaxAuto = true;
                chart.GraphPane.YAxis.Scale.MinAuto = true;
                chart.GraphPane.XAxis.Scale.MinAuto = true;
                chart.AxisChange();
                chart.Invalidate();

                // profilePoints is cleared together with the curves, so the list and the chart
                // stay empty together.
                profilePoints.Clear();
                chart.Refresh();
            }
        }

        public DataTable createRSETable(string path)
        {
            char[] delimiters = "\t".ToCharArray();
            using StreamReader reader = new StreamReader(path);
            int x = 0;
            byte[] key = new byte[16];
            // Resets the shared track start before a new file is read.
            trackStart = 0;

            string line;
            DataTable rseDT = new DataTable();
            DataColumn Epoch = rseDT.Columns.Add("Epoch", typeof(double));
            DataColumn Volts = rseDT.Columns.Add("Volts58", typeof(double));
            DataColumn Status = rseDT.Columns.Add("status", typeof(string));
            DataColumn Overcurrent = rseDT.Columns.Add("Overcurrent", typeof(string));
            int index = 0;
            int j = 0;
            while ((line = reader.ReadLine()) != null)
            {
                // The first line is decrypted with the fixed IV, and its tab-separated numbers
                // become the IV for every later line. More than 16 numbers overflow the array, and
                // a value outside 0 to 255 makes Convert.ToByte throw.
                if (x == 0)
                {
                    line = DecryptLine(line);
                    string[] keys = line.Split(delimiters);
                    int i = 0;
                    while (i <= keys.GetUpperBound(0))
                    {
                        key[i] = Convert.ToByte(keys[i]);
                        i++;
                    }

                    x++;
                }
                else
                {
                    line = DecryptLineWithIv(key, line);
                    x++;
                }
                // The second line decides the layout. If its field 1 is "LSE", the file uses the
                // newer layout, and lsefileVersion is stored in the shared field.
                if (x == 2)
                {
                    string[] firstrow = line.Split(delimiters);
                    if (firstrow[1] == "LSE")
                    {
                        lsefileVersion = 1;
                    }
                    else
                    {
                        lsefileVersion = 0;
                    }
                }
                if (x > 2)
                {
                    string[] row = line.Split(delimiters);
                    if (lsefileVersion == 1)
                    {
                        // In the LSE layout, index skips the first line after the layout line and
                        // then stays at 1, so every later line becomes a row.
                        if (index != 1)
                        {
                            index++;
                        }
                        else
                        {
                            DataRow r = rseDT.NewRow();
                            rseDT.Rows.Add(r);
                            // Only fields 4 to 7 are read. Field 5 goes to status, field 6 to
                            // Overcurrent and field 7 to Volts58, and the string is converted to
                            // double by the column type.
                            for (int i = 4; i <= 7; i++)
                            {
                                if (i == 4)
                                {
                                    // The raw value is scaled down by 100 and shifted by
                                    // extraFile4HeaderRow. For example, 12345 with extraFile4HeaderRow 20 gives
                                    // 123.45 - 20 = 103.45. Field 4 here and field 3 below feed
                                    // the same column, so both layouts must keep this formula in
                                    // step.
                                    rseDT.Rows[j][0] = Convert.ToDouble(row[i]) / 100 - extraFile4HeaderRow;
                                    eastingValues.Add(Convert.ToDouble(row[i]) / 100 - extraFile4HeaderRow);
                                }
                                else if (i == 5)
                                {
                                    rseDT.Rows[j][2] = row[i];
                                }
                                else if (i == 6)
                                {
                                    rseDT.Rows[j][3] = row[i];
                                }
                                else
                                {
                                    rseDT.Rows[j][1] = row[i];
                                    northingValues.Add(Convert.ToDouble(row[i]));
                                }

                            }
                            j++;
                        }
                    }
                    else
                    {
                        // The older layout skips 15 lines after the layout line, because index
                        // climbs from 0 to 15 before any row is kept.
                        if (index != 15)
                        {
                            index++;
                        }
                        else
                        {
                            DataRow r = rseDT.NewRow();
                            rseDT.Rows.Add(r);
                            // In this layout the field positions shift down by one. Field 2 is
                            // Volts58, field 3 is Epoch, field 4 is status and field 5 is
                            // Overcurrent, and any other fields are ignored.
                            for (int i = 0; i <= row.GetUpperBound(0); i++)
                            {
                                if (i == 2)
                                {
                                    rseDT.Rows[j][1] = row[i];
                                    northingValues.Add(Convert.ToDouble(row[i]));
                                }
                                else if (i == 3)
                                {
                                    rseDT.Rows[j][0] = Convert.ToDouble(row[i]) / 100 - extraFile4HeaderRow;
                                    eastingValues.Add(Convert.ToDouble(row[i]) / 100 - extraFile4HeaderRow);
                                }
                                else if (i == 4)
                                {
                                    rseDT.Rows[j][2] = row[i];
                                }
                                else if (i == 5)
                                {
                                    rseDT.Rows[j][3] = row[i];
                                }
                            }
                            j++;
                        }
                    }

                }
            }
            return rseDT;
        }

        /// <summary>
        /// Reads a plain tab-separated GPR file. It skips the first line and maps field i of each
        /// later line to column i, in the order the columns are added. A line with more than 11
        /// fields, or with a field that is not a number, throws.
        /// </summary>
        public DataTable createGPRTable(string path)
        {
            char[] delimiters = "\t".ToCharArray();
            using StreamReader reader = new StreamReader(path);

            string line;
            DataTable gpr = new DataTable();
            DataColumn epoch = gpr.Columns.Add("Epoch", typeof(double));
            DataColumn cc = gpr.Columns.Add("CC", typeof(double));
            DataColumn pc = gpr.Columns.Add("Pass_Count", typeof(double));
            DataColumn volts10 = gpr.Columns.Add("Volts10", typeof(double));
            DataColumn Volts14 = gpr.Columns.Add("Volts14", typeof(double));
            DataColumn Volts20 = gpr.Columns.Add("Volts20", typeof(double));
            DataColumn Volts28 = gpr.Columns.Add("Volts28", typeof(double));
            DataColumn Volts40 = gpr.Columns.Add("Volts40", typeof(double));
            DataColumn Volts80 = gpr.Columns.Add("Volts80", typeof(double));
            DataColumn Volts120 = gpr.Columns.Add("Volts120", typeof(double));
            DataColumn Volts180 = gpr.Columns.Add("Volts180", typeof(double));
            int index = 0;
            int j = 0;
            while ((line = reader.ReadLine()) != null)
            {
                if (index == 1)
                {
                    string[] row = line.Split(delimiters);
                    DataRow r = gpr.NewRow();
                    gpr.Rows.Add(r);
                    for (int i = 0; i <= row.GetUpperBound(0); i++)
                    {
                        gpr.Rows[j][i] = Convert.ToDouble(row[i]);
                    }
                    j++;
                }
                else
                {
                    index++;
                }
            }
            return gpr;
        }

        /// <summary>
        /// Reads an encrypted GRIP file with the same IV-line scheme as createRSETable. It keeps
        /// lines whose first field is an integer, stores each field in the column at the same
        /// position and leaves empty fields as DBNull.
        /// </summary>
        public DataTable createGRIPTable(string path)
        {
            char[] delimiters = "\t".ToCharArray();
            using StreamReader reader = new StreamReader(path);
            int x = 0;
            byte[] key = new byte[16];
            trackStart = 0;

            string line;
            DataTable dtgrip = new DataTable();
            dtgrip.Columns.Add("Epoch", typeof(double));
            dtgrip.Columns.Add("Depth[ft]", typeof(double));
            DataColumn accelx = dtgrip.Columns.Add("AccelX[mG]", typeof(string));
            DataColumn accely = dtgrip.Columns.Add("AccelY[mG]", typeof(string));
            DataColumn accelz = dtgrip.Columns.Add("AccelZ[mG]", typeof(string));
            DataColumn pitch = dtgrip.Columns.Add("Pitch[deg]", typeof(string));
            DataColumn roll = dtgrip.Columns.Add("Roll[deg]", typeof(string));
            DataColumn gpslat = dtgrip.Columns.Add("GPSLat", typeof(string));
            DataColumn gpslong = dtgrip.Columns.Add("GPSLong", typeof(string));
            dtgrip.Columns.Add("RelativeLat", typeof(string));
            dtgrip.Columns.Add("RelativeLong", typeof(string));
            dtgrip.Columns.Add("SpacingLast", typeof(int));
            dtgrip.Columns.Add("PlotType", typeof(string));
            dtgrip.Columns.Add("RotationSpeed[RPM]", typeof(string));
            dtgrip.Columns.Add("TempC", typeof(string));
            dtgrip.Columns.Add("Counter", typeof(string));


            int index = 0;
            int j = 0;

            while ((line = reader.ReadLine()) != null)
            {
                if (x == 0)
                {
                    line = DecryptLine(line);
                    string[] keys = line.Split(delimiters);
                    for (int i = 0; i <= keys.GetUpperBound(0); i++)
                    {
                        key[i] = Convert.ToByte(keys[i]);
                    }

                    x++;
                }
                else
                {
                    line = DecryptLineWithIv(key, line);
                    x++;
                }
                // x is above 1 for every line after the IV line, so each decrypted line is a
                // candidate row.
                if (x > 1)
                {
                    string[] row = line.Split(delimiters);

                    // Lines whose first field is not an integer, such as header text, are skipped.
                    // TryParse overwrites j, which is not used as a row position here; index is.
                    if (Int32.TryParse(row[0], out j))
                    {
                        double cc = Convert.ToDouble(row[0]);
                        double cc2 = cc - gprHeaderRow;
                        // Rows whose counter is below gprHeaderRow are dropped, and kept rows are
                        // rebased. For example, counter 1050 with gprHeaderRow 1000 is stored as
                        // 50.
                        if (cc2 >= 0)
                        {
                            DataRow r = dtgrip.NewRow();
                            dtgrip.Rows.Add(r);
                            for (int i = 0; i <= row.GetUpperBound(0); i++)
                            {
                                if (i == 0)
                                {
                                    // Column 0 stores the rebased counter, so the first kept row
                                    // lines up with gprHeaderRow.
                                    dtgrip.Rows[index][i] = Convert.ToDouble(row[i]) - gprHeaderRow;
                                }
                                else if (i == 7 || i == 8)
                                {
                                    // Fields 7 and 8 are the GPS latitude and longitude. They are
                                    // converted to decimal degrees and stored in string columns.
                                    // An empty field is left unset, and any other field that does
                                    // not match a supported format throws from ParseLatLonValue.
                                    if (row[i] != "")
                                    {
                                        dtgrip.Rows[index][i] = ParseLatLonValue(row[i]);
                                    }
                                }
                                else if (row[i] != "")
                                {
                                    dtgrip.Rows[index][i] = row[i];
                                }
                            }
                            index++;
                        }

                    }

                }

            }
            return dtgrip;

        }
        /// <summary>
        /// Converts a coordinate string to signed decimal degrees. Surrounding double quotes are
        /// removed and doubled quotes inside are unescaped first. firstRegex is tried before
        /// secondRegex, so if both match, the degrees-and-minutes reading wins.
        /// </summary>
        public static double ParseLatLonValue(string value)
        {
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                value = value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
            }
            Match match1 = firstRegex.Match(value);
            Match match2 = secondRegex.Match(value);
            if (!match1.Success && !match2.Success)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "'{0}' is not in a supported format", value));
            }

            double val, degrees, minutes;
            if (match1.Success)
            {
                // double.Parse uses the current culture, so the decimal separator in the captured
                // text must match the machine's settings.
                degrees = double.Parse(match1.Groups["degrees"].Value);
                minutes = double.Parse(match1.Groups["minutes"].Value);
                // Degrees and decimal minutes are combined. For example, 51 degrees and 30 minutes
                // give 51 + 30/60 = 51.5, and hemisphere S turns this into -51.5.
                val = degrees + (minutes / 60);
                if (match1.Groups["hemisphere"].Success)
                {
                    switch (match1.Groups["hemisphere"].Value[0])
                    { 
                        case 'S':
                        case 'W':
                            val = -val;
                            break;
                    }
                }
            }
            else
            {
                degrees = double.Parse(match2.Groups["degrees"].Value);
                minutes = double.Parse(match2.Groups["minutes"].Value);
                double seconds = double.Parse(match2.Groups["seconds"].Value);
                // Degrees, minutes and seconds are combined. For example, 51, 30 and 36 give 51 +
                // 0.5 + 0.01 = 51.51. W or S makes the value negative, and any other hemisphere
                // letter leaves it positive.
                val = degrees + (minutes / 60) + (seconds / 3600);
                if (match2.Groups["hemisphere"].Success)
                {
                    switch (match2.Groups["hemisphere"].Value[0])
                    {
                        case 'S':
                        case 'W':
                            val = -val;
                            break;
                    }
                }
            }
            return val;

        }

        /// <summary>
        /// Decrypts one Base64 line with AES, using a fixed key and a fixed IV. It is used only for
        /// the first line of an encrypted file. The provider defaults to CBC mode with PKCS7
        /// padding, so a wrong key or corrupt text throws from TransformFinalBlock.
        /// </summary>
        private string DecryptLine(string _toDecrypt)
        {
            byte[] toDecrypt = Convert.FromBase64String(_toDecrypt);

            AesCryptoServiceProvider cryptic = new AesCryptoServiceProvider();
            cryptic.IV = new byte[16];
            string key = "PLACEHOLDER_AES_KEY_32_BYTES_XXX";
            cryptic.Key = Encoding.ASCII.GetBytes(key);
            // The plaintext is decoded as ASCII, so any byte above 127 becomes '?'.
            string result = Encoding.ASCII.GetString(cryptic.CreateDecryptor().TransformFinalBlock(
                                                     toDecrypt, 0, toDecrypt.Length));
            cryptic.Clear();
            return result;
        }
        /// <summary>
        /// Same as DecryptLine, except that the caller's 16 bytes from the file's first line are
        /// used as the IV.
        /// </summary>
        private string DecryptLineWithIv(byte[] key, string _toDecrypt)
        {
            byte[] toDecrypt = Convert.FromBase64String(_toDecrypt);

            AesCryptoServiceProvider cryptic = new AesCryptoServiceProvider();
            cryptic.IV = key;
            string key2 = "PLACEHOLDER_AES_KEY_32_BYTES_XXX";
            cryptic.Key = Encoding.ASCII.GetBytes(key2);
            string result = Encoding.ASCII.GetString(cryptic.CreateDecryptor().TransformFinalBlock(
                                                     toDecrypt, 0, toDecrypt.Length));
            cryptic.Clear();
            return result;
        }

        /// <summary>
        /// Copies the rows into new tables with the same schema, holding at most the given number
        /// of rows each. For example, 120 rows with a chunk size of 50 give chunks of 50, 50 and
        /// 20. An empty table gives an empty list, and a chunk size of 0 throws
        /// DivideByZeroException.
        /// </summary>
        private List<DataTable> SplitTableIntoChunks(DataTable dt, Int32 rows)
        {
            List<DataTable> rtn = new List<DataTable>();
            Int32 i = 0;
            DataTable clonedTable = null;
            foreach (DataRow dr in dt.Rows)
            {
                // A new chunk starts whenever the count before the increment is a multiple of the
                // chunk size, so the first row always opens a chunk.
                if ((i++ % rows) == 0)
                {
                    clonedTable = new DataTable();
                    clonedTable = dt.Clone();
                    rtn.Add(clonedTable);
                }
                clonedTable.ImportRow(dr);
            }
            return rtn;
        }
        /// <summary>
        /// Returns a copy of the table with firstEpoch subtracted from column 4, so the source rows
        /// keep their values. It also refills elevationValues from the shifted column. For example,
        /// 1250.5 with firstEpoch "1200" becomes 50.5.
        /// </summary>
        private DataTable SubtractOffsetFromTable(DataTable dt, string firstEpoch)
        {
            DataTable cloneTable = dt.Clone();
            foreach (DataRow d in dt.Rows)
            {
                cloneTable.ImportRow(d);
            }
            elevationValues.Clear();
            foreach (DataRow dr in cloneTable.Rows)
            {

                dr[4] = (Convert.ToDouble(dr[4]) - Convert.ToDouble(firstEpoch));
                elevationValues.Add(Convert.ToDouble(dr[4]));
            }
            return cloneTable;
        }
        /// <summary>
        /// Redraws the profile with elevationValues on the X axis and depthValues on the Y axis,
        /// paired by index, and a vertical marker at the chainage typed in chainageTxt.
        /// </summary>
        private void DrawProfileGraph()
        {

            ClearGraph(profileGraph);

            PointPairList pointPairs = new PointPairList(elevationValues.ToArray(), depthValues.ToArray());
            profilePane = profileGraph.GraphPane;
            this.profilePane.YAxis.MajorGrid.IsVisible = true;
            this.profilePane.XAxis.MajorGrid.IsVisible = true;
            profileCurve = profilePane.AddCurve("Volts58", pointPairs, Color.Blue, ZedGraph.SymbolType.None);
             
            this.profilePane.Title.Text = "";
            this.profilePane.XAxis.Title.Text = "Chainage";
            this.profilePane.YAxis.Title.Text = "Value";

            // gridLine is a shared field, reused on every draw. Its X position is read from the
            // text box in axis scale units, so text that is not a number throws here.
            gridLine.Location.X = Convert.ToDouble(chainageTxt.Text);
            gridLine.IsClippedToChartRect = true;
            gridLine.Tag = "lineObj";
            gridLine.Location.CoordinateFrame = ZedGraph.CoordType.AxisXYScale;
            gridLine.Line.Style = System.Drawing.Drawing2D.DashStyle.Solid;
            gridLine.Line.Width = 4;
            this.profilePane.GraphObjList.Add(gridLine);
            // AxisChange must run after the curve and marker are added, so the automatic axis
            // limits cover the new points.
            this.profileGraph.AxisChange();
            this.profileGraph.Invalidate();
            this.profileGraph.Refresh();
        }
        /// <summary>
        /// Centres the map on the point and moves the first coordinate of every feature in
        /// shapeFeatures onto it, so the markers follow the new centre before the map is redrawn.
        /// </summary>
        public void WindowCenter(DotSpatial.Controls.Map dsMapToCenter, DotSpatial.Topology.Coordinate dsMapPoint)
        {
            dsMapToCenter.ViewExtents.SetCenter(dsMapPoint);

            foreach (DotSpatial.Data.IFeature feature in shapeFeatures.Features)
            {
                feature.Coordinates[0] = dsMapPoint;
            }
            dsMapToCenter.Refresh();
        }
    }

}
