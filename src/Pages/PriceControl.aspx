<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PriceControl.aspx.cs" Inherits="WebApplication.Pages.PriceControl" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Price control</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsTermDelete" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonthDelete" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsModel" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getActive" />
    <asp:ObjectDataSource ID="odsOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getFull" />
    <asp:ObjectDataSource ID="odsReportPrice" runat="server" TypeName="LogicTier.Controllers.ReportPriceBL" SelectMethod="getReportPrice">
        <SelectParameters><asp:Parameter Name="Month" Type="Int32" DefaultValue="0" /><asp:Parameter Name="Year" Type="Int32" DefaultValue="0" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsReportPriceDetail" runat="server" TypeName="LogicTier.Controllers.ReportPriceBL" SelectMethod="getReportPriceDetail">
        <SelectParameters>
            <asp:Parameter Name="Month" Type="Int32" DefaultValue="0" /><asp:Parameter Name="Year" Type="Int32" DefaultValue="0" />
            <asp:Parameter Name="ProductId" Type="Int32" DefaultValue="0" /><asp:Parameter Name="ObjectName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsPriceReportDelete" runat="server" TypeName="LogicTier.Controllers.ReportPriceBL" SelectMethod="getPriceReportDelete">
        <SelectParameters>
            <asp:Parameter Name="ProductId" Type="Int32" DefaultValue="0" /><asp:Parameter Name="ShopId" Type="Int32" DefaultValue="0" />
            <asp:Parameter Name="Month" Type="Int32" DefaultValue="0" /><asp:Parameter Name="Year" Type="Int32" DefaultValue="0" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxButton ID="btnFilter" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('Filter|');" />
    <dx:ASPxButton ID="btnExport" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cpExcel.PerformCallback('Export');" />
    <dx:ASPxButton ID="DeleteButton" runat="server" Text="Delete prices" Visible="false" AutoPostBack="false" OnClientClick="pcDelete.Show();" />
    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="cpExcel" OnCallback="ImageExcelCallbackPanel_Callback">
        <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
    </dx:ASPxCallbackPanel>
    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cp" OnCallback="aspCallbackPanel_Callback">
        <dx:ASPxGridView ID="grReportPrice" runat="server" DataSourceID="odsReportPrice" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="Product" Caption="Product" />
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" />
                <dx:GridViewDataTextColumn FieldName="ObjectName" Caption="Dealer" />
                <dx:GridViewDataTextColumn FieldName="Shops" Caption="Shops" />
                <dx:GridViewDataTextColumn FieldName="MinPrice" Caption="Min Price" PropertiesTextEdit-DisplayFormatString="{0:#,##}" />
                <dx:GridViewDataTextColumn FieldName="MaxPrice" Caption="Max Price" PropertiesTextEdit-DisplayFormatString="{0:#,##}" />
                <dx:GridViewDataTextColumn FieldName="ListedPrice" Caption="Listed Price" PropertiesTextEdit-DisplayFormatString="{0:#,##}" />
                <dx:GridViewDataTextColumn FieldName="ProductId" Caption="Detail">
                    <DataItemTemplate><a href="javascript:cpDetail.PerformCallback('<%# Eval("ProductId") %>_<%# Eval("ObjectName") %>');">Detail</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
    <dx:ASPxCallbackPanel ID="cpDetail" runat="server" ClientInstanceName="cpDetail" OnCallback="cpDetail_Callback">
        <dx:ASPxGridView ID="grReportPriceDetail" runat="server" DataSourceID="odsReportPriceDetail" SettingsPager-Mode="ShowAllRecords">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Shop" />
                <dx:GridViewDataTextColumn FieldName="Price" Caption="Price" PropertiesTextEdit-DisplayFormatString="{0:#,##}" />
                <dx:GridViewDataTextColumn FieldName="FromDate" Caption="From" />
                <dx:GridViewDataTextColumn FieldName="ToDate" Caption="To" />
                <dx:GridViewDataTextColumn FieldName="ReportDate" Caption="Report date" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="PC" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcDelete" runat="server" HeaderText="Delete price records" ClientInstanceName="pcDelete">
        <dx:ASPxComboBox ID="cbTermDelete" runat="server" DataSourceID="odsTermDelete" TextField="MonthName" ValueField="IdSelected" />
        <dx:ASPxComboBox ID="cbMonthDelete" runat="server" DataSourceID="odsMonthDelete" TextField="MonthName" ValueField="IdSelected" />
        <dx:ASPxComboBox ID="cbModel" runat="server" DataSourceID="odsModel" TextField="Model" ValueField="ProductId" />
        <dx:ASPxComboBox ID="cbOutlet" runat="server" DataSourceID="odsOutlet" TextField="ShopName" ValueField="ShopId" />
        <dx:ASPxButton ID="btnShowPrice" runat="server" Text="Show" AutoPostBack="false" OnClientClick="cpPriceDelete.PerformCallback('show');" />
        <dx:ASPxCallbackPanel ID="cpPriceDelete" runat="server" ClientInstanceName="cpPriceDelete" OnCallback="cpPriceDelete_Callback">
            <dx:ASPxGridView ID="grPriceReportDelete" runat="server" DataSourceID="odsPriceReportDelete" KeyFieldName="Id" OnLoad="grPriceReportDelete_Load" SettingsPager-Mode="ShowAllRecords">
                <Columns>
                    <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Shop" />
                    <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" />
                    <dx:GridViewDataTextColumn FieldName="Price" Caption="Price" PropertiesTextEdit-DisplayFormatString="{0:#,##}" />
                    <dx:GridViewDataTextColumn FieldName="FromDate" Caption="From" />
                    <dx:GridViewDataTextColumn FieldName="ToDate" Caption="To" />
                    <dx:GridViewDataTextColumn FieldName="ReportDate" Caption="Report date" />
                    <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                        <DataItemTemplate><a href="javascript:cpPriceDelete.PerformCallback('delete_<%# Eval("Id") %>');">Delete</a></DataItemTemplate>
                    </dx:GridViewDataTextColumn>
                </Columns>
            </dx:ASPxGridView>
        </dx:ASPxCallbackPanel>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
