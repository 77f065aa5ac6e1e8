<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StockControl.aspx.cs" Inherits="WebApplication.Pages.StockControl" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Quản lý tồn kho</title>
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
    <asp:ObjectDataSource ID="odsLeader" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" />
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
    <asp:ObjectDataSource ID="odsModel" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="product" /><asp:Parameter Name="range" /><asp:Parameter Name="model" />
            <asp:Parameter Name="capacity" /><asp:Parameter Name="type" /><asp:Parameter Name="status" Type="Boolean" DefaultValue="False" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsStock" runat="server" TypeName="LogicTier.Controllers.StockBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="Region" /><asp:Parameter Name="ObjectId" Type="Int32" /><asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="city" /><asp:Parameter Name="FromDate" /><asp:Parameter Name="ToDate" />
            <asp:Parameter Name="ParentId" Type="Int32" /><asp:Parameter Name="EmployeeId" Type="Int32" /><asp:Parameter Name="product" />
            <asp:Parameter Name="model" /><asp:Parameter Name="BlockStatus" Type="Int32" /><asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEOutlets" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByEmployee">
        <SelectParameters><asp:Parameter Name="empId" Type="Int32" /><asp:Parameter Name="activeDate" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odseModel" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" /></SelectParameters>
    </asp:ObjectDataSource>

    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Vùng">
            <dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region" onchange="cbCity.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tỉnh/TP">
            <dx:ASPxComboBox ID="cbCity" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City" ClientInstanceName="cbCity" OnCallback="cbCity_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đại lý">
            <dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" ValueType="System.Int32"
                onchange="cbOutlet.PerformCallback(v('cbRegion') + ';' + v('cbEmployee') + ';' + v('cbAccount'));" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Shop">
            <dx:ASPxComboBox ID="cbOutlet" runat="server" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" ClientInstanceName="cbOutlet" OnCallback="cbOutlet_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Xem theo"><dx:ASPxRadioButtonList ID="OptionRadioButtonList" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Sup">
            <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" ClientInstanceName="cbLearder"
                OnInit="cbLearder_Init" OnCallback="cbLearder_Callback" onchange="cbEmployee.PerformCallback(v('cbLearder'));" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="PC">
            <dx:ASPxComboBox ID="cbEmployee" runat="server" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" ClientInstanceName="cbEmployee" OnCallback="cbEmployee_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Sản phẩm">
            <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" onchange="cbModel.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Model">
            <dx:ASPxComboBox ID="cbModel" runat="server" DataSourceID="odsModel" TextField="Model" ValueField="Model" ClientInstanceName="cbModel" OnCallback="cbModel_Callback" />
        </dx:LayoutItem>
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    </dx:ASPxFormLayout>

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvStock" />
        <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Chọn tất cả" AutoPostBack="false" OnClientClick="gvStock.PerformCallback('SELECTALL');" />
        <dx:ASPxButton ID="btnSelectAllOnPage" runat="server" Text="Chọn trang này" AutoPostBack="false" OnClientClick="gvStock.SelectRows();" />
        <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Bỏ chọn" AutoPostBack="false" OnClientClick="gvStock.UnselectRows();" />
        <dx:ASPxButton ID="btnConfirm" runat="server" Text="Xác nhận" AutoPostBack="false" OnClientClick="cp.PerformCallback('confirm');" />
        <dx:ASPxGridView ID="gvStock" runat="server" DataSourceID="odsStock" KeyFieldName="StockId;EmployeeId;date;BlockStatus;ShopId;ProductId" ClientInstanceName="gvStock"
            SettingsPager-PageSize="50" OnLoad="gvStock_Load" OnRowDeleting="gvStock_RowDeleting" OnRowUpdating="gvStock_RowUpdating"
            OnCustomCallback="gvStock_CustomCallback" OnHtmlCommandCellPrepared="gvStock_HtmlCommandCellPrepared">
            <Columns>
                <dx:GridViewCommandColumn ShowSelectCheckbox="true" VisibleIndex="0" />
                <dx:GridViewDataTextColumn FieldName="date" Caption="Ngày" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Region" Caption="Vùng" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="City" Caption="Tỉnh/TP" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Account" Caption="Đại lý" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Shop" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="SupName" Caption="Sup" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="PC" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Product" Caption="Sản phẩm" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Quantity" Caption="Tồn" />
                <dx:GridViewDataTextColumn FieldName="BlockStatus" Caption="Khóa" EditFormSettings-Visible="False" />
                <dx:GridViewCommandColumn ShowEditButton="true" ShowDeleteButton="true" VisibleIndex="24" />
            </Columns>
            <Templates>
                <EditForm>
                    Shop: <dx:ASPxComboBox ID="eCbxOutlets" runat="server" DataSourceID="odsEOutlets" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" OnInit="eCbxOutlets_Init" />
                    Model: <dx:ASPxComboBox ID="cbeModel" runat="server" DataSourceID="odseModel" TextField="Model" ValueField="Model" OnInit="cbeModel_Init" />
                    Ngày: <dx:ASPxDateEdit ID="txStockDate" runat="server" OnInit="txStockDate_Init" />
                </EditForm>
            </Templates>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
