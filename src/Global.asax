<%@ Application Language="C#" %>
<%@ Import Namespace="System.Web.Routing" %>
<script runat="server">
    // Friendly URLs the pages link to.
    void Application_Start(object sender, EventArgs e)
    {
        RouteCollection routes = RouteTable.Routes;
        routes.MapPageRoute("market-information", "market-information.html", "~/Pages/CustomerPriceActivity.aspx");
        routes.MapPageRoute("market-information-atl", "market-information-atl.html", "~/Pages/CustomerMarketATL.aspx");
        routes.MapPageRoute("cus-price-control", "cus/price-control.html", "~/Pages/PriceControl.aspx");
    }
</script>
