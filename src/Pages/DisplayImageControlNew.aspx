<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DisplayImageControlNew.aspx.cs" Inherits="WebApplication.Pages.DisplayImageControlNew" %>
<%@ Register Src="~/UserControls/DisplayImageDetailNew.ascx" TagPrefix="uc" TagName="DisplayImageDetailNew" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Shop photos</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" ClientInstanceName="hdfKey" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getTerm" />
    <asp:ObjectDataSource ID="odsregion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsShop" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getByMonth">
        <SelectParameters><asp:Parameter Name="Year" Type="Int32" /><asp:Parameter Name="Month" Type="Int32" /><asp:Parameter Name="Region" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.ImageDisplayBL" SelectMethod="getMasterMonth">
        <SelectParameters>
            <asp:Parameter Name="userName" /><asp:Parameter Name="Year" Type="Int32" /><asp:Parameter Name="Month" Type="Int32" />
            <asp:Parameter Name="FromDate" /><asp:Parameter Name="ToDate" /><asp:Parameter Name="Area" /><asp:Parameter Name="Region" />
            <asp:Parameter Name="ShopId" Type="Int32" /><asp:Parameter Name="Product" /><asp:Parameter Name="ObjectId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>

    Tháng: <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
    Kỳ: <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    Vùng: <dx:ASPxDropDownEdit ID="checkRegion" runat="server" onchange="hdfKey.Set('gfk', this.value);" />
    Đại lý: <dx:ASPxDropDownEdit ID="checkComboBoxAccount" runat="server" onchange="hdfKey.Set('account', this.value);" />
    <dx:ASPxListBox ID="lbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" onchange="hdfKey.Set('account', this.value);" />
    Shop: <dx:ASPxDropDownEdit ID="checkShopComboBox" runat="server" onchange="hdfKey.Set('shopid', this.value);" />
    <dx:ASPxListBox ID="lbShop" runat="server" DataSourceID="odsShop" TextField="ShopName" ValueField="ShopId" onchange="hdfKey.Set('shopid', this.value);" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxButton ID="btnDownload" runat="server" Text="Download" OnClick="btnDownload_Click" />
    <dx:ASPxCallbackPanel ID="ExportASPxCallbackPanel" runat="server" ClientInstanceName="cpExport" OnCallback="ExportASPxCallbackPanel_Callback">
        <dx:ASPxButton ID="btnShopChecking" runat="server" Text="Shop checking" AutoPostBack="false" OnClientClick="cpExport.PerformCallback('export');" />
    </dx:ASPxCallbackPanel>
    <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="grSummary" />
    <dx:ASPxHyperLink ID="hpExport" runat="server" ClientVisible="false" />

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxGridView ID="grSummary" runat="server" ClientInstanceName="grSummary" />
        <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Select all" AutoPostBack="false" OnClientClick="gvSale.SelectRows();" />
        <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Unselect all" AutoPostBack="false" OnClientClick="gvSale.UnselectRows();" />
        <dx:ASPxLabel ID="lbDelId" runat="server" Text="Delete photos (Id, ...):" />
        <input type="text" id="txtDelId" />
        <dx:ASPxButton ID="btnDelImg" runat="server" Text="Delete" AutoPostBack="false" OnClientClick="cp.PerformCallback('delImg;' + document.getElementById('txtDelId').value);" />
        <dx:ASPxGridView ID="gvSale" runat="server" DataSourceID="odsSale" KeyFieldName="ShopId;ReportDate;ShopName" ClientInstanceName="gvSale" OnLoad="gvSale_Load">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ShopCode" Caption="Shop code" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Shop" />
                <dx:GridViewDataTextColumn FieldName="Account" Caption="Dealer" />
                <dx:GridViewDataTextColumn FieldName="ReportDate" Caption="Date" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="PC" />
            </Columns>
            <SettingsDetail ShowDetailRow="true" />
            <Templates>
                <DetailRow><uc:DisplayImageDetailNew ID="DisplayImageDetailNew" runat="server" OnLoad="DisplayImageDetail_Load" /></DetailRow>
            </Templates>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
