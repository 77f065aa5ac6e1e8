<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportDashboard.aspx.cs" Inherits="WebApplication.Pages.ReportDashboard" %>
<%@ Register Src="~/UserControls/MonthlySale.ascx" TagPrefix="uc" TagName="MonthlySale" %>
<%@ Register Src="~/UserControls/MonthlyMarketShare.ascx" TagPrefix="uc" TagName="MonthlyMarketShare" %>
<%@ Register Src="~/UserControls/MonthlyAttendance.ascx" TagPrefix="uc" TagName="MonthlyAttendance" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Dashboard</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <h3>Sell out this month</h3>
    <p>Value: <asp:Label ID="lblValue" runat="server" /></p>
    <p>Quantity: <asp:Label ID="lblNumber" runat="server" /></p>
    <h3>Market share this month (Draviria)</h3>
    <p><asp:Label ID="lblmartket" runat="server" /></p>
    <h3>Attendance today</h3>
    <p>Plan: <asp:Label ID="lblPlan" runat="server" /></p>
    <p>Actual: <asp:Label ID="lblActual" runat="server" /></p>
    <p>Shift changes: <asp:Label ID="lblChange" runat="server" /></p>
    <h3>Monthly sale</h3>
    <uc:MonthlySale ID="MonthlySale" runat="server" />
    <h3>Monthly attendance</h3>
    <uc:MonthlyAttendance ID="MonthlyAttendance" runat="server" />
    <h3>Monthly market share</h3>
    <uc:MonthlyMarketShare ID="MonthlyMarketShare" runat="server" />
</form>
</body>
</html>
