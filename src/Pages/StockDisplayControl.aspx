<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StockDisplayControl.aspx.cs" Inherits="WebApplication.Pages.StockDisplayControl" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxPivotGrid" TagPrefix="dxpg" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Quản lý trưng bày</title>
<script type="text/javascript">
    function v(id) { var e = document.getElementById(id); return e && e.value !== '' ? e.value : 'null'; }
</script>
</head>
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
    <asp:ObjectDataSource ID="odsEmployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" DefaultValue="PC" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsLeader" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
            <asp:Parameter Name="deleted" Type="Int32" /><asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.StockDisplayBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="Region" /><asp:Parameter Name="ObjectId" Type="Int32" /><asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="city" /><asp:Parameter Name="FromDate" /><asp:Parameter Name="ToDate" />
            <asp:Parameter Name="ParentId" Type="Int32" /><asp:Parameter Name="EmployeeId" Type="Int32" />
            <asp:Parameter Name="BlockStatus" Type="Int32" /><asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEOutlets" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByEmployee">
        <SelectParameters><asp:Parameter Name="empId" Type="Int32" /><asp:Parameter Name="activeDate" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEditemployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsweek" runat="server" TypeName="LogicTier.Controllers.StockDisplayBL" SelectMethod="getWeek" />
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsModel" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getActive" />

    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Vùng">
            <dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region" onchange="cbCity.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tỉnh/TP">
            <dx:ASPxComboBox ID="cbCity" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City" ClientInstanceName="cbCity" OnCallback="cbCity_Callback"
                onchange="cbOutlet.PerformCallback(v('cbRegion') + ';' + v('cbCity') + ';' + v('cbAccount'));" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đại lý">
            <dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" ValueType="System.Int32"
                onchange="cbOutlet.PerformCallback(v('cbRegion') + ';' + v('cbCity') + ';' + v('cbAccount'));" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Shop">
            <dx:ASPxComboBox ID="cbOutlet" runat="server" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" ClientInstanceName="cbOutlet" OnCallback="cbOutlet_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Sup">
            <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" ClientInstanceName="cbLearder"
                OnInit="cbLearder_Init" OnCallback="cbLearder_Callback" onchange="cbEmployee.PerformCallback(v('cbLearder'));" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="PC">
            <dx:ASPxComboBox ID="cbEmployee" runat="server" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" ClientInstanceName="cbEmployee" OnCallback="cbEmployee_Callback" />
        </dx:LayoutItem>
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
        <dx:ASPxButton ID="btnConfirm" runat="server" Text="Xác nhận" AutoPostBack="false" />
    </dx:ASPxFormLayout>

    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="cpExcel" OnCallback="ImageExcelCallbackPanel_Callback">
        Năm: <dx:ASPxComboBox ID="ddlYear" runat="server" DropDownStyle="DropDown" />
        Tuần: <dx:ASPxComboBox ID="ddlWeek" runat="server" DataSourceID="odsweek" TextField="Week" ValueField="Week" ClientInstanceName="ddlWeek" OnCallback="ddlWeek_Callback" />
        <dx:ASPxButton ID="btnWeekly" runat="server" Text="Báo cáo tuần" AutoPostBack="false" OnClientClick="cpExcel.PerformCallback('excel');" />
        <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
    </dx:ASPxCallbackPanel>

    Import: <dx:ASPxUploadControl ID="UploadControl" runat="server" ShowUploadButton="true" OnFileUploadComplete="UploadControl_FileUploadComplete">
        <ValidationSettings AllowedFileExtensions=".xlsx" />
    </dx:ASPxUploadControl>

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport" runat="server" OnItemClick="ToolbarExport_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gridstockdisplay" />
        <dxpg:ASPxPivotGrid ID="gvSale" runat="server" DataSourceID="odsSale" OnLoad="gvSale_Load" OnCustomFieldSort="gvSale_CustomFieldSort">
            <Fields>
                <dxpg:PivotGridField ID="fieldAccount" FieldName="Account" Caption="Đại lý" Area="RowArea" AreaIndex="0" />
                <dxpg:PivotGridField ID="fieldShopName" FieldName="ShopName" Caption="Shop" Area="RowArea" AreaIndex="1" />
                <dxpg:PivotGridField ID="fieldProduct" FieldName="Product" Caption="Sản phẩm" Area="ColumnArea" AreaIndex="0" SortMode="Custom" />
                <dxpg:PivotGridField ID="fieldModel" FieldName="Model" Caption="Model" Area="ColumnArea" AreaIndex="1" />
                <dxpg:PivotGridField ID="fieldDisplay" FieldName="Display" Caption="Trưng bày" Area="DataArea" AreaIndex="0" SummaryType="Sum" />
            </Fields>
        </dxpg:ASPxPivotGrid>
        <dx:ASPxGridView ID="gridstockdisplay" runat="server" DataSourceID="odsSale" KeyFieldName="Id" ClientInstanceName="gridstockdisplay" SettingsPager-PageSize="50"
            OnLoad="gridstockdisplay_Load" OnRowUpdating="gridstockdisplay_RowUpdating" OnRowInserting="gridstockdisplay_RowInserting" OnRowDeleting="gridstockdisplay_RowDeleting">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ReportDate" Caption="Ngày">
                    <EditItemTemplate><dx:ASPxDateEdit ID="txtReportDate" runat="server" OnInit="txtReportDate_Init" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Account" Caption="Đại lý" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Shop">
                    <EditItemTemplate><dx:ASPxComboBox ID="eCbxOutlets" runat="server" DataSourceID="odsEOutlets" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" OnInit="eCbxOutlets_Init" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="PC">
                    <EditItemTemplate><dx:ASPxComboBox ID="cbeditEmployee" runat="server" DataSourceID="odsEditemployee" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" OnInit="cbeditEmployee_Init" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Product" Caption="Sản phẩm">
                    <EditItemTemplate><dx:ASPxComboBox ID="cbeProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" Value='<%# Bind("Product") %>' OnInit="cbeProduct_Init" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model">
                    <EditItemTemplate><dx:ASPxComboBox ID="cbeModel" runat="server" DataSourceID="odsModel" TextField="Model" ValueField="Model" Value='<%# Bind("Model") %>' OnInit="cbeModel_Init" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Display" Caption="Trưng bày">
                    <EditItemTemplate><dx:ASPxSpinEdit ID="txeDisplay" runat="server" Value='<%# Bind("Display") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewCommandColumn ShowNewButtonInHeader="true" ShowEditButton="true" ShowDeleteButton="true" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
