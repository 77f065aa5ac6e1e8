<%@ Application Language="C#" %>
<%@ Import Namespace="System.Web.Routing" %>
<script runat="server">
    // The friendly links of the pages (CustomerMain's menu).
    void Application_Start(object sender, EventArgs e)
    {
        RouteTable.Routes.MapPageRoute("news", "news.html", "~/Pages/Community_News.aspx");
        RouteTable.Routes.MapPageRoute("community-events", "Community_Events.aspx", "~/Pages/Community_Events.aspx");
    }
</script>
