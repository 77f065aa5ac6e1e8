/*
 * Serves a customer attendance query as JSON. It reads the signed-in employee from session and
 * takes the date range and optional filters from the request. It passes them to
 * AttendanceBL.Customer_Attendance and writes the serialized result.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebApplication.Handler
{
    /// <summary>
    /// Summary description for CustomerAttendanceHandler
    /// </summary>
    public class CustomerAttendanceHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string userName = (context.Session["UserInfo"] as LogicTier.Models.Employee)?.UserName;
            string from = context.Request["fromdate"];
            string to = context.Request["todate"];
            // Blank Region, Area and Product become null. fromdate and todate are passed as
            // received, so an empty date string reaches the business call as empty rather than
            // null.
            string Region = string.IsNullOrEmpty(context.Request["Region"]) ? null : context.Request["Region"];
            string Area = string.IsNullOrEmpty(context.Request["Area"]) ? null : context.Request["Area"];
            string Product = string.IsNullOrEmpty(context.Request["Product"]) ? null : context.Request["Product"];
            // A non-empty ObjectId that is not an integer makes Convert.ToInt32 throw
            // FormatException.
            int? ObjectId = string.IsNullOrEmpty(context.Request["ObjectId"]) ? (int?)null : Convert.ToInt32(context.Request["ObjectId"]);
            var data = JsonConvert.SerializeObject(new LogicTier.Controllers.AttendanceBL().Customer_Attendance(userName, from, to, Region, Area, Product, ObjectId));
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
