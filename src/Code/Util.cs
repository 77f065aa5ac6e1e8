using System;
using System.Globalization;

namespace WebApplication.Code
{
    public static class Util
    {
        /// <summary>The text of a value: "" for null or DBNull, numbers as invariant text.</summary>
        public static string ToString(object value)
        {
            return value == null || value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
