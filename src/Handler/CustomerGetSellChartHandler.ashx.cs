/*
 * Returns the session user's sell-out chart data for the month so far as JSON, through
 * SaleOutBL.customer_getSelloutChart.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using LogicTier.Controllers;
using Newtonsoft.Json;

namespace WebApplication.Handler
{
    /// <summary>
    /// Summary description for CustomerGetSellChartHandler
    /// </summary>
    public class CustomerGetSellChartHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string userName = (context.Session["UserInfo"] as LogicTier.Models.Employee)?.UserName;

            // The range runs from midnight on the first of the current month to the present moment
            // on the server clock: on the 17th at 14:05 it covers the 1st 00:00 to the 17th 14:05.
            var data = JsonConvert.SerializeObject(new SaleOutBL().customer_getSelloutChart(userName,new DateTime(DateTime.Now.Year,DateTime.Now.Month,1),DateTime.Now));
            context.Response.Write(data);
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
