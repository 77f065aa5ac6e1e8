<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelloutChartRange.aspx.cs" Inherits="WebApplication.Pages.App.SelloutChartRange" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sell-out chart</title></head>
<body>
<form id="form1" runat="server">
    <div id="chart"></div>
</form>
<script type="text/javascript">
    // Lists the figures of the chart's handler, asked with this page's query (userId, fromdate, todate, Region, Product, ObjectId, shopId).
    fetch('Handler/Mobile_Sellout_Chart_Range.ashx' + location.search).then(function (r) { return r.json(); }).then(function (rows) {
        document.getElementById('chart').innerHTML = rows.map(function (x) { return '<p>' + x.Range + ': ' + x.Quantity + ' / ' + x.Amount + '</p>'; }).join('');
    });
</script>
</body>
</html>
