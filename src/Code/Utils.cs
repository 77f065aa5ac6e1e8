using System;
using System.Globalization;
using System.IO;

namespace WebApplication.Code
{
    public static class Utils
    {
        /// <summary>A number typed with '.' or ',' as the decimal mark; null when it is not a number.</summary>
        public static double? ConvertToDouble(string value)
        {
            double result;
            if (double.TryParse((value ?? "").Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return null;
        }

        public static System.Drawing.Image byteArrayToImage(byte[] data)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(data))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(ms))
                return new System.Drawing.Bitmap(image);
        }

        /// <summary>The image as a JPEG scaled to width, its height in proportion.</summary>
        public static byte[] CreateThumbnail(byte[] data, string fileName, int width)
        {
            using (System.Drawing.Image image = byteArrayToImage(data))
            {
                int height = Math.Max(1, (int)Math.Round((double)image.Height * width / image.Width));
                using (System.Drawing.Bitmap thumb = new System.Drawing.Bitmap(width, height))
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(thumb))
                        g.DrawImage(image, 0, 0, width, height);
                    thumb.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>Writes the image's bytes as folder/fileName (replacing a file of that name).</summary>
        public static void WriteImage(byte[] bytes, string folder, string fileName)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName), bytes);
        }
    }
}
