<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SalePerformance.aspx.cs" Inherits="WebApplication.Pages.SalePerformance" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Hiệu quả bán hàng</title></head>
<body>
<form id="form1" runat="server">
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
            <asp:Parameter Name="deleted" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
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
            <asp:Parameter Name="deleted" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.SaleOutBL" SelectMethod="getPerformance">
        <SelectParameters>
            <asp:Parameter Name="userName" Type="String" />
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="ParentId" Type="Int32" />
            <asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="account" Type="Int32" />
            <asp:Parameter Name="month" Type="Int32" />
            <asp:Parameter Name="year" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Hiệu quả bán hàng của PC</h1>
    <table>
        <tr><td>Ngày báo cáo</td><td><dx:ASPxDateEdit ID="txReportDate" runat="server" OnInit="txReportDate_Init" /></td></tr>
        <tr><td>Đại lý</td><td><dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" ValueType="System.Int32"
            onchange="cbOutlet.PerformCallback(this.value === '' ? 'null' : this.value);" /></td></tr>
        <tr><td>Cửa hàng</td><td><dx:ASPxComboBox ID="cbOutlet" runat="server" ClientInstanceName="cbOutlet" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId"
            ValueType="System.Int32" OnCallback="cbOutlet_Callback" /></td></tr>
        <tr><td>Leader</td><td><dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32"
            OnInit="cbLearder_Init" onchange="cbEmployee.PerformCallback(this.value);" /></td></tr>
        <tr><td>PC</td><td><dx:ASPxComboBox ID="cbEmployee" runat="server" ClientInstanceName="cbEmployee" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId"
            ValueType="System.Int32" OnCallback="cbEmployee_Callback" /></td></tr>
    </table>
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvSale" />
        <dx:ASPxGridView ID="gvSale" runat="server" DataSourceID="odsSale" KeyFieldName="EmployeeId" OnLoad="gvSale_Load"
            OnCustomSummaryCalculate="gvSale_CustomSummaryCalculate" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ParentName" Caption="Quản lý" />
                <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Mã NV" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="PC" />
                <dx:GridViewDataTextColumn FieldName="Outlets" Caption="Cửa hàng" />
                <dx:GridViewDataTextColumn FieldName="Quantity" Caption="Số lượng" />
                <dx:GridViewDataTextColumn FieldName="SellOut" Caption="Doanh số" />
                <dx:GridViewDataTextColumn FieldName="Target" Caption="Chỉ tiêu" />
                <dx:GridViewDataTextColumn FieldName="Rate" Caption="% Chỉ tiêu" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
