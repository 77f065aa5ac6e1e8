/*
 * Returns sell-out quantity chart data as JSON. It reads request values, turns empty optional
 * filters into null, and passes them with the two date strings to
 * MobileReportBL.Mobile_Sellout_Chart_Qty. It then writes the serialized result to the response.
 */
using LogicTier.Controllers;
using Newtonsoft.Json;
using System;
using System.Web;

namespace WebApplication.Pages.App.Handler
{
    public class Mobile_Sellout_Chart_Qty : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // A non-empty value that isn't an integer makes Convert.ToInt32 throw a
            // FormatException, so the request fails instead of dropping that filter.
            int? userId = !String.IsNullOrEmpty(context.Request["userId"]) ? Convert.ToInt32(context.Request["userId"]) : (int?)null;
            string fromdate = context.Request["fromdate"];
            string todate = context.Request["todate"];
            string region = String.IsNullOrEmpty(context.Request["Region"]) ? null : context.Request["Region"];
            string product = String.IsNullOrEmpty(context.Request["Product"]) ? null : context.Request["Product"];
            int? objectId = !String.IsNullOrEmpty(context.Request["ObjectId"]) ? Convert.ToInt32(context.Request["ObjectId"]) : (int?)null;
            int? shopId = !String.IsNullOrEmpty(context.Request["shopId"]) ? Convert.ToInt32(context.Request["shopId"]) : (int?)null;
            string jsonstring = JsonConvert.SerializeObject(MobileReportBL.Mobile_Sellout_Chart_Qty(userId, fromdate, todate, region, objectId, product, shopId));
            context.Response.Write(jsonstring);
        }

        public bool IsReusable
        {
            get
            {
                // False makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
