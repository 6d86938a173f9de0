// Stand-in for DotSpatial.Controls and DotSpatial.Symbology (no registry serves DotSpatial): a map
// control that draws its layers within ViewExtents: image layers placed by their world file,
// feature layers as points, lines and polygon outlines, and point layers with their symbol image
// at each feature's first coordinate.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DotSpatial.Data;
using DotSpatial.Projections;
using DotSpatial.Symbology;
using DotSpatial.Topology;

namespace DotSpatial.Symbology
{
    public interface IRenderable
    {
        void Invalidate();
    }

    public interface ILayer
    {
        IDataSet DataSet { get; }
    }

    public class PointSymbolizer
    {
        public PointSymbolizer(Image image, double size)
        {
            Image = image;
            Size = (float)size;
        }

        internal Image Image { get; }
        internal float Size { get; }
    }
}

namespace DotSpatial.Controls
{
    public interface IMapLayer : ILayer
    {
        ProjectionInfo Projection { get; set; }
        string LegendText { get; set; }
    }

    public interface IMapFeatureLayer : IMapLayer
    {
    }

    public interface IMapPointLayer : IMapFeatureLayer
    {
        PointSymbolizer Symbolizer { get; set; }
    }

    public interface IMapLayerCollection
    {
        int Count { get; }
        IMapLayer this[int index] { get; }
        IMapLayer Add(IImageData image);
        IMapFeatureLayer Add(IFeatureSet featureSet);
    }

    public interface IMapFrame : IRenderable
    {
    }

    public class MapGroup
    {
        /// <summary>
        /// Never set here, so always null; a DotSpatial MapGroup holds a real layer collection.
        /// </summary>
        public IMapLayerCollection Layers { get; }
    }

    /// <summary>
    /// An empty class here; DotSpatial's Legend is a control that lists the map's layers.
    /// </summary>
    public class Legend
    {
    }

    public class AppManager
    {
    }

    public class SpatialHeaderControl
    {
    }

    internal abstract class MapLayer : IMapLayer
    {
        public abstract IDataSet DataSet { get; }
        public ProjectionInfo Projection { get; set; }
        public string LegendText { get; set; }
        internal abstract void Draw(Graphics g, Map map);
    }

    internal class MapImageLayer : MapLayer
    {
        private readonly ImageData image;

        internal MapImageLayer(IImageData image)
        {
            this.image = (ImageData)image;
        }

        public override IDataSet DataSet { get { return image; } }

        internal override void Draw(Graphics g, Map map)
        {
            System.Drawing.Point topLeft = map.ProjToPixel(new Coordinate(image.Bounds.MinX, image.Bounds.MaxY));
            System.Drawing.Point bottomRight = map.ProjToPixel(new Coordinate(image.Bounds.MaxX, image.Bounds.MinY));
            g.DrawImage(image.Image, Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y));
        }
    }

    internal class MapFeatureLayer : MapLayer, IMapPointLayer
    {
        private readonly IFeatureSet features;

        internal MapFeatureLayer(IFeatureSet features)
        {
            this.features = features;
        }

        public override IDataSet DataSet { get { return features; } }
        public PointSymbolizer Symbolizer { get; set; }

        internal override void Draw(Graphics g, Map map)
        {
            foreach (IFeature feature in features.Features)
            {
                System.Drawing.Point[] points = feature.Coordinates.Select(map.ProjToPixel).ToArray();
                if (features.FeatureType != FeatureType.Point)
                {
                    if (features.FeatureType == FeatureType.Polygon)
                        g.DrawPolygon(Pens.DarkGreen, points);
                    else
                        g.DrawLines(Pens.DarkBlue, points);
                }
                else if (Symbolizer != null)
                {
                    float size = Symbolizer.Size;
                    g.DrawImage(Symbolizer.Image, points[0].X - size / 2, points[0].Y - size / 2, size, size);
                }
                else
                {
                    g.FillEllipse(Brushes.Black, points[0].X - 3, points[0].Y - 3, 6, 6);
                }
            }
        }
    }

    internal class MapLayerCollection : List<MapLayer>, IMapLayerCollection
    {
        IMapLayer IMapLayerCollection.this[int index]
        {
            get { return this[index]; }
        }

        public IMapLayer Add(IImageData image)
        {
            MapLayer layer = new MapImageLayer(image);
            Add(layer);
            return layer;
        }

        /// <summary>
        /// Every feature set gets the same layer type here, which also passes as IMapPointLayer;
        /// DotSpatial returns a point, line or polygon layer by feature type, so casting a line
        /// layer to IMapPointLayer would fail there.
        /// </summary>
        public IMapFeatureLayer Add(IFeatureSet featureSet)
        {
            MapFeatureLayer layer = new MapFeatureLayer(featureSet);
            Add(layer);
            return layer;
        }
    }

    public class Map : Control
    {
        private readonly MapLayerCollection layers = new MapLayerCollection();

        public Map()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
            MapFrame = new Frame(this);
        }

        public IMapLayerCollection Layers { get { return layers; } }
        public ProjectionInfo Projection { get; set; }
        public bool CollisionDetection { get; set; }
        /// <summary>
        /// Setting ViewExtents does not repaint here, and nothing is redrawn until the control is
        /// invalidated, for example through MapFrame.Invalidate; DotSpatial redraws the map when
        /// its view extent changes.
        /// </summary>
        public Extent ViewExtents { get; set; } = new Extent(-180, -90, 180, 90);
        public IMapFrame MapFrame { get; }

        public void ClearLayers()
        {
            layers.Clear();
        }

        /// <summary>The pixel of the control at which a point in map units is drawn.</summary>
        public System.Drawing.Point ProjToPixel(Coordinate location)
        {
            double x = (location.X - ViewExtents.MinX) / (ViewExtents.MaxX - ViewExtents.MinX) * Width;
            double y = (ViewExtents.MaxY - location.Y) / (ViewExtents.MaxY - ViewExtents.MinY) * Height;
            return new System.Drawing.Point((int)x, (int)y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (MapLayer layer in layers)
                layer.Draw(e.Graphics, this);
        }

        private class Frame : IMapFrame
        {
            private readonly Map map;

            internal Frame(Map map)
            {
                this.map = map;
            }

            public void Invalidate()
            {
                map.Invalidate();
            }
        }
    }
}
