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
    }
</script>
