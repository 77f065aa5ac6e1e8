/*
 * Builds one pie chart per category for a month's market share and writes the list as JSON. The
 * month range is derived as in the other monthly handlers. ReportBL.ChartMartketShare returns a
 * table in which each row becomes a chart titled by its categories column, with one slice per
 * column from index 2 onward. One named column gets draviria_color and is marked selected and
 * sliced, and the others take colorarray entries in column order.
 */
using System;
using System.Collections.Generic;
using System.Web;
using WebApplication.Code;

namespace WebApplication.Handler
{
    /// <summary>
    /// Summary description for MonthlyMarketShareHandler
    /// </summary>
    public class MonthlyMarketShareHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            string username = (context.Session["UserInfo"] as LogicTier.Models.Employee)?.UserName;
            string month = context.Request["month"];
            string year = context.Request["year"];
            string by = context.Request["by"];

            DateTime startDate = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), 1);

            string start = startDate.ToString("yyyy-MM-dd");

            string end = "";


            end = startDate.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"); ;

            var tbl = LogicTier.Controllers.ReportBL.ChartMartketShare(start, end, username, by);
            var graphData = new List<object>();
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                // Reset for each row so a column keeps the same colour in every chart.
                int idx = 0;
                List<object> series = new List<object>();
                // Columns 0 and 1 never become slices.
                for (int j = 2; j < tbl.Columns.Count; j++)
                {
                    series.Add(new
                    {
                        name = tbl.Columns[j].ColumnName,
                        data = tbl.Rows[i][j],
                        selected = tbl.Columns[j].ColumnName == "Draviria" ? true : false,
                        sliced = tbl.Columns[j].ColumnName == "Draviria" ? true : false,
                        color = tbl.Columns[j].ColumnName == "Draviria" ? Code.ColorList.draviria_color : Code.ColorList.colorarray[idx]
                        
                    });
                    // Advances for the highlighted column too, so that column still uses up a
                    // palette slot: column j gets colorarray[(j - 2) % 18].
                    idx++;

                    // Wraps after the 18 palette entries, so column 20 reuses the first colour.
                    if (idx >= ColorList.colorarray.Length)
                    {
                        idx = 0;
                    }

                }

                graphData.Add(new
                {
                    title = tbl.Rows[i]["categories"].ToString().ToUpper(),
                    series = series
                });

            }

            var res = Newtonsoft.Json.JsonConvert.SerializeObject(graphData);
            context.Response.Write(res);
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
