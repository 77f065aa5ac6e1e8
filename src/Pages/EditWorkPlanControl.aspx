<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EditWorkPlanControl.aspx.cs" Inherits="WebApplication.Pages.EditWorkPlanControl" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Duyệt đổi ca</title></head>
<body>
<form id="form1" runat="server">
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
    <asp:ObjectDataSource ID="odsEditWP" runat="server" TypeName="LogicTier.Controllers.EditWorkPlanBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="from" Type="String" />
            <asp:Parameter Name="to" Type="String" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="username" Type="String" />
            <asp:Parameter Name="confirm" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Duyệt đổi ca</h1>
    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Leader">
            <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32"
                OnInit="cbLearder_Init" onchange="cbEmployee.PerformCallback(this.value || 'null');" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Nhân viên">
            <dx:ASPxComboBox ID="cbEmployee" runat="server" ClientInstanceName="cbEmployee" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId"
                ValueType="System.Int32" OnCallback="cbEmployee_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Trạng thái">
            <dx:ASPxComboBox ID="cpConfirmStatus" runat="server">
                <Items><dx:ListEditItem Text="Confirm" Value="1" /><dx:ListEditItem Text="Unconfirm" Value="0" /></Items>
            </dx:ASPxComboBox>
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="">
            <dx:ASPxRadioButtonList ID="OptionRadioButtonList" runat="server" RepeatDirection="Horizontal" />
            <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
        </dx:LayoutItem>
    </dx:ASPxFormLayout>

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvEditWPlan" OnRenderBrick="ASPxGridViewExporter1_RenderBrick" />
        <dx:ASPxGridView ID="gvEditWPlan" runat="server" DataSourceID="odsEditWP" KeyFieldName="EmployeeId;WorkingDate;ShiftType" ClientInstanceName="gvEditWPlan"
            OnLoad="gvEditWPlan_Load" OnRowDeleting="gvEditWPlan_RowDeleting" SettingsPager-PageSize="20">
            <Columns>
                <dx:GridViewCommandColumn ShowDeleteButton="true" />
                <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Mã NV" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Tên NV" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dx:GridViewDataDateColumn FieldName="WorkingDate" Caption="Ngày" />
                <dx:GridViewDataTextColumn FieldName="ShiftType" Caption="Ca đổi" />
                <dx:GridViewDataTextColumn FieldName="Comment" Caption="Lý do" />
                <dx:GridViewDataTextColumn FieldName="ConfirmBy" Caption="Người duyệt">
                    <DataItemTemplate><%# BindUser(Eval("ConfirmBy")) %></DataItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="BlockStatus" Caption="Trạng thái">
                    <DataItemTemplate><%# BindStatus(Eval("BlockStatus")) %></DataItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn Name="Confirm" Caption="Duyệt">
                    <DataItemTemplate><dx:ASPxButton ID="btConfirm" runat="server" Text="Confirm" AutoPostBack="false" OnLoad="btConfirm_Load" /></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
