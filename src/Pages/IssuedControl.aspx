<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="IssuedControl.aspx.cs" Inherits="WebApplication.Pages.IssuedControl" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sự cố cửa hàng</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsRegion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsCity" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getField">
        <SelectParameters>
            <asp:Parameter Name="fieldName" Type="String" DefaultValue="Region" />
            <asp:Parameter Name="fieldValue" Type="String" />
            <asp:Parameter Name="fieldDisplay" Type="String" DefaultValue="City" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.AccountBL" SelectMethod="getList" />
    <asp:ObjectDataSource ID="obsgetOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByUser">
        <SelectParameters>
            <asp:Parameter Name="EmployeeId" Type="Int32" />
            <asp:Parameter Name="region" Type="String" />
            <asp:Parameter Name="city" Type="String" />
            <asp:Parameter Name="objectId" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEOutlets" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getFull" />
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
    <asp:ObjectDataSource ID="odsissueState" runat="server" TypeName="LogicTier.Controllers.IssuedBL" SelectMethod="getState" />
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.IssuedBL" SelectMethod="getIssued">
        <SelectParameters>
            <asp:Parameter Name="Id" Type="String" />
            <asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="FromDate" Type="String" />
            <asp:Parameter Name="ToDate" Type="String" />
            <asp:Parameter Name="userName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsbyImg" runat="server" TypeName="LogicTier.Controllers.IssuedBL" SelectMethod="getImages">
        <SelectParameters>
            <asp:Parameter Name="userName" Type="String" />
            <asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="EmployeeId" Type="Int32" />
            <asp:Parameter Name="issuedId" Type="Int32" />
            <asp:Parameter Name="FromDate" Type="String" />
            <asp:Parameter Name="ToDate" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Sự cố cửa hàng</h1>
    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Vùng">
            <dx:ASPxComboBox ID="cbRegion" runat="server" ClientInstanceName="cbRegion" DataSourceID="odsRegion" TextField="Region" ValueField="Region"
                onchange="cbCity.PerformCallback(this.value); cbOutlet.PerformCallback((this.value || 'null') + ';null;null');" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tỉnh/TP"><dx:ASPxComboBox ID="cbCity" runat="server" ClientInstanceName="cbCity" DataSourceID="odsCity" TextField="City" ValueField="City" OnCallback="cbCity_Callback" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Khách hàng"><dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="AccountName" ValueField="AccountId" ValueType="System.Int32" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Cửa hàng"><dx:ASPxComboBox ID="cbOutlet" runat="server" ClientInstanceName="cbOutlet" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" OnCallback="cbOutlet_Callback" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tùy chọn">
            <dx:ASPxRadioButtonList ID="OptionRadioButtonList" runat="server" RepeatDirection="Horizontal">
                <Items><dx:ListEditItem Text="Tất cả" Value="0" /></Items>
            </dx:ASPxRadioButtonList>
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Giám sát">
            <dx:ASPxComboBox ID="cbLearder" runat="server" ClientInstanceName="cbLearder" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId"
                ValueType="System.Int32" OnInit="cbLearder_Init" OnCallback="cbLearder_Callback" onchange="cbEmployee.PerformCallback(this.value || 'null');" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Nhân viên"><dx:ASPxComboBox ID="cbEmployee" runat="server" ClientInstanceName="cbEmployee" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" OnCallback="cbEmployee_Callback" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Trạng thái"><dx:ASPxComboBox ID="cbIssuedState" runat="server" DataSourceID="odsissueState" TextField="StateName" ValueField="IssueId" ValueType="System.Int32" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Sản phẩm">
            <dx:ASPxComboBox ID="cboProduct" runat="server">
                <Items>
                    <dx:ListEditItem Text="Kệ trưng bày" Value="Kệ trưng bày" />
                    <dx:ListEditItem Text="Tủ trưng bày" Value="Tủ trưng bày" />
                    <dx:ListEditItem Text="Đèn" Value="Đèn" />
                    <dx:ListEditItem Text="POSM" Value="POSM" />
                </Items>
            </dx:ASPxComboBox>
        </dx:LayoutItem>
    </dx:ASPxFormLayout>
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvSale" />
        <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Chọn tất cả" AutoPostBack="false" OnClientClick="gvSale.SelectRows();" />
        <dx:ASPxButton ID="btnSelectAllOnPage" runat="server" Text="Chọn trang" AutoPostBack="false" OnClientClick="gvSale.SelectRows();" />
        <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Bỏ chọn" AutoPostBack="false" OnClientClick="gvSale.UnselectRows();" />
        <dx:ASPxGridView ID="gvSale" runat="server" ClientInstanceName="gvSale" DataSourceID="odsSale" KeyFieldName="ShopId;EmployeeId;ReportDate;IssueId"
            OnLoad="gvSale_Load" OnRowUpdating="gvSale_RowUpdating" OnRowDeleting="gvSale_RowDeleting" SettingsPager-PageSize="50" SettingsDetail-ShowDetailRow="true">
            <Columns>
                <dx:GridViewCommandColumn ShowEditButton="true" ShowDeleteButton="true" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" ReadOnly="true"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Nhân viên" ReadOnly="true"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                <dx:GridViewDataDateColumn FieldName="ReportDate" Caption="Ngày" ReadOnly="true"><EditFormSettings Visible="False" /></dx:GridViewDataDateColumn>
                <dx:GridViewDataTextColumn FieldName="Product" Caption="Sản phẩm" ReadOnly="true"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="IssueName" Caption="Sự cố" ReadOnly="true"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="StateName" Caption="Trạng thái báo" ReadOnly="true"><EditFormSettings Visible="False" /></dx:GridViewDataTextColumn>
                <dx:GridViewDataComboBoxColumn FieldName="statusid" Caption="Xử lý">
                    <PropertiesComboBox DataSourceID="odsissueState" TextField="StateName" ValueField="IssueId" ValueType="System.Int32" />
                </dx:GridViewDataComboBoxColumn>
                <dx:GridViewDataTextColumn FieldName="Note" Caption="Ghi chú" />
            </Columns>
            <Templates>
                <DetailRow>
                    <asp:Repeater ID="rpImage" runat="server" DataSourceID="odsbyImg" OnLoad="rpImage_Load">
                        <ItemTemplate><img src='<%# ResolveUrl(Convert.ToString(Eval("ImagePath"))) %>' alt="" width="200" /></ItemTemplate>
                    </asp:Repeater>
                </DetailRow>
            </Templates>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
