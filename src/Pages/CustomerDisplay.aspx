<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerDisplay.aspx.cs" Inherits="WebApplication.Pages.CustomerDisplay" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Display</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" ClientInstanceName="hdfKey" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getTerm" />
    <asp:ObjectDataSource ID="odsWeek" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getWeek" />
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getArea" />
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsregion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />

    Kỳ: <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    Week: <dx:ASPxComboBox ID="cbWeek" runat="server" DataSourceID="odsWeek" TextField="IdSelected" ValueField="IdSelected" onchange="cp.PerformCallback('week');" />
    Area: <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="Area" ValueField="Area" onchange="cp.PerformCallback('area');" />
    Dealer: <dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" ValueType="System.Int32" />
    Region: <dx:ASPxDropDownEdit ID="checkRegion" runat="server" onchange="hdfKey.Set('gfk', this.value);" />
    <dx:ASPxRadioButtonList ID="rdProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" onchange="cp.PerformCallback('product');" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="cpExcel" OnCallback="ImageExcelCallbackPanel_Callback">
        <dx:PanelContent ID="PanelContent3" runat="server">
            <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cpExcel.PerformCallback('excel');" />
            <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
        </dx:PanelContent>
    </dx:ASPxCallbackPanel>

    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cp" OnCallback="aspCallbackPanel_Callback">
        <dx:ASPxGridView ID="grDisplayWeek" runat="server" ClientInstanceName="grDisplayWeek" />
        <dx:ASPxGridView ID="grData" runat="server" ClientInstanceName="grData" OnLoad="grData_Load" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
