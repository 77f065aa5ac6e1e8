/*
 * Returns sell-out chart data for a date range as JSON to a mobile client, through
 * MobileReportBL.Mobile_Sellout_Chart_Range. The handler does not use session state, so the user
 * is identified only by the userId request value.
 */
using System;
using System.Web;
using WebApplication.Code;
using LogicTier;
using DevExpress.Web;
using DevExpress.XtraPivotGrid;
using LogicTier.Controllers;
using Newtonsoft.Json;
using LogicTier.Models;
using WebApplication.Models;
using WebApplication.Models.ListDBSource;
using System.Linq.Expressions;

namespace WebApplication.Pages.App.Handler
{
    /// <summary>
    /// Summary description for Mobile_Sellout_Chart_Range
    /// </summary>
    public class Mobile_Sellout_Chart_Range : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // A blank value becomes null. A non-empty userId, ObjectId or shopId that is not an
            // integer makes Convert.ToInt32 throw FormatException.
            var userId = string.IsNullOrEmpty(context.Request["userId"]) ? (int?)null : Convert.ToInt32(context.Request["userId"]);
            var fromdate = context.Request["fromdate"];
            var todate = context.Request["todate"];

            var region = string.IsNullOrEmpty(context.Request["Region"]) ? null : context.Request["Region"];
            var product = string.IsNullOrEmpty(context.Request["Product"]) ? null : context.Request["Product"];
            int? objectid = string.IsNullOrEmpty(context.Request["ObjectId"]) ? (int?)null : Convert.ToInt32(context.Request["ObjectId"]);
            int? shopId = string.IsNullOrEmpty(context.Request["shopId"]) ? (int?)null : Convert.ToInt32(context.Request["shopId"]);
            // The arguments do not follow the order in which the values are read: ObjectId is
            // passed before Product, followed by shopId.
            var data = JsonConvert.SerializeObject(LogicTier.Controllers.MobileReportBL.Mobile_Sellout_Chart_Range(userId, fromdate, todate, region, objectid, product, shopId));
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
