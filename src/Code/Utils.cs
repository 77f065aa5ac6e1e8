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

        /// <summary>Writes the image's bytes as folder/fileName (replacing a file of that name).</summary>
        public static void WriteImage(byte[] bytes, string folder, string fileName)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName), bytes);
        }
    }
}
