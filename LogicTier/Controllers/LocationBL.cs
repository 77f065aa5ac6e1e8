/*
 * Lists the distinct regions, cities and districts found in the Location table and in outlets not
 * marked deleted. Every query reads the shared union subquery and drops null and empty names. Each
 * filter passes through CodeHelper.Blank and goes in as @p0, where a null filter matches every
 * row. getField takes column names only from its fixed list, so only those names reach the
 * concatenated SQL.
 */
using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>Regions, cities and districts: those of the Location table and of the outlets.</summary>
    public class LocationBL
    {
        /// <summary>
        /// UNION ALL keeps duplicate rows, and each caller removes them with DISTINCT or GROUP BY.
        /// The trailing space lets callers append WHERE directly.
        /// </summary>
        private const string all = "(SELECT Region, City, District FROM Location UNION ALL SELECT Region, City, District FROM Outlet WHERE Deleted = 0) ";

        public List<Location> getRegion()
        {
            return SqlHelper.Query<Location>("SELECT DISTINCT Region FROM " + all + "WHERE COALESCE(Region, '') <> '' ORDER BY Region");
        }

        public List<Location> getCity(string region)
        {
            // Grouping by City alone lists a city found under two regions once, with the
            // alphabetically first region from MIN.
            return SqlHelper.Query<Location>("SELECT City, MIN(Region) AS Region FROM " + all
                + "WHERE COALESCE(City, '') <> '' AND (@p0 IS NULL OR Region = @p0) GROUP BY City ORDER BY City", CodeHelper.Blank(region));
        }

        public List<Location> getDistrict(string city)
        {
            return SqlHelper.Query<Location>("SELECT DISTINCT District, City FROM " + all
                + "WHERE COALESCE(District, '') <> '' AND (@p0 IS NULL OR City = @p0) ORDER BY District", CodeHelper.Blank(city));
        }
    
        /// <summary>The distinct values of fieldDisplay (Region, City or District) where fieldName is fieldValue (null: all),
        /// in the property named fieldDisplay (the cascading combos).</summary>
        public List<Location> getField(string fieldName, string fieldValue, string fieldDisplay)
        {
            string[] names = { "Region", "City", "District" };
            string display = Array.Find(names, n => string.Equals(n, fieldDisplay, StringComparison.OrdinalIgnoreCase));
            string field = Array.Find(names, n => string.Equals(n, fieldName, StringComparison.OrdinalIgnoreCase));
            // A blank fieldName passes this check and leaves field null, so no filter is added.
            if (display == null || (CodeHelper.Blank(fieldName) != null && field == null)) throw new ArgumentException("Unknown field");
            string value = CodeHelper.Blank(fieldValue);
            return SqlHelper.Query<Location>("SELECT DISTINCT " + display + " FROM " + all + "WHERE COALESCE(" + display + ", '') <> ''"
                + (value == null || field == null ? "" : " AND " + field + " = @p0") + " ORDER BY " + display, value);
        }
    }
}
