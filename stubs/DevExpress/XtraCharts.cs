// Stand-in for DevExpress.XtraCharts (commercial; no registry serves it): a chart that draws each
// Series from its DataSource, ArgumentDataMember and first ValueDataMember as a line, within
// AxisX.VisualRange, and hands the drawing on to ZedGraph.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZedGraph;

namespace DevExpress.XtraCharts
{
    public enum ScaleType
    {
        Numerical
    }

    public enum ViewType
    {
        Line
    }

    public class Series
    {
        /// <summary>
        /// The view type is ignored here and every series is drawn as a line; in DevExpress this
        /// argument sets the series view.
        /// </summary>
        public Series(string name, ViewType viewType)
        {
            Name = name;
        }

        public string Name { get; }
        public object DataSource { get; set; }
        public string ArgumentDataMember { get; set; }
        /// <summary>
        /// Both scale types are stored but never read here; in DevExpress they decide how argument
        /// and value data are interpreted.
        /// </summary>
        public ScaleType ArgumentScaleType { get; set; }
        public ScaleType ValueScaleType { get; set; }
        public List<string> ValueDataMembers { get; } = new List<string>();
    }

    public class SeriesCollection : List<Series>
    {
        public Series this[string name]
        {
            get { return this.First(s => s.Name == name); }
        }
    }

    public class VisualRange
    {
        public object MaxValue { get; set; }
    }

    public class Axis
    {
        public VisualRange VisualRange { get; } = new VisualRange();
    }

    public class XYDiagram
    {
        public Axis AxisX { get; } = new Axis();
    }

    public class ChartControl : ZedGraphControl
    {
        private static readonly Color[] colors = { Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown, Color.Black };

        public ChartControl()
        {
            GraphPane.Title.Text = "";
            GraphPane.XAxis.Title.Text = "";
            GraphPane.YAxis.Title.Text = "";
        }

        public SeriesCollection Series { get; } = new SeriesCollection();
        public object Diagram { get; } = new XYDiagram();

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphPane.CurveList.Clear();
            for (int i = 0; i < Series.Count; i++)
            {
                Series series = Series[i];
                DataTable table = series.DataSource as DataTable;
                if (table == null || series.ValueDataMembers.Count == 0)
                    continue;
                PointPairList points = new PointPairList();
                foreach (DataRow row in table.Rows)
                    points.Add(Convert.ToDouble(row[series.ArgumentDataMember]), Convert.ToDouble(row[series.ValueDataMembers[0]]));
                GraphPane.AddCurve(series.Name, points, colors[i % colors.Length], SymbolType.None);
            }
            object max = ((XYDiagram)Diagram).AxisX.VisualRange.MaxValue;
            GraphPane.XAxis.Scale.MaxAuto = max == null;
            if (max != null)
                GraphPane.XAxis.Scale.Max = Convert.ToDouble(max);
            AxisChange();
            base.OnPaint(e);
        }
    }
}
