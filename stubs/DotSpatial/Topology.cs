// Stand-in for DotSpatial.Topology and DotSpatial.Projections (no registry serves DotSpatial):
// coordinates, points and envelopes with their arithmetic. Projections are names only: nothing
// is reprojected.
using System.Collections.Generic;

namespace DotSpatial.Topology
{
    public class Coordinate
    {
        public Coordinate(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// X and Y are fixed once made and there is no Z; DotSpatial's Coordinate lets X and Y be
        /// set and carries a Z.
        /// </summary>
        public double X { get; }
        public double Y { get; }
    }

    public interface IBasicGeometry
    {
        IList<Coordinate> Coordinates { get; }
    }

    public class Point : IBasicGeometry
    {
        public Point(Coordinate coordinate)
        {
            Coordinates = new List<Coordinate> { coordinate };
        }

        public IList<Coordinate> Coordinates { get; }
    }

    public class Envelope
    {
        public double MinX { get; set; }
        public double MaxX { get; set; }
        public double MinY { get; set; }
        public double MaxY { get; set; }
    }

    public static class EnvelopeExt
    {
        public static void Translate(this Envelope envelope, double shiftX, double shiftY)
        {
            envelope.MinX += shiftX;
            envelope.MaxX += shiftX;
            envelope.MinY += shiftY;
            envelope.MaxY += shiftY;
        }
    }
}

namespace DotSpatial.Projections
{
    public class ProjectionInfo
    {
    }

    public static class KnownCoordinateSystems
    {
        public static readonly GeographicSystems Geographic = new GeographicSystems();
    }

    public class GeographicSystems
    {
        public readonly GeographicEurope Europe = new GeographicEurope();
    }

    public class GeographicEurope
    {
        public readonly ProjectionInfo OSGB1936 = new ProjectionInfo();
    }
}
