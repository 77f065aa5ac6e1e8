<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PC_PCList.aspx.cs" Inherits="WebApplication.Pages.PC_PCList" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxPivotGrid" TagPrefix="dxpg" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>PC list</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsWeek" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getWeek" />
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getArea" />
    <asp:ObjectDataSource ID="odsData" runat="server" TypeName="LogicTier.Controllers.WorkingPlanBL" SelectMethod="getByWeek">
        <SelectParameters>
            <asp:Parameter Name="UserName" Type="String" />
            <asp:Parameter Name="Week" Type="Int32" />
            <asp:Parameter Name="Year" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />

    <h1>PC list</h1>
    Term <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    Week <dx:ASPxComboBox ID="cbWeek" runat="server" DataSourceID="odsWeek" TextField="IdSelected" ValueField="IdSelected" />
    Area <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="Area" ValueField="Area" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cpPCList.PerformCallback('filter');" />
    <dx:ASPxButton ID="ExportButton" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cpPCList.PerformCallback('Export|');" />

    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cpPCList" OnCallback="aspCallbackPanel_Callback">
        <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
        <dx:ASPxGridView ID="grData" runat="server" OnLoad="grData_Load" SettingsPager-Mode="ShowAllRecords" />
        <h3>Working plan</h3>
        <dxpg:ASPxPivotGrid ID="gvWorkPlan" runat="server" DataSourceID="odsData" OnLoad="gvWorkPlan_Load" OnCustomCellStyle="gvWorkPlan_CustomCellStyle"
            OptionsView-ShowColumnGrandTotals="false" OptionsView-ShowRowGrandTotals="false">
            <Fields>
                <dxpg:PivotGridField FieldName="PC" Caption="PC" Area="RowArea" AreaIndex="0" />
                <dxpg:PivotGridField FieldName="Day" Caption="Day" Area="ColumnArea" AreaIndex="0" />
                <dxpg:PivotGridField FieldName="Shift" Caption="Shift" Area="DataArea" AreaIndex="0" />
            </Fields>
        </dxpg:ASPxPivotGrid>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
