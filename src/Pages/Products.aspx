<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Products.aspx.cs" Inherits="WebApplication.Pages.Products" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sản phẩm</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Sản phẩm">
            <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" onchange="cbRange.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Range">
            <dx:ASPxComboBox ID="cbRange" runat="server" DataSourceID="odsRange" TextField="Range" ValueField="Range" ClientInstanceName="cbRange" OnCallback="cbRange_Callback" onchange="cbCapacity.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Capacity">
            <dx:ASPxComboBox ID="cbCapacity" runat="server" DataSourceID="odsCapacity" TextField="Capacity" ValueField="Capacity" ClientInstanceName="cbCapacity" OnCallback="cbCapacity_Callback" onchange="cbType.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Type">
            <dx:ASPxComboBox ID="cbType" runat="server" DataSourceID="odsType" TextField="Type" ValueField="Type" ClientInstanceName="cbType" OnCallback="cbType_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Model"><dx:ASPxButtonEdit ID="txModel" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Ngưng"><dx:ASPxCheckBox ID="chkfilter" runat="server" /></dx:LayoutItem>
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
        <dx:ASPxButton ID="btnopen" runat="server" Text="Import giá" AutoPostBack="false" OnClientClick="pcImport.Show();" />
        <a id="link1" runat="server" href="DownTemp.aspx?type=listprice">Tải mẫu giá</a>
    </dx:ASPxFormLayout>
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
    <asp:ObjectDataSource ID="odsrangeedit" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Product" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="Range" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsCapacityedit" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Range" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="Capacity" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odstypedit" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Capacity" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="Type" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProductList" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="product" /><asp:Parameter Name="range" /><asp:Parameter Name="model" />
            <asp:Parameter Name="capacity" /><asp:Parameter Name="type" /><asp:Parameter Name="status" Type="Boolean" DefaultValue="False" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProductPrice" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getPriceByProduct">
        <SelectParameters><asp:Parameter Name="ProductId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvProduct" />
        <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Chọn tất cả" AutoPostBack="false" OnClientClick="gvProduct.PerformCallback('SELECTALL');" />
        <dx:ASPxButton ID="btnSelectAllOnPage" runat="server" Text="Chọn trang này" AutoPostBack="false" OnClientClick="gvProduct.SelectRows();" />
        <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Bỏ chọn" AutoPostBack="false" OnClientClick="gvProduct.UnselectRows();" />
        <dx:ASPxGridView ID="gvProduct" runat="server" DataSourceID="odsProductList" KeyFieldName="ProductId" ClientInstanceName="gvProduct" SettingsPager-PageSize="20"
            OnLoad="gvProduct_Load" OnRowInserting="gvProduct_RowInserting" OnRowUpdating="gvProduct_RowUpdating" OnRowDeleting="gvProduct_RowDeleting"
            OnCellEditorInitialize="gvProduct_CellEditorInitialize">
            <Columns>
                <dx:GridViewCommandColumn ShowNewButtonInHeader="true" ShowEditButton="true" ShowDeleteButton="true" ShowSelectCheckbox="true" />
                <dx:GridViewDataTextColumn FieldName="Product" Caption="Sản phẩm">
                    <EditItemTemplate><dx:ASPxComboBox ID="cbProductedit" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" DropDownStyle="DropDown"
                        Value='<%# Bind("Product") %>' onchange="cbRangeedit.PerformCallback(this.value);" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model">
                    <EditItemTemplate><dx:ASPxTextBox ID="txtModel" runat="server" Text='<%# Bind("Model") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Range" Caption="Range">
                    <EditItemTemplate><dx:ASPxComboBox ID="cbRangeedit" runat="server" DataSourceID="odsrangeedit" TextField="Range" ValueField="Range" DropDownStyle="DropDown"
                        ClientInstanceName="cbRangeedit" OnCallback="cbRangeedit_Callback" Value='<%# Bind("Range") %>' onchange="cboCapacityedit.PerformCallback(this.value);" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Capacity" Caption="Capacity">
                    <EditItemTemplate><dx:ASPxComboBox ID="cboCapacityedit" runat="server" DataSourceID="odsCapacityedit" TextField="Capacity" ValueField="Capacity" DropDownStyle="DropDown"
                        ClientInstanceName="cboCapacityedit" OnCallback="cboCapacity_Callback" Value='<%# Bind("Capacity") %>' onchange="cbtypeedit.PerformCallback(this.value);" /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Type" Caption="Type">
                    <EditItemTemplate><dx:ASPxComboBox ID="cbtypeedit" runat="server" DataSourceID="odstypedit" TextField="Type" ValueField="Type" DropDownStyle="DropDown"
                        ClientInstanceName="cbtypeedit" OnCallback="cbtype_Callback1" Value='<%# Bind("Type") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Description" Caption="Mô tả">
                    <EditItemTemplate><dx:ASPxMemo ID="txtDescription" runat="server" Rows="2" Text='<%# Bind("Description") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataCheckColumn FieldName="Deleted" Caption="Ngưng">
                    <EditItemTemplate><dx:ASPxCheckBox ID="chkDeleted" runat="server" Checked='<%# Bind("Deleted") %>' /></EditItemTemplate>
                </dx:GridViewDataCheckColumn>
                <dx:GridViewDataCheckColumn FieldName="IsNew" Caption="Mới">
                    <EditItemTemplate><dx:ASPxCheckBox ID="chkIsNew" runat="server" Checked='<%# Bind("IsNew") %>' /></EditItemTemplate>
                </dx:GridViewDataCheckColumn>
                <dx:GridViewDataTextColumn FieldName="RangeSellout" Caption="Range Sellout">
                    <EditItemTemplate><dx:ASPxTextBox ID="txtRangeSellout" runat="server" Text='<%# Bind("RangeSellout") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="RangeDisplay" Caption="Range Display">
                    <EditItemTemplate><dx:ASPxTextBox ID="txtRangeDisplay" runat="server" Text='<%# Bind("RangeDisplay") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="GroupRange" Caption="Group Range">
                    <EditItemTemplate><dx:ASPxTextBox ID="txtGroupRange" runat="server" Text='<%# Bind("GroupRange") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Import giá niêm yết" ClientInstanceName="pcImport">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                <dx:LayoutItem runat="server" Caption="File (sheet ListPrice)">
                    <dx:ASPxUploadControl ID="uploadPrice" runat="server" OnFileUploadComplete="UploadControl_FileUploadComplete">
                        <ValidationSettings AllowedFileExtensions=".xls, .xlsx" MaxFileSize="20971520" />
                    </dx:ASPxUploadControl>
                </dx:LayoutItem>
                <dx:ASPxButton ID="btOK" runat="server" Text="Import" />
                <dx:ASPxButton ID="btCancel" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImport.Hide();" />
            </dx:ASPxFormLayout>
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
