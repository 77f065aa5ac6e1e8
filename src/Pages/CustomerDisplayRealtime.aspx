<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerDisplayRealtime.aspx.cs" Inherits="WebApplication.Pages.CustomerDisplayRealtime" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Display realtime</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" ClientInstanceName="hdfKey" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getTerm" />
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getArea" />
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />

    Kỳ: <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    Date: <dx:ASPxDateEdit ID="txtDate" runat="server" OnInit="txtDate_Init" onchange="cp.PerformCallback('date');" />
    Area: <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="Area" ValueField="Area" onchange="cp.PerformCallback('area');" />
    <dx:ASPxRadioButtonList ID="rdProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" onchange="cp.PerformCallback('product');" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="cpExcel" OnCallback="ImageExcelCallbackPanel_Callback">
        <dx:ASPxButton ID="btnExcel" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cpExcel.PerformCallback('excel');" />
        <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
    </dx:ASPxCallbackPanel>

    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cp" OnCallback="aspCallbackPanel_Callback">
        <dx:ASPxGridView ID="grDisplayWeek" runat="server" ClientInstanceName="grDisplayWeek" />
        <dx:ASPxGridView ID="grData" runat="server" ClientInstanceName="grData" OnLoad="grData_Load" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
