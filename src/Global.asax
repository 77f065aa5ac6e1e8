<%@ Application Language="C#" %>
<%@ Import Namespace="System.Web.Routing" %>
<%@ Import Namespace="WebApplication.Code" %>
<script runat="server">
    // Friendly URLs: each route's values reach the page it names as query string values.
    void Application_Start(object sender, EventArgs e)
    {
        RouteCollection routes = RouteTable.Routes;
        // the links of the shift change mail (RegisterPlan): approve (/1) or reject (/0) the request of a key
        routes.Add(new Route("chuyen-ca/{Key}/{Status}", new QueryStringRouteHandler("~/Pages/ConfirmWP.aspx")));
        // the link of a scheduled test (TestingList): the exam (ECId) and its course (Id)
        routes.Add(new Route("pg/online-testing/{ECId}/{Id}.html", new QueryStringRouteHandler("~/Pages/Employee/OnlineTesting.aspx")));
        // the news and events links of CustomerMain's menu
        routes.MapPageRoute("news", "news.html", "~/Pages/Community_News.aspx");
        routes.MapPageRoute("community-events", "Community_Events.aspx", "~/Pages/Community_Events.aspx");
        routes.MapPageRoute("tasks", "tasks.html", "~/Pages/TaskReport.aspx");
        // CustomerMain's links and CustomerPriceActivity's: market information, its ATL documents and the price control
        routes.MapPageRoute("market-information", "market-information.html", "~/Pages/CustomerPriceActivity.aspx");
        routes.MapPageRoute("market-information-atl", "market-information-atl.html", "~/Pages/CustomerMarketATL.aspx");
        routes.MapPageRoute("cus-price-control", "cus/price-control.html", "~/Pages/PriceControl.aspx");
        // a supervisor's start page after sign-in (Login) and CustomerMain's attendance link
        routes.MapPageRoute("sup-attendance", "Pages/Suppervisor/Attendance.aspx", "~/Pages/Attendant.aspx");
        routes.MapPageRoute("cus-pc-attendance", "cus/pc-attendance.html", "~/Pages/PC_Attendance.aspx");
        // a slide of a lesson (PC_OnlineTraining): /online-training/view/{lesson}/{slide id}
        routes.Add(new Route("online-training/view/{lesson}/{id}", new LessonSlideRoute()));
    }

    /// <summary>Serves LessonOnline.aspx with Id = the lesson and Page = the slide's place in it.</summary>
    class LessonSlideRoute : IRouteHandler
    {
        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            string lesson = Convert.ToString(requestContext.RouteData.Values["lesson"]);
            string id = Convert.ToString(requestContext.RouteData.Values["id"]);
            var slides = new LogicTier.Controllers.Lesson_bankBL().GetDynamic(Convert.ToInt32(lesson));
            int page = slides.FindIndex(s => Convert.ToString(s.Id) == id) + 1;
            const string path = "~/Pages/Employee/LessonOnline.aspx";
            requestContext.HttpContext.RewritePath(path, "", "Id=" + lesson + "&Page=" + page);
            return (IHttpHandler)System.Web.Compilation.BuildManager.CreateInstanceFromVirtualPath(path, typeof(Page));
        }
    }
</script>
