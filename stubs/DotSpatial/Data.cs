// Stand-in for DotSpatial.Data (no registry serves DotSpatial): image data placed by its world
// file, feature sets made in code or read from shape files through NetTopologySuite, and the map
// extent. Paths written with backslashes are opened with the system's separator.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DotSpatial.Projections;
using DotSpatial.Topology;
using Geometry = NetTopologySuite.Geometries.Geometry;
using LineString = NetTopologySuite.Geometries.LineString;
using Polygon = NetTopologySuite.Geometries.Polygon;

namespace DotSpatial.Data
{
    public enum FeatureType
    {
        Point,
        Line,
        Polygon
    }

    public interface IDataSet
    {
        string Name { get; set; }
        ProjectionInfo Projection { get; set; }
    }

    public interface IImageData : IDataSet
    {
    }

    public interface IFeature
    {
        IList<Coordinate> Coordinates { get; }
    }

    public interface IFeatureSet : IDataSet
    {
        FeatureType FeatureType { get; }
        List<IFeature> Features { get; }
    }

    public interface IDataManager
    {
        IImageData OpenImage(string fileName);
    }

    public class DataManager : IDataManager
    {
        public IImageData OpenImage(string fileName)
        {
            return new ImageData(fileName);
        }
    }

    /// <summary>
    /// An image and the world file beside it (.pgw, .pngw or .wld): pixel width, two rotation
    /// terms (not used), pixel height (negative), then the centre of the top-left pixel.
    /// </summary>
    public class ImageData : IImageData
    {
        internal ImageData(string fileName)
        {
            fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            Image = new Bitmap(fileName);
            string stem = Path.ChangeExtension(fileName, null);
            string world = new[] { ".pgw", ".pngw", ".wld" }.Select(ext => stem + ext).First(File.Exists);
            double[] terms = File.ReadAllLines(world).Where(l => l.Trim() != "").Select(double.Parse).ToArray();
            double minX = terms[4] - terms[0] / 2, maxY = terms[5] - terms[3] / 2;
            Bounds = new Extent(minX, maxY + terms[3] * Image.Height, minX + terms[0] * Image.Width, maxY);
            Name = Path.GetFileNameWithoutExtension(fileName);
        }

        public string Name { get; set; }
        public ProjectionInfo Projection { get; set; }
        internal Bitmap Image { get; }
        internal Extent Bounds { get; }
    }

    public class Feature : IFeature
    {
        internal Feature(IEnumerable<Coordinate> coordinates)
        {
            Coordinates = coordinates.ToList();
        }

        public IList<Coordinate> Coordinates { get; }
    }

    public class FeatureSet : IFeatureSet
    {
        public FeatureSet(FeatureType featureType)
        {
            FeatureType = featureType;
        }

        public string Name { get; set; }
        public ProjectionInfo Projection { get; set; }
        public FeatureType FeatureType { get; }
        public List<IFeature> Features { get; } = new List<IFeature>();

        public IFeature AddFeature(IBasicGeometry geometry)
        {
            Feature feature = new Feature(geometry.Coordinates);
            Features.Add(feature);
            return feature;
        }

        /// <summary>Reads a shape file: one feature for each part of each shape.</summary>
        public static IFeatureSet Open(string fileName)
        {
            fileName = fileName.Replace('\\', Path.DirectorySeparatorChar);
            Geometry[] shapes = NetTopologySuite.IO.Esri.Shapefile.ReadAllGeometries(fileName);
            // Each part of a multi-part shape becomes its own feature here; DotSpatial keeps one
            // feature per shape record.
            List<Geometry> parts = shapes.SelectMany(g => Enumerable.Range(0, g.NumGeometries).Select(g.GetGeometryN)).ToList();
            // The type is taken from the first part here, and an empty file counts as points;
            // DotSpatial takes it from the shape file header.
            FeatureType type = parts.Count == 0 || parts[0] is NetTopologySuite.Geometries.Point ? FeatureType.Point
                : parts[0] is LineString ? FeatureType.Line : FeatureType.Polygon;
            FeatureSet set = new FeatureSet(type) { Name = Path.GetFileNameWithoutExtension(fileName) };
            foreach (Geometry part in parts)
            {
                // Only a polygon's outer ring is kept here, so holes are dropped; DotSpatial keeps
                // a polygon's holes.
                Geometry outline = part is Polygon polygon ? polygon.Shell : part;
                set.Features.Add(new Feature(outline.Coordinates.Select(c => new Coordinate(c.X, c.Y))));
            }
            return set;
        }
    }

    public class ImageCollection
    {
    }

    public class Extent
    {
        public Extent(double minX, double minY, double maxX, double maxY)
        {
            MinX = minX;
            MinY = minY;
            MaxX = maxX;
            MaxY = maxY;
        }

        public Extent(Envelope envelope) : this(envelope.MinX, envelope.MinY, envelope.MaxX, envelope.MaxY)
        {
        }

        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }

        public Coordinate Center
        {
            get { return new Coordinate((MinX + MaxX) / 2, (MinY + MaxY) / 2); }
        }

        /// <summary>Moves the extent so that its centre is the given point; its size stays.</summary>
        public void SetCenter(Coordinate center)
        {
            Envelope envelope = ToEnvelope();
            envelope.Translate(center.X - Center.X, center.Y - Center.Y);
            MinX = envelope.MinX;
            MaxX = envelope.MaxX;
            MinY = envelope.MinY;
            MaxY = envelope.MaxY;
        }

        public Envelope ToEnvelope()
        {
            return new Envelope { MinX = MinX, MaxX = MaxX, MinY = MinY, MaxY = MaxY };
        }
    }
}
