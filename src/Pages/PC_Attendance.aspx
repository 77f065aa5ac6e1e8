<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PC_Attendance.aspx.cs" Inherits="WebApplication.Pages.PC_Attendance" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>PC attendance</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" ClientInstanceName="hdfKey" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getArea" />
    <asp:ObjectDataSource ID="odsregion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsShop" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getByMonth">
        <SelectParameters>
            <asp:Parameter Name="Year" Type="Int32" />
            <asp:Parameter Name="Month" Type="Int32" />
            <asp:Parameter Name="Region" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>PC attendance</h1>
    Term <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    Date <dx:ASPxDateEdit ID="txtDate" runat="server" OnInit="txtDate_Init" />
    Area <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="Area" ValueField="Area" AppendDataBoundItems="true">
        <Items><dx:ListEditItem Text="All" Value="" /></Items>
    </dx:ASPxComboBox>
    Region <dx:ASPxDropDownEdit ID="checkRegion" runat="server" NullText="North,South" onchange="hdfKey.Set('gfk', this.value);" />
    Product <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" />
    Dealer <dx:ASPxDropDownEdit ID="checkComboBoxAccount" runat="server" onchange="hdfKey.Set('account', this.value);" />
    Status <dx:ASPxComboBox ID="cbStatus" runat="server">
        <Items>
            <dx:ListEditItem Text="All" Value="" />
            <dx:ListEditItem Text="On time" Value="On time" />
            <dx:ListEditItem Text="Late" Value="Late" />
            <dx:ListEditItem Text="Absent" Value="Absent" />
        </Items>
    </dx:ASPxComboBox>
    Shop <dx:ASPxDropDownEdit ID="checkShopComboBox" runat="server" onchange="hdfKey.Set('shopid', this.value);" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxButton ID="ExportButton" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cp.PerformCallback('export|');" />

    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cp" OnCallback="aspCallbackPanel_Callback">
        <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
        <table class="summary"><asp:Literal ID="ltrsum" runat="server" /></table>
        <dx:ASPxGridView ID="grData" runat="server" AutoGenerateColumns="true" SettingsPager-Mode="ShowAllRecords" />
        <h3>Shops</h3>
        <dx:ASPxListBox ID="lbShop" runat="server" DataSourceID="odsShop" TextField="ShopName" ValueField="ShopId" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
