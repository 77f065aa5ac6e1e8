<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SummaryReport.aspx.cs" Inherits="WebApplication.Pages.SummaryReport" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxPivotGrid" TagPrefix="dxpg" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Báo cáo tổng hợp</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsRegion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsCity" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Region" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="City" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="obsgetOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByUser">
        <SelectParameters>
            <asp:Parameter Name="EmployeeId" Type="Int32" /><asp:Parameter Name="region" /><asp:Parameter Name="city" />
            <asp:Parameter Name="objectId" Type="Int32" /><asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsLeader" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" DefaultValue="Sup" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEmployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" DefaultValue="PC" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsRange" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Product" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="Range" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsCapacity" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Range" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="Capacity" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsType" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Capacity" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="Type" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsModel" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="product" /><asp:Parameter Name="range" /><asp:Parameter Name="model" /><asp:Parameter Name="capacity" />
            <asp:Parameter Name="type" /><asp:Parameter Name="status" Type="Boolean" DefaultValue="False" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.SaleOutBL" SelectMethod="getSummarySale">
        <SelectParameters>
            <asp:Parameter Name="Region" /><asp:Parameter Name="ObjectId" Type="Int32" /><asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="city" /><asp:Parameter Name="FromDate" /><asp:Parameter Name="ToDate" />
            <asp:Parameter Name="ParentId" Type="Int32" /><asp:Parameter Name="EmployeeId" Type="Int32" /><asp:Parameter Name="BlockStatus" Type="Int32" />
            <asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Báo cáo tổng hợp</h1>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cpFilter" OnCallback="ASPxCallbackPanel_Callback">
        Từ ngày <dx:ASPxDateEdit ID="fFromDate" runat="server" />
        Đến ngày <dx:ASPxDateEdit ID="fToDate" runat="server" /><br />
        Vùng <dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region" onchange="cbCity.PerformCallback(this.value);" />
        Tỉnh/TP <dx:ASPxComboBox ID="cbCity" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City" ClientInstanceName="cbCity" OnCallback="cbCity_Callback" />
        Dealer <dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" onchange="cbOutlet.PerformCallback(this.value);" />
        Cửa hàng <dx:ASPxComboBox ID="cbOutlet" runat="server" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId" ClientInstanceName="cbOutlet" OnCallback="cbOutlet_Callback" /><br />
        Leader <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ClientInstanceName="cbLearder"
            OnInit="cbLearder_Init" OnCallback="cbLearder_Callback" onchange="cbEmployee.PerformCallback(this.value || 'null');" />
        PC <dx:ASPxComboBox ID="cbEmployee" runat="server" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId" ClientInstanceName="cbEmployee" OnCallback="cbEmployee_Callback" /><br />
        Ngành hàng <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" ClientInstanceName="cbProduct" TextField="Product" ValueField="Product" onchange="cbRange.PerformCallback(this.value);" />
        Range <dx:ASPxComboBox ID="cbRange" runat="server" DataSourceID="odsRange" TextField="Range" ValueField="Range" ClientInstanceName="cbRange" OnCallback="cbRange_Callback" onchange="cbCapacity.PerformCallback(this.value);" />
        Capacity <dx:ASPxComboBox ID="cbCapacity" runat="server" DataSourceID="odsCapacity" TextField="Capacity" ValueField="Capacity" ClientInstanceName="cbCapacity" OnCallback="cbCapacity_Callback" onchange="cbType.PerformCallback(this.value);" />
        Type <dx:ASPxComboBox ID="cbType" runat="server" DataSourceID="odsType" TextField="Type" ValueField="Type" ClientInstanceName="cbType" OnCallback="cbType_Callback"
            onchange="cbModel.PerformCallback([cbProduct.GetValue(), cbRange.GetValue(), cbCapacity.GetValue(), this.value || null].map(function (v) { return v === null ? 'null' : v; }).join(';'));" />
        Model <dx:ASPxComboBox ID="cbModel" runat="server" DataSourceID="odsModel" TextField="Model" ValueField="Model" ClientInstanceName="cbModel" OnCallback="cbModel_Callback" /><br />
        Báo cáo <dx:ASPxComboBox ID="cbreporttype" runat="server" ValueType="System.Int32">
            <Items>
                <dx:ListEditItem Text="Actual sale" Value="1" />
                <dx:ListEditItem Text="Broken" Value="5" />
                <dx:ListEditItem Text="Competitor" Value="6" />
                <dx:ListEditItem Text="Working plan" Value="7" />
            </Items>
        </dx:ASPxComboBox>
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cpSummary.PerformCallback('filter');" />
        <dx:ASPxButton ID="ExportButton" runat="server" Text="Xuất Excel" AutoPostBack="false" OnClientClick="cpExport.PerformCallback('export');" />
    </dx:ASPxCallbackPanel>
    <dx:ASPxCallbackPanel ID="ExportASPxCallbackPanel" runat="server" ClientInstanceName="cpExport" OnCallback="ExportASPxCallbackPanel_Callback">
        <asp:HyperLink ID="hpExport" runat="server" Visible="false" />
    </dx:ASPxCallbackPanel>
    <dx:ASPxCallbackPanel ID="SummaryCallbackPanel" runat="server" ClientInstanceName="cpSummary" OnCallback="SummaryCallbackPanel_Callback">
        <dxpg:ASPxPivotGrid ID="gvSummarySale" runat="server" DataSourceID="odsSale" OnLoad="gvSummarySale_Load" OnCustomFieldSort="gvSummarySale_CustomFieldSort">
            <Fields>
                <dxpg:PivotGridField ID="fieldRegion" FieldName="Region" Caption="Vùng" Area="RowArea" AreaIndex="0" />
                <dxpg:PivotGridField ID="fieldShopName" FieldName="ShopName" Caption="Cửa hàng" Area="RowArea" AreaIndex="1" />
                <dxpg:PivotGridField ID="fieldProduct" FieldName="Product" Caption="Ngành hàng" Area="RowArea" AreaIndex="2" />
                <dxpg:PivotGridField ID="fieldMonth" FieldName="Month" Caption="Tháng" Area="ColumnArea" AreaIndex="0" SortMode="Custom" />
                <dxpg:PivotGridField ID="fieldQuantity" FieldName="Quantity" Caption="Số lượng" Area="DataArea" AreaIndex="0" />
                <dxpg:PivotGridField ID="fieldTotalValue" FieldName="TotalValue" Caption="Doanh số" Area="DataArea" AreaIndex="1" />
            </Fields>
        </dxpg:ASPxPivotGrid>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
