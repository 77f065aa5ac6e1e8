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
    }
}
