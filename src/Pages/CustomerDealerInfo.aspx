<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerDealerInfo.aspx.cs" Inherits="WebApplication.Pages.CustomerDealerInfo" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Dealer information</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxButton ID="btnFilter" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('Filter|');" />
    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cp" OnCallback="aspCallbackPanel_Callback">
        <h3><asp:Label ID="lblMonth" runat="server" /></h3>
        <dx:ASPxGridView ID="gvMonth" runat="server" AutoGenerateColumns="true" SettingsPager-Mode="ShowAllRecords" OnHtmlDataCellPrepared="gvMonth_HtmlDataCellPrepared" />
        <h3><asp:Label ID="lblLastMonth" runat="server" /></h3>
        <dx:ASPxGridView ID="gvLastMonth" runat="server" AutoGenerateColumns="true" SettingsPager-Mode="ShowAllRecords" OnHtmlDataCellPrepared="gvMonth_HtmlDataCellPrepared" />
        <h3><asp:Label ID="lblGap" runat="server" /></h3>
        <dx:ASPxGridView ID="gvGap" runat="server" AutoGenerateColumns="true" SettingsPager-Mode="ShowAllRecords" OnHtmlDataCellPrepared="gvMonth_HtmlDataCellPrepared" />
        <h3>ALM</h3>
        <dx:ASPxGridView ID="gvALM" runat="server" AutoGenerateColumns="true" SettingsPager-Mode="ShowAllRecords" OnHtmlDataCellPrepared="gvALM_HtmlDataCellPrepared" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
