<%@ Application Language="C#" %>
<%@ Import Namespace="System.Web.Routing" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        // a slide of a lesson: /online-training/view/{lesson}/{slide id}
        RouteTable.Routes.Add(new Route("online-training/view/{lesson}/{id}", new LessonSlideRoute()));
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
