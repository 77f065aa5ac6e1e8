<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Outlets.aspx.cs" Inherits="WebApplication.Pages.Outlets" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxPivotGrid" TagPrefix="dxpg" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Outlets</title>
<script type="text/javascript">
    // Adds the chosen PC with its start date to lbChoosen (saved by the PC grid's Update).
    function addPC(b) {
        var f = b.parentNode, pc = f.querySelector('select[name$="$cbPC"]'), d = f.querySelector('input[name$="$dPC"]');
        if (!pc || pc.value === '' || !d || d.value === '') { alert('Chọn PC và ngày'); return; }
        lbChoosen.AddItem(pc.options[pc.selectedIndex].text + ';;' + d.value, pc.value); // code;name;date, the date is read
    }
</script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsregion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsCity" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getCity">
        <SelectParameters><asp:Parameter Name="region" Type="String" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsAcc" runat="server" TypeName="LogicTier.Controllers.AccountBL" SelectMethod="getList" />
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsObject" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonthDelete" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsOutlets" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletWithReference"
        InsertMethod="Insert" UpdateMethod="Update" DataObjectTypeName="LogicTier.Models.Outlet">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="objectId" Type="Int32" />
            <asp:Parameter Name="region" Type="String" />
            <asp:Parameter Name="shopCode" Type="String" />
            <asp:Parameter Name="shopName" Type="String" />
            <asp:Parameter Name="Isdelete" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEmpShop" runat="server" TypeName="LogicTier.Controllers.EmployeeByShopBL" SelectMethod="getByShop">
        <SelectParameters><asp:SessionParameter Name="shopId" SessionField="shopid" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsChosen" runat="server" TypeName="LogicTier.Controllers.EmployeeByShopBL" SelectMethod="getChosen">
        <SelectParameters><asp:Parameter Name="shopId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsPC" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="empCode" Type="String" />
            <asp:Parameter Name="pos" Type="String" DefaultValue="PC" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="emplName" Type="String" />
            <asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odstarget" runat="server" TypeName="LogicTier.Controllers.TargetForOutletBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="shopCode" Type="String" />
            <asp:Parameter Name="ActiveMonth" Type="Int32" />
            <asp:Parameter Name="ActiveYear" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odstargetAmt" runat="server" TypeName="LogicTier.Controllers.TargetForOutletBL" SelectMethod="getListAmt">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="shopCode" Type="String" />
            <asp:Parameter Name="ActiveMonth" Type="Int32" />
            <asp:Parameter Name="ActiveYear" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Cửa hàng</h1>
    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Khách hàng"><dx:ASPxComboBox ID="cbAcc" runat="server" DataSourceID="odsAcc" TextField="AccountName" ValueField="AccountId" ValueType="System.Int32" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Vùng"><dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsregion" TextField="Region" ValueField="Region" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đại lý"><dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" ValueType="System.Int32" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Mã CH"><dx:ASPxButtonEdit ID="ShopCode" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tên CH"><dx:ASPxButtonEdit ID="ShopName" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tháng"><dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Trạng thái">
            <dx:ASPxRadioButtonList ID="rbStatusF" runat="server" RepeatDirection="Horizontal">
                <Items><dx:ListEditItem Text="Tất cả" Value="" /><dx:ListEditItem Text="Đang hoạt động" Value="0" /><dx:ListEditItem Text="Ngưng hoạt động" Value="1" /></Items>
            </dx:ASPxRadioButtonList>
        </dx:LayoutItem>
    </dx:ASPxFormLayout>
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxButton ID="btImport" runat="server" Text="Import shop tháng" AutoPostBack="false" OnClientClick="pcImport.Show();" />
    <dx:ASPxButton ID="ASPxButton5" runat="server" Text="Import target sản phẩm" AutoPostBack="false" OnClientClick="pcImport2.Show();" />
    <dx:ASPxButton ID="ASPxButton7" runat="server" Text="Import thông tin shop" AutoPostBack="false" OnClientClick="pcImport3.Show();" />
    <dx:ASPxButton ID="ASPxButton12" runat="server" Text="Import dealer" AutoPostBack="false" OnClientClick="pcImportDealer.Show();" />
    <dx:ASPxButton ID="ASPxButton4" runat="server" Text="Xóa dữ liệu tháng" AutoPostBack="false" OnClientClick="pcDelete.Show();" />
    <a id="link1" runat="server" href="~/Pages/DownTemp.aspx?type=target">Mẫu target</a>
    <a id="link2" runat="server" href="~/Pages/DownTemp.aspx?type=outlet">Mẫu thông tin shop</a>
    <a id="link3" runat="server" href="~/Pages/DownTemp.aspx?type=DealerInfo">Mẫu dealer</a>
    <a id="link4" runat="server" href="~/Content/template/template_target.xlsx">Mẫu target (trống)</a>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
            <dx:TabPage runat="server" Text="Cửa hàng">
                <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
                <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvOutlet" />
                Mã CH tiếp theo: <asp:Label ID="lbcode" runat="server" />
                <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Chọn tất cả" AutoPostBack="false" OnClientClick="gvOutlet.SelectRows();" />
                <dx:ASPxButton ID="btnSelectAllOnPage" runat="server" Text="Chọn trang" AutoPostBack="false" OnClientClick="gvOutlet.SelectRows();" />
                <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Bỏ chọn" AutoPostBack="false" OnClientClick="gvOutlet.UnselectRows();" />
                <dx:ASPxGridView ID="gvOutlet" runat="server" DataSourceID="odsOutlets" KeyFieldName="ShopId" ClientInstanceName="gvOutlet"
                    OnLoad="gvOutlet_Load" OnRowInserting="gvOutlet_RowInserting" OnRowUpdating="gvOutlet_RowUpdating" OnRowDeleting="gvOutlet_RowDeleting"
                    SettingsPager-PageSize="20">
                    <Columns>
                        <dx:GridViewCommandColumn ShowSelectCheckbox="true" ShowNewButtonInHeader="true" ShowEditButton="true" ShowDeleteButton="true" />
                        <dx:GridViewDataTextColumn FieldName="ShopCode" Caption="Mã CH">
                            <EditItemTemplate><dx:ASPxTextBox ID="eShopCode" runat="server" Text='<%# Bind("ShopCode") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Tên CH" />
                        <dx:GridViewDataTextColumn FieldName="Account" Name="Account" Caption="Đại lý">
                            <EditItemTemplate><dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsObject" TextField="ObjectName" ValueField="ObjectId" ValueType="System.Int32" Value='<%# Eval("ObjectId") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="Region" Caption="Vùng">
                            <EditItemTemplate><dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsregion" TextField="Region" ValueField="Region" Value='<%# Eval("Region") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="City" Caption="Tỉnh/TP">
                            <EditItemTemplate><dx:ASPxComboBox ID="cbCitedit" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City" Value='<%# Eval("City") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="District" Caption="Quận/Huyện" />
                        <dx:GridViewDataTextColumn FieldName="Address" Caption="Địa chỉ">
                            <EditItemTemplate><dx:ASPxTextBox ID="eAddress" runat="server" Text='<%# Eval("Address") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="Latitude" Caption="Latitude">
                            <EditItemTemplate><dx:ASPxTextBox ID="eLat" runat="server" Text='<%# Eval("Latitude") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="Longitude" Caption="Longitude">
                            <EditItemTemplate><dx:ASPxTextBox ID="eLng" runat="server" Text='<%# Eval("Longitude") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="StatusName" Caption="Trạng thái" ReadOnly="true">
                            <EditFormSettings Visible="False" />
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="IsDelete" Name="cbStatus" Caption="Trạng thái" Visible="false">
                            <EditItemTemplate>
                                <dx:ASPxComboBox ID="cbStatus" runat="server" Value='<%# Eval("IsDelete") ?? 0 %>'>
                                    <Items><dx:ListEditItem Text="Đang hoạt động" Value="0" /><dx:ListEditItem Text="Ngưng hoạt động" Value="1" /></Items>
                                </dx:ASPxComboBox>
                            </EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="ShopNotice" Name="eNotice" Caption="Ghi chú">
                            <EditItemTemplate><dx:ASPxTextBox ID="eNotice" runat="server" Text='<%# Eval("ShopNotice") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataDateColumn FieldName="FromDate" Name="fDate" Caption="Từ ngày">
                            <EditItemTemplate><dx:ASPxDateEdit ID="fDate" runat="server" Value='<%# Eval("FromDate") %>' /></EditItemTemplate>
                        </dx:GridViewDataDateColumn>
                        <dx:GridViewDataDateColumn FieldName="ToDate" Name="tDate" Caption="Đến ngày">
                            <EditItemTemplate><dx:ASPxDateEdit ID="tDate" runat="server" Value='<%# Eval("ToDate") %>' /></EditItemTemplate>
                        </dx:GridViewDataDateColumn>
                        <dx:GridViewDataBinaryImageColumn FieldName="Pic" Caption="Hình" Visible="false">
                            <EditItemTemplate><dx:ASPxBinaryImage ID="ASPxBinaryImage1" runat="server" EditingSettings-Enabled="true" StoreContentBytesInViewState="true" Value='<%# Eval("Pic") %>' /></EditItemTemplate>
                        </dx:GridViewDataBinaryImageColumn>
                    </Columns>
                    <Templates>
                        <EditForm>
                            <dx:ASPxGridViewTemplateReplacement ID="Editors" runat="server" ReplacementType="EditFormEditors" />
                            <dx:ASPxGridViewTemplateReplacement ID="Update" runat="server" ReplacementType="EditFormUpdateButton" />
                            <dx:ASPxGridViewTemplateReplacement ID="Cancel" runat="server" ReplacementType="EditFormCancelButton" />
                            <h4>PC của cửa hàng</h4>
                            <dx:ASPxGridView ID="gvEmployee" runat="server" DataSourceID="odsEmpShop" KeyFieldName="ShopId;EmployeeId;ActiveDate"
                                OnBeforePerformDataSelect="gvEmployee_BeforePerformDataSelect" OnLoad="gvEmployee_Load"
                                OnRowInserting="gvEmployee_RowInserting" OnRowDeleting="gvEmployee_RowDeleting" SettingsPager-Mode="ShowAllRecords">
                                <Columns>
                                    <dx:GridViewCommandColumn ShowNewButtonInHeader="true" ShowDeleteButton="true" />
                                    <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Mã NV"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                                    <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Tên NV"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                                    <dx:GridViewDataTextColumn FieldName="Position" Caption="Chức vụ"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                                    <dx:GridViewDataDateColumn FieldName="ActiveDate" Caption="Từ ngày"><EditFormSettings Visible="False" /></dx:GridViewDataDateColumn>
                                </Columns>
                                <Templates>
                                    <EditForm>
                                        PC: <dx:ASPxComboBox ID="cbPC" runat="server" DataSourceID="odsPC" TextField="EmployeeCode" ValueField="EmployeeId" ValueType="System.Int32" />
                                        Từ ngày: <dx:ASPxDateEdit ID="dPC" runat="server" />
                                        <input type="button" value="Thêm" onclick="addPC(this);" />
                                        <dx:ASPxListBox ID="lbChoosen" runat="server" ClientInstanceName="lbChoosen" SelectionMode="Multiple" EnableSynchronization="True"
                                            DataSourceID="odsChosen" TextField="DisplayText" ValueField="EmployeeId" ValueType="System.Int32" OnInit="lbChoosen_Init" />
                                        <dx:ASPxGridViewTemplateReplacement ID="Update" runat="server" ReplacementType="EditFormUpdateButton" />
                                        <dx:ASPxGridViewTemplateReplacement ID="Cancel" runat="server" ReplacementType="EditFormCancelButton" />
                                    </EditForm>
                                </Templates>
                            </dx:ASPxGridView>
                        </EditForm>
                    </Templates>
                </dx:ASPxGridView>
            </dx:TabPage>
            <dx:TabPage runat="server" Text="Target số lượng">
                <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Xuất template target" AutoPostBack="false" OnClientClick="excel1.PerformCallback('export');" />
                <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="excel1" OnCallback="ImageExcelCallbackPanel_Callback">
                    <dx:PanelContent ID="PanelContent1" runat="server"><asp:HyperLink ID="hplexcel" runat="server" Visible="false" /></dx:PanelContent>
                </dx:ASPxCallbackPanel>
                <dxpg:ASPxPivotGrid ID="gvtargetshop" runat="server" DataSourceID="odstarget" OnCustomFieldSort="gvtargetshop_CustomFieldSort">
                    <Fields>
                        <dxpg:PivotGridField ID="fieldShopCode" FieldName="ShopCode" Caption="Mã CH" Area="RowArea" AreaIndex="0" />
                        <dxpg:PivotGridField ID="fieldShopName" FieldName="ShopName" Caption="Tên CH" Area="RowArea" AreaIndex="1" />
                        <dxpg:PivotGridField ID="fieldProduct" FieldName="Product" Caption="Sản phẩm" Area="ColumnArea" AreaIndex="0" SortMode="Custom" />
                        <dxpg:PivotGridField ID="fieldRange" FieldName="Range" Caption="Range" Area="ColumnArea" AreaIndex="1" SortMode="Custom" />
                        <dxpg:PivotGridField ID="fieldTarget" FieldName="targetamount" Caption="Target" Area="DataArea" AreaIndex="0" SummaryType="Sum" />
                    </Fields>
                </dxpg:ASPxPivotGrid>
            </dx:TabPage>
            <dx:TabPage runat="server" Text="Target doanh số">
                <dx:ASPxButton ID="ASPxButton6" runat="server" Text="Xuất template target" AutoPostBack="false" OnClientClick="excel2.PerformCallback('export');" />
                <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel2" runat="server" ClientInstanceName="excel2" OnCallback="ImageExcelCallbackPanel2_Callback">
                    <dx:PanelContent ID="PanelContent3" runat="server"><asp:HyperLink ID="hplexcel2" runat="server" Visible="false" /></dx:PanelContent>
                </dx:ASPxCallbackPanel>
                <dxpg:ASPxPivotGrid ID="gvtargetshopAmt" runat="server" DataSourceID="odstargetAmt">
                    <Fields>
                        <dxpg:PivotGridField ID="fieldShopCodeAmt" FieldName="ShopCode" Caption="Mã CH" Area="RowArea" AreaIndex="0" />
                        <dxpg:PivotGridField ID="fieldShopNameAmt" FieldName="ShopName" Caption="Tên CH" Area="RowArea" AreaIndex="1" />
                        <dxpg:PivotGridField ID="fieldProductAmt" FieldName="Product" Caption="Sản phẩm" Area="ColumnArea" AreaIndex="0" />
                        <dxpg:PivotGridField ID="fieldRangeAmt" FieldName="Range" Caption="Range" Area="ColumnArea" AreaIndex="1" />
                        <dxpg:PivotGridField ID="fieldTargetAmt" FieldName="targetamount" Caption="Target" Area="DataArea" AreaIndex="0" SummaryType="Sum" />
                    </Fields>
                </dxpg:ASPxPivotGrid>
            </dx:TabPage>
        </dx:ASPxPageControl>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Import shop tháng" ClientInstanceName="pcImport">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                <dx:LayoutItem runat="server" Caption="File (tháng C1, năm C2, mã CH cột 2 từ dòng 5)">
                    <dx:ASPxUploadControl ID="UploadControl" runat="server" OnFileUploadComplete="UploadControl_FileUploadComplete">
                        <ValidationSettings AllowedFileExtensions=".xls, .xlsx" MaxFileSize="20971520" />
                    </dx:ASPxUploadControl>
                </dx:LayoutItem>
            </dx:ASPxFormLayout>
            <dx:ASPxButton ID="btOK" runat="server" Text="Import" />
            <dx:ASPxButton ID="btCancel" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImport.Hide();" />
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
    <dx:ASPxPopupControl ID="pcImport2" runat="server" HeaderText="Import target sản phẩm" ClientInstanceName="pcImport2">
        <dx:ASPxPanel ID="ASPxPanel2" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout3" runat="server">
                <dx:LayoutItem runat="server" Caption="File (tháng C1, năm C2; từ dòng 5: cột 2 mã CH, 4 sản phẩm, 5 range, 6 số lượng, 7 doanh số)">
                    <dx:ASPxUploadControl ID="ASPxUploadControl1" runat="server" OnFileUploadComplete="UploadControl2_FileUploadComplete">
                        <ValidationSettings AllowedFileExtensions=".xls, .xlsx" MaxFileSize="20971520" />
                    </dx:ASPxUploadControl>
                </dx:LayoutItem>
            </dx:ASPxFormLayout>
            <dx:ASPxButton ID="ASPxButton8" runat="server" Text="Import" />
            <dx:ASPxButton ID="ASPxButton9" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImport2.Hide();" />
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
    <dx:ASPxPopupControl ID="pcImport3" runat="server" HeaderText="Import thông tin shop" ClientInstanceName="pcImport3">
        <dx:ASPxPanel ID="ASPxPanel3" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout4" runat="server">
                <dx:LayoutItem runat="server" Caption="File (từ dòng 11)">
                    <dx:ASPxUploadControl ID="ASPxUploadControl2" runat="server" OnFileUploadComplete="UploadControl3_FileUploadComplete">
                        <ValidationSettings AllowedFileExtensions=".xls, .xlsx" MaxFileSize="20971520" />
                    </dx:ASPxUploadControl>
                </dx:LayoutItem>
            </dx:ASPxFormLayout>
            <dx:ASPxButton ID="ASPxButton10" runat="server" Text="Import" />
            <dx:ASPxButton ID="ASPxButton11" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImport3.Hide();" />
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
    <dx:ASPxPopupControl ID="pcImportDealer" runat="server" HeaderText="Import dealer" ClientInstanceName="pcImportDealer">
        <dx:ASPxPanel ID="ASPxPanel4" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout5" runat="server">
                <dx:LayoutItem runat="server" Caption="File (sheet Import: tháng C1, năm C2, mã CH cột 2 từ dòng 5)">
                    <dx:ASPxUploadControl ID="UploadDealer" runat="server" OnFileUploadComplete="UploadDealer_FileUploadComplete">
                        <ValidationSettings AllowedFileExtensions=".xls, .xlsx" MaxFileSize="20971520" />
                    </dx:ASPxUploadControl>
                </dx:LayoutItem>
            </dx:ASPxFormLayout>
            <dx:ASPxButton ID="ASPxButton13" runat="server" Text="Import" />
            <dx:ASPxButton ID="ASPxButton14" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImportDealer.Hide();" />
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
    <dx:ASPxPopupControl ID="pcDelete" runat="server" HeaderText="Xóa dữ liệu tháng" ClientInstanceName="pcDelete">
        <dx:ASPxPanel ID="ASPxPanel1" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout2" runat="server">
                <dx:LayoutItem runat="server" Caption="Tháng"><dx:ASPxComboBox ID="cbMonthDelete" runat="server" DataSourceID="odsMonthDelete" TextField="MonthName" ValueField="IdSelected" /></dx:LayoutItem>
                <dx:LayoutItem runat="server" Caption="Dữ liệu">
                    <dx:ASPxComboBox ID="cbDelete" runat="server">
                        <Items><dx:ListEditItem Text="Shop tháng" Value="1" /><dx:ListEditItem Text="Target sản phẩm" Value="2" /></Items>
                    </dx:ASPxComboBox>
                </dx:LayoutItem>
            </dx:ASPxFormLayout>
            <dx:ASPxButton ID="ASPxButton2" runat="server" Text="Xóa" AutoPostBack="false" OnClientClick="cp.PerformCallback('delete');" />
            <dx:ASPxButton ID="ASPxButton3" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcDelete.Hide();" />
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
