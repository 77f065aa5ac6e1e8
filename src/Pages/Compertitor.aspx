<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Compertitor.aspx.cs" Inherits="WebApplication.Pages.CompertitorControl" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxPivotGrid" TagPrefix="dxpg" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Đối thủ</title></head>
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
    <asp:ObjectDataSource ID="odsCompertitor" runat="server" TypeName="LogicTier.Controllers.CompertitorBL" SelectMethod="getCompertitor">
        <SelectParameters>
            <asp:Parameter Name="Region" /><asp:Parameter Name="ObjectId" Type="Int32" /><asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="city" /><asp:Parameter Name="FromDate" /><asp:Parameter Name="ToDate" />
            <asp:Parameter Name="ParentId" Type="Int32" /><asp:Parameter Name="EmployeeId" Type="Int32" /><asp:Parameter Name="BlockStatus" Type="Int32" />
            <asp:Parameter Name="userName" /><asp:Parameter Name="reporttype" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEditemployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
            <asp:Parameter Name="deleted" Type="Int32" /><asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEOutlets" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByEmployee">
        <SelectParameters><asp:Parameter Name="empId" Type="Int32" /><asp:Parameter Name="activeDate" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsECcompertitor" runat="server" TypeName="LogicTier.Controllers.CompertitorBL" SelectMethod="getDisplay">
        <SelectParameters>
            <asp:ControlParameter Name="FromDate" ControlID="fFromDate" PropertyName="Text" />
            <asp:ControlParameter Name="ToDate" ControlID="fToDate" PropertyName="Text" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsBrand" runat="server" TypeName="LogicTier.Controllers.CompertitorBL" SelectMethod="getBrand" />

    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Vùng">
            <dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region" onchange="cbCity.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tỉnh/TP">
            <dx:ASPxComboBox ID="cbCity" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City" ClientInstanceName="cbCity" OnCallback="cbCity_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Dealer">
            <dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" onchange="cbOutlet.PerformCallback(this.value + ';');" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Cửa hàng">
            <dx:ASPxComboBox ID="cbOutlet" runat="server" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId" ClientInstanceName="cbOutlet" OnCallback="cbOutlet_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Leader">
            <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ClientInstanceName="cbLearder"
                OnInit="cbLearder_Init" OnCallback="cbLearder_Callback" onchange="cbEmployee.PerformCallback(this.value || 'null');" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="PC">
            <dx:ASPxComboBox ID="cbEmployee" runat="server" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId" ClientInstanceName="cbEmployee" OnCallback="cbEmployee_Callback" />
        </dx:LayoutItem>
        <dx:ASPxRadioButtonList ID="OptionRadioButtonList" runat="server" SelectedIndex="0"><Items><dx:ListEditItem Text="Bảng" Value="grid" /><dx:ListEditItem Text="Pivot" Value="pivot" /></Items></dx:ASPxRadioButtonList>
        <dx:ASPxRadioButtonList ID="radioButtonList" runat="server" SelectedIndex="0"><Items><dx:ListEditItem Text="Giá" Value="Price" /><dx:ListEditItem Text="Trưng bày" Value="Display" /></Items></dx:ASPxRadioButtonList>
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    </dx:ASPxFormLayout>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
            <dx:TabPage runat="server" Text="Dữ liệu">
                <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
                <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvCompertitor" />
                <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Chọn tất cả" AutoPostBack="false" OnClientClick="gvCompertitor.PerformCallback('SELECTALL');" />
                <dx:ASPxButton ID="btnSelectAllOnPage" runat="server" Text="Chọn trang này" AutoPostBack="false" OnClientClick="gvCompertitor.SelectRows();" />
                <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Bỏ chọn" AutoPostBack="false" OnClientClick="gvCompertitor.UnselectRows();" />
                <dx:ASPxButton ID="btnConfirm" runat="server" Text="Xác nhận" AutoPostBack="false" OnClientClick="cp.PerformCallback('confirm');" />
                <dx:ASPxGridView ID="gvCompertitor" runat="server" DataSourceID="odsCompertitor" KeyFieldName="CompertitorId" ClientInstanceName="gvCompertitor" SettingsPager-PageSize="50"
                    OnLoad="gvCompertitor_Load" OnRowDeleting="gvCompertitor_RowDeleting" OnRowUpdating="gvCompertitor_RowUpdating" OnRowInserting="gvCompertitor_RowInserting"
                    OnHtmlCommandCellPrepared="gvCompertitor_HtmlCommandCellPrepared">
                    <Columns>
                        <dx:GridViewCommandColumn ShowSelectCheckbox="true" VisibleIndex="0" />
                        <dx:GridViewDataDateColumn FieldName="ReportDate" Caption="Ngày">
                            <EditItemTemplate><dx:ASPxDateEdit ID="txtReportDate" runat="server" Value='<%# Bind("ReportDate") %>' /></EditItemTemplate>
                        </dx:GridViewDataDateColumn>
                        <dx:GridViewDataTextColumn FieldName="Region" Caption="Vùng" EditFormSettings-Visible="False" />
                        <dx:GridViewDataTextColumn FieldName="Account" Caption="Dealer" EditFormSettings-Visible="False" />
                        <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng">
                            <EditItemTemplate><dx:ASPxComboBox ID="eCbxOutlets" runat="server" DataSourceID="odsEOutlets" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" OnInit="eCbxOutlets_Init" /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="PC">
                            <EditItemTemplate><dx:ASPxComboBox ID="cbeditEmployee" runat="server" DataSourceID="odsEditemployee" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" OnInit="cbeditEmployee_Init" /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="Brand" Caption="Đối thủ">
                            <EditItemTemplate><dx:ASPxComboBox ID="eBrand" runat="server" DataSourceID="odsBrand" TextField="Brand" ValueField="Brand" Value='<%# Bind("Brand") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="Product" Caption="Sản phẩm">
                            <EditItemTemplate><dx:ASPxTextBox ID="eProduct" runat="server" Text='<%# Bind("Product") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" EditFormSettings-Visible="False" />
                        <dx:GridViewDataTextColumn FieldName="Type" Caption="Loại" EditFormSettings-Visible="False" />
                        <dx:GridViewDataTextColumn FieldName="Quantity" Caption="Số lượng / Giá">
                            <EditItemTemplate><dx:ASPxSpinEdit ID="txQuantity" runat="server" Value='<%# Bind("Quantity") %>' /></EditItemTemplate>
                        </dx:GridViewDataTextColumn>
                        <dx:GridViewCommandColumn ShowNewButtonInHeader="true" ShowEditButton="true" ShowDeleteButton="true" VisibleIndex="10" />
                    </Columns>
                </dx:ASPxGridView>
            </dx:TabPage>
            <dx:TabPage runat="server" Text="Pivot">
                <dxpg:ASPxPivotGrid ID="gvSale" runat="server" DataSourceID="odsECcompertitor" OnLoad="gvSale_Load" OnCustomFieldSort="gvSale_CustomFieldSort">
                    <Fields>
                        <dxpg:PivotGridField ID="fieldRegion" FieldName="Region" Caption="Vùng" Area="RowArea" AreaIndex="0" />
                        <dxpg:PivotGridField ID="fieldAccount" FieldName="Account" Caption="Dealer" Area="RowArea" AreaIndex="1" />
                        <dxpg:PivotGridField ID="fieldShopName" FieldName="ShopName" Caption="Cửa hàng" Area="RowArea" AreaIndex="2" />
                        <dxpg:PivotGridField ID="fieldProduct" FieldName="Product" Caption="Sản phẩm" Area="ColumnArea" AreaIndex="0" SortMode="Custom" />
                        <dxpg:PivotGridField ID="fieldReportDate" FieldName="ReportDate" Caption="Ngày" Area="FilterArea" AreaIndex="0" />
                        <dxpg:PivotGridField ID="fieldQuantity" FieldName="Quantity" Caption="Số lượng" Area="DataArea" AreaIndex="0" SummaryType="Sum" />
                    </Fields>
                </dxpg:ASPxPivotGrid>
            </dx:TabPage>
        </dx:ASPxPageControl>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
