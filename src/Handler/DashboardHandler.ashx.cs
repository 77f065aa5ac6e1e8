/*
 * Serves dashboard chart data as JSON for two report areas, sell-out and display. ProcessRequest
 * reads the query string and turns the period filter into a date range or period numbers. It then
 * calls the matching ReportBL query and reshapes the returned DataTable into Serieschart and
 * Series objects for JavaScriptSerializer. Brand-share charts color their slices from the static
 * palette, singling out one fixed brand with its own color. Every branch that finds no rows, and
 * every unknown Function or Type, leaves the response body empty.
 */
using LogicTier.Controllers;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace WebApplication.Handler
{
    /// <summary>
    /// Summary description for DashboardHandler
    /// </summary>
    public class DashboardHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// Hex color values shared by the palettes below. They are public static and not readonly,
        /// so a reassignment changes them for all requests.
        /// </summary>
        public static string draviria_color = "#c51919";
        public static string blue_0070c0 = "#0070c0";
        public static string blue_33ccff = "#33ccff";
        public static string red_c00000 = "#c00000";
        public static string black_000000 = "#000000";
        public static string purple_8064a2 = "#8064a2";
        public static string green_00b050 = "#00b050";
        public static string orange_ffc000 = "#ffc000";
        public static string green_90ed7d = "#90ed7d";
        public static string pink_f15c80 = "#f15c80";
        public static string blue_91e8e1 = "#91e8e1";
        public static string red_8d4653 = "#8d4653";
        public static string yellow_F3F781 = "#F3F781";
        public static string green_0B615E = "#0B615E";
        public static string grey_E3CEF6 = "#E3CEF6";
        public static string pink_F8E0E6 = "#F8E0E6";
        public static string green_E3F6CE = "#E3F6CE";
        public static string orange_B18904 = "#B18904";
        public static string blue_0080FF = "#0080FF";
        public static string green_BEF781 = "#BEF781";
        public static string red_F78181 = "#F78181";
        public static string blue_B9A2F3 = "#B9A2F3";
        /// <summary>
        /// Eighteen-entry palette that the DISPLAY/BRAND chart cycles through for brand slices. The
        /// getter builds a new array on each read, so that loop rebuilds it every time it indexes
        /// it or checks its Length.
        /// </summary>
        public static string[] colorarray
        {
            get
            {
                return new string[] {
                        blue_0070c0,
                        purple_8064a2,
                        blue_33ccff,
                        green_00b050,
                        orange_ffc000,
                        green_90ed7d,
                        pink_f15c80,
                        blue_91e8e1,yellow_F3F781, green_0B615E, grey_E3CEF6, pink_F8E0E6, green_E3F6CE,  orange_B18904, blue_0080FF, green_BEF781, red_F78181, blue_B9A2F3
                     };
            }
        }
        /// <summary>
        /// Five-color palette, returned as a fresh array on each access, so a caller that changes
        /// it does not affect later reads.
        /// </summary>
        public static string[] chart1
        {
            get
            {
                return new string[] {
                        blue_0070c0,
                        red_c00000,
                        green_BEF781,
                        black_000000,
                        purple_8064a2
                     };
            }
        }
        /// <summary>
        /// Two-color palette of light blue and dark red, rebuilt on every read.
        /// </summary>
        public static string[] chart2
        {
            get
            {
                return new string[] {
                        blue_33ccff,
                        red_c00000
                     };
            }
        }
        /// <summary>
        /// Three-color palette, returned as a new array each time.
        /// </summary>
        public static string[] chart3
        {
            get
            {
                return new string[] {
                        blue_0070c0,
                        green_00b050,
                       orange_ffc000
                     };
            }
        }
        /// <summary>
        /// Seven-color palette that begins with chart3's three colors and adds red, black, purple
        /// and light blue.
        /// </summary>
        public static string[] chart4
        {
            get
            {
                return new string[] {
                        blue_0070c0,
                        green_00b050,
                       orange_ffc000,
                       red_c00000,
                       black_000000,
                        purple_8064a2,
                        blue_33ccff
                     };
            }
        }
        /// <summary>
        /// Dispatches on Function (SELLOUT or DISPLAY) and then on Type, builds one chart object
        /// (two for DISPLAY/BRAND) and writes it as JSON. An unmatched Function or Type, or a query
        /// that returns no rows, leaves result empty, so an empty body is sent.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Function and Type are used exactly as sent, so matching is case-sensitive.
            String Func = context.Request["Function"];
            String Type = context.Request["Type"];
            // Each optional parameter maps the literal text "null" to null. An absent parameter is
            // already null, and an empty value stays an empty string.
            String FromDate = Convert.ToString(context.Request["FromDate"]) == "null" ? null : Convert.ToString(context.Request["FromDate"]);
            String ToDate = Convert.ToString(context.Request["ToDate"]) == "null" ? null : Convert.ToString(context.Request["ToDate"]);
            String Region = Convert.ToString(context.Request["Region"]) == "null" ? null : Convert.ToString(context.Request["Region"]);
            String City = Convert.ToString(context.Request["City"]) == "null" ? null : Convert.ToString(context.Request["City"]);
            String ParentId = Convert.ToString(context.Request["ParentId"]) == "null" ? null : Convert.ToString(context.Request["ParentId"]);
            String EmployeeId = Convert.ToString(context.Request["EmployeeId"]) == "null" ? null : Convert.ToString(context.Request["EmployeeId"]);
            // Read from the Employee stored at sign-in; null when no one is signed in.
            String UserName = (context.Session["UserInfo"] as LogicTier.Models.Employee)?.UserName;
            String Year = Convert.ToString(context.Request["Year"]) == "null" ? null : Convert.ToString(context.Request["Year"]);
            String Month = Convert.ToString(context.Request["Month"]) == "null" ? null : Convert.ToString(context.Request["Month"]);
            String Week = Convert.ToString(context.Request["Week"]) == "null" ? null : Convert.ToString(context.Request["Week"]);
            String Filter = Convert.ToString(context.Request["Filter"]) == "null" ? null : Convert.ToString(context.Request["Filter"]);

            // ParentId and EmployeeId are parsed only when non-empty; a non-numeric value throws
            // FormatException and the request fails.
            int? parentidint = null;
            int? idEmploye = null;
            string result = "";
            if (!String.IsNullOrEmpty(ParentId))
            {
                parentidint = Convert.ToInt32(ParentId);

            }
            if (!String.IsNullOrEmpty(EmployeeId))
            {
                idEmploye = Convert.ToInt32(EmployeeId);
            }

            // For SELLOUT, Filter decides the date range. 1 keeps FromDate and ToDate as sent, 2
            // picks a week of Month, 3 the whole Month and 4 the whole Year. Any other value also
            // keeps the sent dates. Year and Month must be numeric for 2 to 4.
            if (Func == "SELLOUT")
            {
                if (Filter != "1")
                {
                    if (Filter == "2")
                    {
                        // Weeks are fixed day spans within the month, not calendar weeks: week 1
                        // is days 1–7, week 2 is days 8–15 and week 3 is days 16–22.
                        if (Week == "1")
                        {

                            FromDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 1).ToString("yyyy-MM-dd");
                            ToDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 7).ToString("yyyy-MM-dd");
                        }
                        else if (Week == "2")
                        {
                            FromDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 8).ToString("yyyy-MM-dd");
                            ToDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 15).ToString("yyyy-MM-dd");
                        }
                        else if (Week == "3")
                        {
                            FromDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 16).ToString("yyyy-MM-dd");
                            ToDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 22).ToString("yyyy-MM-dd");
                        }
                        else if (Week == "4")
                        {
                            // Week 4 starts on day 23 and ends on day 29. In February it ends on
                            // the last day instead, so 2023 gives 23–28 and 2024 gives 23–29.
                            FromDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 23).ToString("yyyy-MM-dd");
                            if (Convert.ToInt32(Month) == 2)
                            {
                                // The last day of the month is found by taking the first, adding
                                // one month and stepping back a day: 2024-02-01 becomes
                                // 2024-03-01, then 2024-02-29.
                                DateTime nextdash = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 1);
                                nextdash = nextdash.AddMonths(1);
                                nextdash = nextdash.AddDays(-1);
                                ToDate = nextdash.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                ToDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 29).ToString("yyyy-MM-dd"); ;
                            }
                        }
                        else
                        {
                            // Any other Week value, including a missing one, selects day 30 to
                            // month end: April gives 30–30 and May gives 30–31. In February the
                            // range is left as sent.
                            if (Convert.ToInt32(Month) != 2)
                            {
                                FromDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 30).ToString("yyyy-MM-dd");
                                DateTime nextdash = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 1);
                                nextdash = nextdash.AddMonths(1);
                                nextdash = nextdash.AddDays(-1);
                                ToDate = nextdash.ToString("yyyy-MM-dd");
                            }
                        }
                    }
                    else if (Filter == "3")
                    {
                        // Spans the first to the last day of the given month, using the same
                        // month-end calculation.
                        FromDate = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 1).ToString("yyyy-MM-dd");
                        DateTime nextdash = new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), 1);
                        nextdash = nextdash.AddMonths(1);
                        nextdash = nextdash.AddDays(-1);
                        ToDate = nextdash.ToString("yyyy-MM-dd");
                    }
                    else if (Filter == "4")
                    {
                        // Spans January 1 to December 31 of Year; Month is not read.
                        FromDate = new DateTime(Convert.ToInt32(Year), 1, 1).ToString("yyyy-MM-dd");
                        ToDate = new DateTime(Convert.ToInt32(Year), 12, 31).ToString("yyyy-MM-dd");

                    }
                }
                // With a null Type, SELLOUT only computes the dates and writes nothing.
                if (Type != null)
                {
                    if (Type == "ACCOUNT")
                    {
                        // Builds one series per returned row, named by ObjectName. Each series
                        // holds two values that line up with the Number and Value categories.
                        var data = new ReportBL().SaleOutDashboardbyAccount(FromDate, ToDate, Region, City, parentidint, idEmploye, UserName);

                        if (data.Rows.Count > 0 && data.Rows.Count > 0)
                        {
                            string[] arrCategories = { "Number", "Value" };
                            List<Series> arrSeries = new List<Series>();
                            for (int i = 0; i < data.Rows.Count; i++)
                            {

                                Object[] arrData = new Object[2];
                                try
                                {
                                    arrData[0] = Convert.ToDouble(Convert.ToString(data.Rows[i]["Quantity"]).Replace(",", "."));
                                }
                                catch
                                {
                                    arrData[0] = 0;
                                }
                                try
                                {
                                    arrData[1] = Convert.ToDouble(Convert.ToString(data.Rows[i]["Amount"]).Replace(",", "."));
                                }
                                catch
                                {
                                    arrData[1] = 0;
                                }
                                Series temp = new Series();
                                temp.name = Convert.ToString(data.Rows[i]["ObjectName"]);
                                temp.data = arrData;
                                arrSeries.Add(temp);
                            }

                            Serieschart tempChart = new Serieschart();
                            tempChart.Categories = arrCategories;
                            tempChart.Series = arrSeries;
                            tempChart.Title = "SELL OUT BY OUTLET ACCOUNT";

                            // MaxJsonLength is raised to int.MaxValue so that a large chart
                            // payload stays under the serializer's length limit; exceeding the
                            // default limit would throw.
                            result = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(tempChart);
                        }
                    }
                    else if (Type == "TREND")
                    {
                        // Uses each row's ShopName as a category and produces two parallel series,
                        // Target and Actual, whose i-th values belong to the i-th shop.
                        var data = new ReportBL().SaleOutDashboardbyOutletTrend(FromDate, ToDate, Region, City, parentidint, idEmploye, UserName);

                        if (data.Rows.Count > 0)
                        {

                            string[] arrCategories = new string[data.Rows.Count];
                            List<Series> arrSeries = new List<Series>();

                            Object[] arrDataActual = new Object[data.Rows.Count];
                            Object[] arrDataTarget = new Object[data.Rows.Count];

                            for (int i = 0; i < data.Rows.Count; i++)
                            {

                                arrCategories[i] = Convert.ToString(data.Rows[i]["ShopName"]);
                                try
                                {
                                    arrDataActual[i] = Convert.ToDouble(Convert.ToString(data.Rows[i]["Amount"]).Replace(",", "."));
                                }
                                catch
                                {
                                    arrDataActual[i] = 0;
                                }
                                try
                                {
                                    arrDataTarget[i] = Convert.ToDouble(Convert.ToString(data.Rows[i]["targetamount"]).Replace(",", "."));
                                }
                                catch
                                {
                                    arrDataTarget[i] = 0;
                                }

                            }

                            // Target is added before Actual, so it is series 0 in the output; the
                            // two have fixed blue and red colors.
                            Series xax = new Series();
                            Series xax2 = new Series();
                            xax.name = "Target";
                            xax.color = "blue";
                            xax.data = arrDataTarget;
                            xax2.name = "Actual";
                            xax2.color = "red";
                            xax2.data = arrDataActual;
                            arrSeries.Add(xax);
                            arrSeries.Add(xax2);

                            Serieschart tempChart = new Serieschart();
                            tempChart.Categories = arrCategories;
                            tempChart.Series = arrSeries;
                            tempChart.Title = "SELL OUT BY TREND (COMPARE WITH TARGET)";

                            result = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(tempChart);
                        }
                    }
                    else if (Type == "PRODUCT")
                    {
                        // Yields a single series whose data entries are name/data objects, one per
                        // product row; Categories is left null.
                        var data = new ReportBL().SaleOutDashboardbyProduct(FromDate, ToDate, Region, City, parentidint, idEmploye, UserName);

                        if (data.Rows.Count > 0)
                        {
                            Object[] arrData = new Object[data.Rows.Count];

                            for (int i = 0; i < data.Rows.Count; i++)
                            {

                                // Default for each entry. If the Amount parse fails, the entry is
                                // rebuilt with data 0 but still carries the product name.
                                dynamic currentData = new { name = "", data = 0 };
                                try
                                {
                                    currentData = new
                                    { name = data.Rows[i]["Product"], data = Convert.ToDouble(Convert.ToString(data.Rows[i]["Amount"]).Replace(",", ".")) };
                                }
                                catch
                                {
                                    currentData = new
                                    { name = data.Rows[i]["Product"], data = 0 };
                                }
                                arrData[i] = currentData;
                            }
                            Series chart = new Series();
                            chart.name = "Product";
                            chart.data = arrData;
                            Serieschart tempChart = new Serieschart();
                            tempChart.Series = new List<Series> { { chart } };
                            tempChart.Title = "SELL OUT BY PRODUCT";

                            result = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(tempChart);
                        }
                    }
                    else if (Type == "REGION")
                    {
                        // The REGION query receives only the date range and user name; Region,
                        // City, ParentId and EmployeeId are not passed.
                        var data = new ReportBL().SaleOutDashboardbyRegionbyProduct(FromDate, ToDate, UserName);
                        if (data.Rows.Count > 0)
                        {
                            // Rows become categories from the Region column, and every column
                            // after the first becomes a series named after that column. For
                            // example, columns Region, A and B with 3 rows give 2 series of 3
                            // values each.
                            string[] categories = new string[data.Rows.Count];
                            for (int i = 0; i < data.Rows.Count; i++)
                            {
                                categories[i] = Convert.ToString(data.Rows[i]["Region"]);
                            }

                            List<Series> arrSeries = new List<Series>();
                            for (int j = 1; j < data.Columns.Count; j++)
                            {
                                Object[] arrData = new Object[data.Rows.Count];
                                for (int i = 0; i < data.Rows.Count; i++)
                                {
                                    try
                                    {
                                        arrData[i] = Convert.ToDouble(Convert.ToString(data.Rows[i][j]).Replace(",", "."));
                                    }
                                    catch
                                    {
                                        arrData[i] = 0;
                                    }
                                }
                                Series chart = new Series();
                                chart.name = data.Columns[j].ColumnName;
                                chart.data = arrData;
                                arrSeries.Add(chart);

                            }


                            Serieschart tempChart = new Serieschart();
                            tempChart.Series = arrSeries;
                            tempChart.Categories = categories;
                            tempChart.Title = "SELL OUT BY REGION BY PRODUCT";

                            result = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(tempChart);
                        }
                    }
                }
            }
            else if (Func == "DISPLAY")
            {
                if (Type != null)
                {
                    if (Type == "BRAND")
                    {
                        // Loads data by period according to Filter: 1 is daily (day, month and
                        // year taken from FromDate), 2 weekly, 3 monthly and 4 yearly. Any other
                        // value keeps the empty table, so no chart is written.
                        DataTable data = new DataTable();
                        if (Filter == "1")
                        {
                            // Convert.ToDateTime parses FromDate with the current culture; a null
                            // FromDate yields DateTime.MinValue.
                            DateTime date = Convert.ToDateTime(FromDate);

                            data = new ReportBL().ChartDisplayDaily(UserName, date.Month, date.Year, date.Day);


                        }
                        else if (Filter == "2")
                        {
                            data = new ReportBL().ChartDisplayWeekly(UserName, Convert.ToInt32(Month), Convert.ToInt32(Year), Convert.ToInt32(Week));
                        }
                        else if (Filter == "3")
                        {
                            data = new ReportBL().ChartDisplaymonth(UserName, Convert.ToInt32(Month), Convert.ToInt32(Year));
                        }
                        else if (Filter == "4")
                        {
                            data = new ReportBL().ChartDisplayYear(UserName, Convert.ToInt32(Year));
                        }
                        if (data.Rows.Count > 0)
                        {
                            Object[] arrData = new Object[data.Rows.Count];
                            // Sum is the total Quantity over all rows and is the denominator of
                            // every percentage below. Field<double> expects the column to hold
                            // doubles.
                            double Sum = data.AsEnumerable().Select(d => d).Sum(r => r.Field<double>("Quantity"));
                            int index = 0;
                            for (int i = 0; i < data.Rows.Count; i++)
                            {
                                dynamic currentData = new { name = "", y = 0 };
                                string brand = Convert.ToString(data.Rows[i]["Brand"]);


                                try
                                {
                                    // A brand's share is its Quantity divided by Sum, times 100,
                                    // rounded to a whole number with Math.Round's default to-even
                                    // rule. Quantities 30, 50 and 20 give 30, 50 and 20, and 12.5
                                    // rounds to 12. The fixed brand gets its own color and sliced
                                    // and selected set to the string "true". Other brands take the
                                    // next palette color.
                                    currentData = new
                                    { name = brand, y = Math.Round(Convert.ToDouble(Convert.ToString(data.Rows[i]["Quantity"]).Replace(",", ".")) / Sum * 100, 0), color = brand == "Draviria" ? draviria_color : colorarray[index], sliced = brand == "Draviria" ? "true" : "", selected = brand == "Draviria" ? "true" : "" };
                                }
                                catch
                                {
                                    // After a parse failure the entry keeps the brand name and
                                    // color, but its y is 0 and it has no sliced or selected
                                    // fields.
                                    currentData = new
                                    { name = data.Rows[i]["Brand"], y = 0, color = brand == "Draviria" ? draviria_color : colorarray[index] };

                                }
                                arrData[i] = currentData;
                                // The palette index advances for every row, the fixed brand's
                                // included, and wraps to 0 after the last of the 18 colors, so the
                                // 19th brand reuses the first color.
                                index = index + 1;
                                if (index > colorarray.Length - 1)
                                {
                                    index = 0;
                                }

                            }
                            Series chart = new Series();
                            chart.name = "Display";
                            chart.data = arrData;
                            Serieschart tempChart = new Serieschart();
                            tempChart.Series = new List<Series> { { chart } };
                            tempChart.Title = "Market Share by Brand";


                            // THE 2nd CHART
                            double hitach_number = data.AsEnumerable().Where(d => d.Field<string>("Brand") == "Draviria").Select(d => d).Sum(r => r.Field<double>("Quantity"));
                            // The second chart splits into two slices: the fixed brand's summed
                            // Quantity as a rounded percentage of Sum, and the rest. All Brand is
                            // 100 minus that rounded share, so the two slices add up to 100; 30 of
                            // 120 gives 25 and 75.
                            Object[] arrData2 = new Object[2];
                            arrData2[0] = new
                            {
                                name = "Draviria",
                                y = Math.Round((hitach_number / Sum * 100), 0),
                                color = draviria_color,
                                sliced = "true",
                                selected = "true"
                            };
                            arrData2[1] = new
                             {
                                 name = "All Brand",
                                 y = 100 - Math.Round((hitach_number / Sum) * 100, 0),
                                 color = blue_33ccff
                             };
                            Series chart2 = new Series();
                            chart2.name = "Display";
                            chart2.data = arrData2;
                            Serieschart tempChart2 = new Serieschart();
                            tempChart2.Series = new List<Series> { { chart2 } };
                            tempChart2.Title = "Market share Draviria per All brand";
                            // Unlike every other branch, BRAND writes a JSON array of two chart
                            // objects, the per-brand chart first and the two-slice chart second.
                            result = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(new List<Serieschart> { tempChart, tempChart2 });
                        }


                    }
                    else if (Type == "PRODUCT")
                    {
                        // Chooses a daily, weekly, monthly or yearly query by Filter, as BRAND
                        // does. Any other Filter leaves the table empty and nothing is written.
                        DataTable data = new DataTable();
                        if (Filter == "1")
                        {
                            DateTime date_from = Convert.ToDateTime(FromDate);
                            data = new ReportBL().ChartMarketSharebyBrandDaily(UserName, date_from.Month, date_from.Year, date_from.Day);
                        }
                        else if (Filter == "2")
                        {
                            data = new ReportBL().ChartMarketSharebyBrandWeekly(UserName, Convert.ToInt32(Month), Convert.ToInt32(Year), Convert.ToInt32(Week));
                        }
                        else if (Filter == "3")
                        {
                            data = new ReportBL().ChartMarketSharebyBrandMonth(UserName, Convert.ToInt32(Month), Convert.ToInt32(Year));
                        }
                        else if (Filter == "4")
                        {
                            data = new ReportBL().ChartMarketSharebyBrandYear(UserName, Convert.ToInt32(Year));
                        }
                        if (data.Rows.Count > 0)
                        {

                            // Brand values become categories. Each column from index 1 onward
                            // becomes a series named after the column, with one value per brand,
                            // parsed the same way with 0 on failure.
                            string[] categories = new string[data.Rows.Count];
                            List<Series> arrSeries = new List<Series>();
                            for (int i = 0; i < data.Rows.Count; i++)
                            {
                                categories[i] = Convert.ToString(data.Rows[i]["Brand"]);
                            }
                            for (int j = 1; j < data.Columns.Count; j++)
                            {
                                Object[] arrData = new Object[data.Rows.Count];
                                for (int i = 0; i < data.Rows.Count; i++)
                                {
                                    try
                                    {
                                        arrData[i] = Convert.ToDouble(Convert.ToString(data.Rows[i][j]).Replace(",", "."));
                                    }
                                    catch
                                    {
                                        arrData[i] = 0;
                                    }
                                }
                                Series chart = new Series();
                                chart.name = data.Columns[j].ColumnName;
                                chart.data = arrData;
                                arrSeries.Add(chart);
                            }

                            Serieschart tempChart = new Serieschart();
                            tempChart.Series = arrSeries;
                            tempChart.Categories = categories;
                            tempChart.Title = "Market Share by Product by brand";
                            result = new JavaScriptSerializer { MaxJsonLength = int.MaxValue }.Serialize(tempChart);
                        }

                    }

                }
            }
            // result is still empty when no branch produced a chart, so the response body is then
            // empty rather than an error.
            context.Response.Write(result);
        }


        /// <summary>
        /// Shape sent to the client: a title, optional category labels and a list of series.
        /// Properties that are never set serialize as null.
        /// </summary>
        public class Serieschart
        {
            public string Title { get; set; }
            public string[] Categories { get; set; }
            public List<Series> Series { get; set; }

        }
        /// <summary>
        /// JavaScriptSerializer writes property names as they are, so these lowercase names become
        /// the JSON keys. data holds plain numbers in most charts but name/value objects in PRODUCT
        /// and BRAND.
        /// </summary>
        public class Series
        {
            public string name { get; set; }
            public string type { get; set; }
            public string color { get; set; }
            public Object[] data { get; set; }
        }
        /// <summary>
        /// false makes ASP.NET create a new handler instance per request; the color fields are
        /// static and shared either way.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }

}
