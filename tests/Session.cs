using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace NorreNo.Tests
{
    /// <summary>A session folder laid out as the program reads it, made in a new temporary folder.</summary>
    class Session
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "norreno-" + Guid.NewGuid().ToString("N"));

        /// <summary>Row i: easting 400000 + 100i, northing 300000 + 50i, level 10.4 + 2i, chainage 0.6 + 25i.</summary>
        public Session(int frames, int cameras)
        {
            string survey = Path.Combine(Dir, "Survey");
            for (int camera = 1; camera <= cameras; camera++)
            {
                string folder = Directory.CreateDirectory(Path.Combine(survey, "Photo2Cart_Session.xml", "Cam" + camera)).FullName;
                for (int i = 1; i <= frames; i++)
                    Frame(Path.Combine(folder, (camera == 1 ? "100" : "00") + i + ".jpg"), i);
            }
            Directory.CreateDirectory(Path.Combine(survey, "Photo2CartInfo"));
            File.WriteAllLines(Path.Combine(survey, "Photo2CartInfo", "Photo2Cart_Session.xml"), Enumerable.Range(0, frames)
                .Select(i => string.Join("\t", 400000 + 100 * i, 300000 + 50 * i, 0, 10.4 + 2 * i, 0.6 + 25 * i, "Section " + i)));
        }

        /// <summary>Frame i of a camera is 400 + i pixels wide, so its width tells which frame is shown.</summary>
        static void Frame(string path, int i)
        {
            using (Bitmap image = new Bitmap(400 + i, 300))
                image.Save(path, ImageFormat.Jpeg);
        }

        string MapFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Dir, "Survey", "GoogleLengthTest")).FullName;
        }

        /// <summary>A 200 by 200 pixel tile of 10 m pixels whose top-left corner is at (399000, 301000).</summary>
        public Session Tile(string name)
        {
            using (Bitmap image = new Bitmap(200, 200))
                image.Save(Path.Combine(MapFolder(), name + ".png"), ImageFormat.Png);
            File.WriteAllLines(Path.Combine(MapFolder(), name + ".pgw"), new[] { "10", "0", "0", "-10", "399005", "300995" });
            return this;
        }

        public Session Shape(string name)
        {
            LineString line = new LineString(new[] { new Coordinate(400000, 300000), new Coordinate(400500, 300250) });
            Feature feature = new Feature(line, new AttributesTable { { "id", 1 } });
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(new[] { feature }, Path.Combine(MapFolder(), name + ".shp"));
            return this;
        }

        /// <summary>A GPR file of the given rows: Epoch is the row number from 1, and each volts column a multiple of it.</summary>
        public Session Gpr(string survey, int rows)
        {
            string folder = Directory.CreateDirectory(Path.Combine(Dir, "FO_Files", survey)).FullName;
            File.WriteAllLines(Path.Combine(folder, "grr.json"), new[] { "Epoch\tCC\tPass_Count\tVolts10\tVolts14\tVolts20\tVolts28\tVolts40\tVolts80\tVolts120\tVolts180" }
                .Concat(Enumerable.Range(1, rows).Select(e => string.Join("\t", Enumerable.Range(0, 11).Select(c => e * (c + 1))))));
            return this;
        }

        public string Write(string name, params string[] lines)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllLines(path, lines);
            return path;
        }
    }
}
