/*
 * Builds per-category pie data for market share from the table that ReportBL.ChartMartketShare
 * returns. Each row becomes one category object, and each column from index 2 onward becomes one
 * named slice holding that row's value. One fixed brand column is pulled out and highlighted with
 * its own color. The other columns cycle through ColorList.colorarray.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlTypes;
using LogicTier;
using WebApplication.Code;

namespace WebApplication.Handler
{
    /// <summary>
    /// Summary description for DailyMarketShareHandler
    /// </summary>
    public class DailyMarketShareHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string userName = (context.Session["UserInfo"] as LogicTier.Models.Employee)?.UserName;
            string from = context.Request["from"];
            string to = context.Request["to"];
            string by = context.Request["by"];
            var data = LogicTier.Controllers.ReportBL.ChartMartketShare(from, to, userName, by);

            var result = new List<object>();
            for (int i = 0; i < data.Rows.Count; i++)
            {
                // The color index restarts at 0 for every row, so a given column gets the same
                // color in every category.
                var index = 0;
                var shops = new List<object>();
                for (int j = 2; j < data.Columns.Count; j++)
                {
                    // Columns 0 and 1 are skipped. The fixed brand column gets sliced and selected
                    // set to true and its own color, but it still uses up a palette slot.
                    shops.Add(new { name = data.Columns[j].ColumnName, y = data.Rows[i][j], sliced = data.Columns[j].ColumnName.Equals("Draviria") ? true : false, selected = data.Columns[j].ColumnName.Equals("Draviria") ? true : false, color = data.Columns[j].ColumnName == "Draviria" ? ColorList.draviria_color : ColorList.colorarray[index] });
                    index = index + 1;
                    if (index >= ColorList.colorarray.Length)
                        index = 0;
                }
                result.Add(new { categorie = data.Rows[i]["categories"].ToString().ToUpper(), data = shops });
            }

            var data_return = JsonConvert.SerializeObject(result);
            context.Response.Write(data_return);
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
