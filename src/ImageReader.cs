using System;
using System.Collections.Generic;
using System.IO;

namespace NorreNo
{
    /// <summary>
    /// The frame streams of a session: the frame files of each camera folder in numeric order,
    /// the direction of playback and the frame now shown.
    /// </summary>
    public static class imageReader
    {
        public static string[] Cam1Images;
        public static string[] Cam2Images;
        public static int playDirection;
        public static int currentImage;

        public static string[] cam1Controller(string folder)
        {
            return ReadFrames(folder, "Cam1");
        }

        public static string[] cam2Controller(string folder)
        {
            return ReadFrames(folder, "Cam2");
        }

        // The paths are handed to System.Drawing, which needs the system's separator.
        private static string[] ReadFrames(string folder, string camera)
        {
            string cameraFolder = Path.Combine(folder.Replace('\\', Path.DirectorySeparatorChar), camera);
            string[] frames = Directory.GetFiles(cameraFolder, "*.jpg");
            Array.Sort(frames, new NumComparer());
            return frames;
        }
    }

    /// <summary>
    /// Orders frame files by the number in their names, so that "9.jpg" comes before "10.jpg";
    /// names that are not numbers follow in ordinal order.
    /// </summary>
    public class NumComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            long a, b;
            bool xIsNumber = long.TryParse(Path.GetFileNameWithoutExtension(x), out a);
            bool yIsNumber = long.TryParse(Path.GetFileNameWithoutExtension(y), out b);
            if (xIsNumber && yIsNumber)
                return a.CompareTo(b);
            if (xIsNumber != yIsNumber)
                return xIsNumber ? -1 : 1;
            return string.CompareOrdinal(x, y);
        }
    }
}
