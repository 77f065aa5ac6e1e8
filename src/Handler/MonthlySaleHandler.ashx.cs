/*
 * Serves sales chart data for one calendar month as JSON. It reads month, year and by from the
 * request and the user name from the session, then passes first-day and last-day strings in
 * yyyy-MM-dd form to ReportBL.ChartSale.
 */
using System;
using System.Web;

namespace WebApplication.Handler
{
    /// <summary>
    /// Summary description for MonthlySaleHandler
    /// </summary>
    public class MonthlySaleHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";

            // Null when the session holds no Employee, and the null is passed to ChartSale
            // unchanged.
            string username = (context.Session["UserInfo"] as LogicTier.Models.Employee)?.UserName;
            string month = context.Request["month"];
            string year = context.Request["year"];
            string by = context.Request["by"];

            DateTime startDate = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), 1);

            string start = startDate.ToString("yyyy-MM-dd");

            string end = "";


            end = startDate.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd"); ;

            var graphData = LogicTier.Controllers.ReportBL.ChartSale(start, end, username, by);
            var res = Newtonsoft.Json.JsonConvert.SerializeObject(graphData);
            context.Response.Write(res);
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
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
