/*
 * Passes the from, to and by request values, together with the session user name, straight to
 * ReportBL.ChartAttendance and writes the result as JSON.
 */
using System.Web;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlTypes;
using LogicTier;

namespace WebApplication.Handler
{
    /// <summary>
    /// Summary description for DailyAttendanceHandler
    /// </summary>
    public class DailyAttendanceHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // The as-cast with ?. yields a null user name when no Employee is in session, and that
            // null is forwarded rather than rejected.
            string userName = (context.Session["UserInfo"] as LogicTier.Models.Employee)?.UserName;
            string from = context.Request["from"];
            string to = context.Request["to"];
            string by = context.Request["by"];
            var data = JsonConvert.SerializeObject(LogicTier.Controllers.ReportBL.ChartAttendance(from,to, userName,by));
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
