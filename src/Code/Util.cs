using System;
using System.Globalization;

namespace WebApplication.Code
{
    public static class Util
    {
        /// <summary>The value as text; "" for null or DBNull.</summary>
        public static string ToString(object value)
        {
            return value == null || value == DBNull.Value ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
