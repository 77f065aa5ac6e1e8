using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>Regions, cities and districts: those of the Location table and of the outlets.</summary>
    public class LocationBL
    {
        private const string all = "(SELECT Region, City, District FROM Location UNION ALL SELECT Region, City, District FROM Outlet WHERE Deleted = 0) ";

        public List<Location> getRegion()
        {
            return SqlHelper.Query<Location>("SELECT DISTINCT Region FROM " + all + "WHERE COALESCE(Region, '') <> '' ORDER BY Region");
        }

        public List<Location> getCity(string region)
        {
            return SqlHelper.Query<Location>("SELECT City, MIN(Region) AS Region FROM " + all
                + "WHERE COALESCE(City, '') <> '' AND (@p0 IS NULL OR Region = @p0) GROUP BY City ORDER BY City", CodeHelper.Blank(region));
        }

        public List<Location> getDistrict(string city)
        {
            return SqlHelper.Query<Location>("SELECT DISTINCT District, City FROM " + all
                + "WHERE COALESCE(District, '') <> '' AND (@p0 IS NULL OR City = @p0) ORDER BY District", CodeHelper.Blank(city));
        }

        /// <summary>The distinct values of fieldDisplay (Region, City, District) where fieldName is fieldValue (null: all).</summary>
        public List<Location> getField(string fieldName, string fieldValue, string fieldDisplay)
        {
            string[] fields = { "Region", "City", "District" };
            if (Array.IndexOf(fields, fieldDisplay) < 0 || (fieldName != null && Array.IndexOf(fields, fieldName) < 0))
                throw new ArgumentException("Unknown field");
            string where = CodeHelper.Blank(fieldValue) == null || fieldName == null ? "" : " AND " + fieldName + " = @p0";
            return SqlHelper.Query<Location>("SELECT DISTINCT " + fieldDisplay + " FROM " + all + "WHERE COALESCE(" + fieldDisplay + ", '') <> ''"
                + where + " ORDER BY " + fieldDisplay, CodeHelper.Blank(fieldValue));
        }
    }
}
