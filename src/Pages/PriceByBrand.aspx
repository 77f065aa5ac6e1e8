<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PriceByBrand.aspx.cs" Inherits="WebApplication.Pages.PriceByBrand" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Price by brand</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxRadioButtonList ID="rdProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" />
    <dx:ASPxButton ID="btnFilter" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('Filter|');" />
    <dx:ASPxButton ID="btnExport" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cp.PerformCallback('Export|');" />
    <asp:HyperLink ID="linktemp" runat="server" NavigateUrl="DownTemp.aspx?type=pricebybrand" Text="Template" />
    <dx:ASPxButton ID="btnopen" runat="server" Text="Import" AutoPostBack="false" OnClientClick="pcImport.Show();" />
    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Import price by brand (sheet Import)" ClientInstanceName="pcImport">
        <dx:ASPxUploadControl ID="UploadControl" runat="server" ShowUploadButton="true" OnFileUploadComplete="UploadControl_FileUploadComplete">
            <ValidationSettings AllowedFileExtensions=".xls, .xlsx" MaxFileSize="20971520" />
        </dx:ASPxUploadControl>
    </dx:ASPxPopupControl>
    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cp" OnCallback="aspCallbackPanel_Callback">
        <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
        <dx:ASPxPageControl ID="pageControl" runat="server">
            <dx:TabPage runat="server" Text="Hitachi"><dx:ASPxGridView ID="grHitachi" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="LG"><dx:ASPxGridView ID="grLG" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Toshiba"><dx:ASPxGridView ID="grToshiba" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Panasonic"><dx:ASPxGridView ID="grPanasonic" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Samsung"><dx:ASPxGridView ID="grSamsung" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Aqua"><dx:ASPxGridView ID="grAqua" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Electrolux"><dx:ASPxGridView ID="grElectrolux" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Sharp"><dx:ASPxGridView ID="grSharp" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Mitsubishi"><dx:ASPxGridView ID="grMitsubishi" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
            <dx:TabPage runat="server" Text="Beko"><dx:ASPxGridView ID="grBeko" runat="server" SettingsPager-Mode="ShowAllRecords" /></dx:TabPage>
        </dx:ASPxPageControl>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
