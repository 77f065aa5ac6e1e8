using System;
using System.Globalization;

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

        /// <summary>Writes the bytes as the file name in the folder (created if missing).</summary>
        public static void WriteImage(byte[] bytes, string folder, string fileName)
        {
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(folder, fileName), bytes);
        }
    }
}
