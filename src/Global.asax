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
        // the news and events links of CustomerMain's menu
        routes.MapPageRoute("news", "news.html", "~/Pages/Community_News.aspx");
        routes.MapPageRoute("community-events", "Community_Events.aspx", "~/Pages/Community_Events.aspx");
        // CustomerMain's links and CustomerPriceActivity's: market information, its ATL documents and the price control
        routes.MapPageRoute("market-information", "market-information.html", "~/Pages/CustomerPriceActivity.aspx");
        routes.MapPageRoute("market-information-atl", "market-information-atl.html", "~/Pages/CustomerMarketATL.aspx");
        routes.MapPageRoute("cus-price-control", "cus/price-control.html", "~/Pages/PriceControl.aspx");
    }
</script>
