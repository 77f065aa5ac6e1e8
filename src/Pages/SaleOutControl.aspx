<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SaleOutControl.aspx.cs" Inherits="WebApplication.Pages.SaleOutControl" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Kiểm soát bán hàng</title>
<script type="text/javascript">
    function v(id) { var e = document.getElementById(id); return e && e.value !== '' ? e.value : 'null'; }
    function outlets() { cbOutlet.PerformCallback(v('cbRegion') + ';' + v('cbCity') + ';' + v('cbAccount')); }
    function models() { cbModel.PerformCallback(v('cbProduct') + ';' + v('cbRange') + ';' + v('cbCapacity') + ';' + v('cbType')); }
</script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsRegion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsCity" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getField">
        <SelectParameters>
            <asp:Parameter Name="fieldName" Type="String" />
            <asp:Parameter Name="fieldValue" Type="String" />
            <asp:Parameter Name="fieldDisplay" Type="String" DefaultValue="City" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="obsgetOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByAccount">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="region" Type="String" />
            <asp:Parameter Name="city" Type="String" />
            <asp:Parameter Name="objectId" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsLeader" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="empCode" Type="String" />
            <asp:Parameter Name="pos" Type="String" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="emplName" Type="String" />
            <asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEmployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="empCode" Type="String" />
            <asp:Parameter Name="pos" Type="String" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="emplName" Type="String" />
            <asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsRange" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters>
            <asp:Parameter Name="fieldName" Type="String" />
            <asp:Parameter Name="fieldValue" Type="String" />
            <asp:Parameter Name="fieldDisplay" Type="String" DefaultValue="Range" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsCapacity" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters>
            <asp:Parameter Name="fieldName" Type="String" />
            <asp:Parameter Name="fieldValue" Type="String" />
            <asp:Parameter Name="fieldDisplay" Type="String" DefaultValue="Capacity" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsType" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters>
            <asp:Parameter Name="fieldName" Type="String" />
            <asp:Parameter Name="fieldValue" Type="String" />
            <asp:Parameter Name="fieldDisplay" Type="String" DefaultValue="Type" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsModel" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="product" Type="String" />
            <asp:Parameter Name="range" Type="String" />
            <asp:Parameter Name="model" Type="String" />
            <asp:Parameter Name="capacity" Type="String" />
            <asp:Parameter Name="type" Type="String" />
            <asp:Parameter Name="status" Type="Boolean" DefaultValue="false" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.SaleOutBL" SelectMethod="getSaleOut"
        UpdateMethod="Update" DataObjectTypeName="LogicTier.Models.SaleOut">
        <SelectParameters>
            <asp:Parameter Name="Region" Type="String" />
            <asp:Parameter Name="ObjectId" Type="Int32" />
            <asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="city" Type="String" />
            <asp:Parameter Name="FromDate" Type="String" />
            <asp:Parameter Name="ToDate" Type="String" />
            <asp:Parameter Name="ParentId" Type="Int32" />
            <asp:Parameter Name="EmployeeId" Type="Int32" />
            <asp:Parameter Name="productId" Type="Int32" />
            <asp:Parameter Name="product" Type="String" />
            <asp:Parameter Name="range" Type="String" />
            <asp:Parameter Name="capacity" Type="String" />
            <asp:Parameter Name="type" Type="String" />
            <asp:Parameter Name="BlockStatus" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
            <asp:Parameter Name="Duplicate" Type="Int32" />
            <asp:Parameter Name="Ismonth" Type="Boolean" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEOutlets" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getByEmployee">
        <SelectParameters>
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="activeDate" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Kiểm soát bán hàng</h1>
    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server" OnInit="AddCommentFormLayout_Init">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Vùng"><dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region"
            onchange="cbCity.PerformCallback(this.value);" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tỉnh/TP"><dx:ASPxComboBox ID="cbCity" runat="server" ClientInstanceName="cbCity" DataSourceID="odsCity" TextField="City"
            ValueField="City" OnCallback="cbCity_Callback" onchange="outlets();" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đại lý"><dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId"
            ValueType="System.Int32" onchange="outlets();" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Cửa hàng"><dx:ASPxComboBox ID="cbOutlet" runat="server" ClientInstanceName="cbOutlet" DataSourceID="obsgetOutlet" TextField="ShopName"
            ValueField="ShopId" ValueType="System.Int32" OnCallback="cbOutlet_Callback" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Name="nhanvien" Caption="Nhân viên">
            <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32"
                OnInit="cbLearder_Init" onchange="cbEmployee.PerformCallback(this.value === '' ? 'null' : this.value);" />
            <dx:ASPxComboBox ID="cbEmployee" runat="server" ClientInstanceName="cbEmployee" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId"
                ValueType="System.Int32" OnCallback="cbEmployee_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Sản phẩm">
            <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" onchange="cbRange.PerformCallback(this.value);" />
            <dx:ASPxComboBox ID="cbRange" runat="server" ClientInstanceName="cbRange" DataSourceID="odsRange" TextField="Range" ValueField="Range"
                OnCallback="cbRange_Callback" onchange="cbCapacity.PerformCallback(this.value);" />
            <dx:ASPxComboBox ID="cbCapacity" runat="server" ClientInstanceName="cbCapacity" DataSourceID="odsCapacity" TextField="Capacity" ValueField="Capacity"
                OnCallback="cbCapacity_Callback" onchange="cbType.PerformCallback(this.value);" />
            <dx:ASPxComboBox ID="cbType" runat="server" ClientInstanceName="cbType" DataSourceID="odsType" TextField="Type" ValueField="Type"
                OnCallback="cbType_Callback" onchange="models();" />
            <dx:ASPxComboBox ID="cbModel" runat="server" ClientInstanceName="cbModel" DataSourceID="odsModel" TextField="Model" ValueField="ProductId"
                ValueType="System.Int32" OnCallback="cbModel_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Name="Duplicate" Caption="Trùng">
            <dx:ASPxRadioButtonList ID="radioButtonList" runat="server" RepeatDirection="Horizontal" SelectedIndex="2">
                <Items><dx:ListEditItem Text="Không trùng" Value="0" /><dx:ListEditItem Text="Trùng" Value="1" /><dx:ListEditItem Text="Tất cả" Value="-1" /></Items>
            </dx:ASPxRadioButtonList>
            <dx:ASPxCheckBox ID="chkDumplicate" runat="server" Text="Trùng trong tháng" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Xem">
            <dx:ASPxRadioButtonList ID="OptionRadioButtonList" runat="server" RepeatDirection="Horizontal">
                <Items><dx:ListEditItem Text="Chi tiết" Value="0" /></Items>
            </dx:ASPxRadioButtonList>
        </dx:LayoutItem>
    </dx:ASPxFormLayout>
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxButton ID="btImport" runat="server" Text="Import" AutoPostBack="false" OnClientClick="pcImport.Show();" />

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvSale" />
        <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Chọn tất cả" AutoPostBack="false" OnClientClick="gvSale.SelectRows();" />
        <dx:ASPxButton ID="btnSelectAllOnPage" runat="server" Text="Chọn trang" AutoPostBack="false" OnClientClick="gvSale.SelectRows();" />
        <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Bỏ chọn" AutoPostBack="false" OnClientClick="gvSale.UnselectRows();" />
        <dx:ASPxButton ID="btnConfirm" runat="server" Text="Xác nhận" AutoPostBack="false" OnClientClick="cp.PerformCallback('confirm');" />
        <dx:ASPxGridView ID="gvSale" runat="server" DataSourceID="odsSale" KeyFieldName="SaleId;EmployeeId;SaleDate;BlockStatus;ShopId;ProductId"
            ClientInstanceName="gvSale" OnLoad="gvSale_Load" OnRowDeleting="gvSale_RowDeleting" OnHtmlCommandCellPrepared="gvSale_HtmlCommandCellPrepared"
            OnHtmlRowPrepared="gvSale_HtmlRowPrepared" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="SaleId" Caption="ID" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="SaleDate" Caption="Ngày" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Region" Caption="Vùng" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="City" Caption="Tỉnh/TP" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="ObjectName" Caption="Đại lý" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="ShopCode" Caption="Mã CH" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="ParentName" Caption="Sup" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Mã NV" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Nhân viên" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Product" Caption="Sản phẩm" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Range" Caption="Dòng" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Capacity" Caption="Dung tích" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Type" Caption="Loại" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Color" Caption="Màu" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Quantity" Caption="Số lượng" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Price" Caption="Giá" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="TotalValue" Caption="Thành tiền" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="CusName" Caption="Khách hàng" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="CusPhone" Caption="Điện thoại" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="CussAdd" Caption="Địa chỉ" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="BlockStatus" Caption="Trạng thái" EditFormSettings-Visible="False" />
                <dx:GridViewDataTextColumn FieldName="Duplicate" Caption="Trùng" EditFormSettings-Visible="False" />
                <dx:GridViewCommandColumn VisibleIndex="24" ShowEditButton="true" ShowDeleteButton="true" />
                <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
            </Columns>
            <Templates>
                <EditForm>
                    Cửa hàng: <dx:ASPxComboBox ID="eCbxOutlets" runat="server" DataSourceID="odsEOutlets" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32"
                        OnInit="eCbxOutlets_Init" Value='<%# Bind("ShopId") %>' />
                    Model: <dx:ASPxComboBox ID="cbeModel" runat="server" DataSourceID="odsModel" TextField="Model" ValueField="ProductId" ValueType="System.Int32"
                        OnInit="cbeModel_Init" Value='<%# Bind("ProductId") %>' />
                    Màu: <dx:ASPxTextBox ID="eColor" runat="server" Text='<%# Bind("Color") %>' />
                    Số lượng: <dx:ASPxSpinEdit ID="eQuantity" runat="server" Text='<%# Bind("Quantity") %>' />
                    Giá: <dx:ASPxSpinEdit ID="ePrice" runat="server" Text='<%# Bind("Price") %>' />
                    Khách hàng: <dx:ASPxTextBox ID="eCusName" runat="server" Text='<%# Bind("CusName") %>' />
                    Điện thoại: <dx:ASPxTextBox ID="eCusPhone" runat="server" Text='<%# Bind("CusPhone") %>' />
                    Địa chỉ: <dx:ASPxTextBox ID="eCussAdd" runat="server" Text='<%# Bind("CussAdd") %>' />
                    <dx:ASPxGridViewTemplateReplacement ID="Update" runat="server" ReplacementType="EditFormUpdateButton" />
                    <dx:ASPxGridViewTemplateReplacement ID="Cancel" runat="server" ReplacementType="EditFormCancelButton" />
                </EditForm>
            </Templates>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" ClientInstanceName="pcImport" HeaderText="Import sell-out (C1 tháng, C2 năm, dữ liệu từ dòng 5)">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                <dx:LayoutItem runat="server" Caption="File">
                    <dx:ASPxUploadControl ID="UploadControl" runat="server" ClientInstanceName="UploadControl" OnFileUploadComplete="UploadControl_FileUploadComplete">
                        <ValidationSettings AllowedFileExtensions=".xlsx" />
                    </dx:ASPxUploadControl>
                </dx:LayoutItem>
            </dx:ASPxFormLayout>
            <dx:ASPxButton ID="btOK" runat="server" Text="Import" AutoPostBack="false" OnClientClick="UploadControl.Upload();" />
            <dx:ASPxButton ID="btCancel" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImport.Hide();" />
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
