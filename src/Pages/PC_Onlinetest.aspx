<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PC_Onlinetest.aspx.cs" Inherits="WebApplication.Pages.PC_Onlinetest" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Online test</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getArea" />
    <asp:ObjectDataSource ID="odsregion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" ClientInstanceName="hdfKey" />

    <h1>Online test</h1>
    Term <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    Month <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
    Area <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="Area" ValueField="Area" />
    Region <dx:ASPxDropDownEdit ID="checkRegion" runat="server" NullText="Region, ..." onchange="hdfKey.Set('gfk', this.value);" />
    <dx:ASPxListBox ID="lbRegion" runat="server" DataSourceID="odsregion" TextField="Region" ValueField="Region" SelectionMode="CheckColumn"
        onchange="hdfKey.Set('gfk', [].map.call(this.selectedOptions, function (o) { return o.value; }).join(','));" />
    Dealer <dx:ASPxDropDownEdit ID="checkComboBoxAccount" runat="server" NullText="Dealer, ..." onchange="hdfKey.Set('account', this.value);" />
    <dx:ASPxListBox ID="lbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" SelectionMode="CheckColumn"
        onchange="hdfKey.Set('account', [].map.call(this.selectedOptions, function (o) { return o.value; }).join(','));" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cpTest.PerformCallback('filter');" />
    <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cpExcel.PerformCallback('export');" />

    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="cpExcel" OnCallback="ImageExcelCallbackPanel_Callback">
        <dx:PanelContent ID="PanelContent3" runat="server">
            <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
            <asp:Literal ID="ltrsum1" runat="server" />
            <dx:ASPxGridView ID="grsum1" runat="server" />
            <asp:Literal ID="ltrsum2" runat="server" />
        </dx:PanelContent>
    </dx:ASPxCallbackPanel>

    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cpTest" OnCallback="aspCallbackPanel_Callback">
        <dx:ASPxGridView ID="grData" runat="server" OnLoad="grData_Load" SettingsPager-Mode="ShowAllRecords" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
