// The program's hidden strings and resources. Their real contents are not part of this source:
// StringTable.Get gives a placeholder that names the id, and ImageResources.GPS is a plain
// one-colour image.
using System.Drawing;

namespace Launcher
{
    public static class StringTable
    {
        public static string Get(int id)
        {
            return "StringTable " + id;
        }
    }

    public static class ImageResources
    {
        public static Bitmap GPS
        {
            get
            {
                Bitmap image = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Red);
                }
                return image;
            }
        }
    }
}
