<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Attendant.aspx.cs" Inherits="WebApplication.Pages.Attendant" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Attendance</title>
<script type="text/javascript">
    function comfirmDel() { return confirm('Delete?'); }
</script>
</head>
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
    <asp:ObjectDataSource ID="odsAttendant" runat="server" TypeName="LogicTier.Controllers.AttendanceBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="username" Type="String" />
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="from" Type="String" />
            <asp:Parameter Name="to" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsDetails" runat="server" TypeName="LogicTier.Controllers.AttendanceDetailBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="Id" Type="Int64" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Attendance</h1>
    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="From"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="To"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Leader">
            <dx:ASPxComboBox ID="cbLearder" runat="server" ClientInstanceName="cbLearder" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId"
                ValueType="System.Int32" OnInit="cbLearder_Init" OnCallback="cbLearder_Callback" onchange="cbEmployee.PerformCallback(this.value || 'null');" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="PC">
            <dx:ASPxComboBox ID="cbEmployee" runat="server" ClientInstanceName="cbEmployee" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId"
                ValueType="System.Int32" OnCallback="cbEmployee_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="">
            <dx:ASPxRadioButtonList ID="OptionRadioButtonList" runat="server" RepeatDirection="Horizontal" />
            <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
            <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Excel" AutoPostBack="false" OnClientClick="excel.PerformCallback('excel');" />
        </dx:LayoutItem>
    </dx:ASPxFormLayout>

    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="excel" OnCallback="ImageExcelCallbackPanel_Callback">
        <dx:PanelContent ID="PanelContent3" runat="server"><asp:HyperLink ID="hplexcel" runat="server" Visible="false" /></dx:PanelContent>
    </dx:ASPxCallbackPanel>

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="grWPlan" />
        <dx:ASPxButton ID="btnSelectAll" runat="server" Text="Select all" AutoPostBack="false" OnClientClick="grWPlan.SelectRows();" />
        <dx:ASPxButton ID="btnSelectAllOnPage" runat="server" Text="Select all on page" AutoPostBack="false" OnClientClick="grWPlan.SelectRows();" />
        <dx:ASPxButton ID="btnUnselectAll" runat="server" Text="Unselect all" AutoPostBack="false" OnClientClick="grWPlan.UnselectRows();" />
        <dx:ASPxGridView ID="grWPlan" runat="server" ClientInstanceName="grWPlan" DataSourceID="odsAttendant" KeyFieldName="Id;AttendantDate"
            OnLoad="grWPlan_Load" OnRowDeleting="grWPlan_RowDeleting" OnCustomCallback="grWPlan_CustomCallback" OnHtmlRowPrepared="grWPlan_HtmlRowPrepared"
            SettingsDetail-ShowDetailRow="true" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewCommandColumn ShowDeleteButton="true" />
                <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Code" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Name" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Shop" />
                <dx:GridViewDataDateColumn FieldName="AttendantDate" Caption="Date" />
                <dx:GridViewDataTextColumn FieldName="ShiftType" Caption="Shift" />
                <dx:GridViewDataTextColumn FieldName="CheckIn" Caption="Check in" />
                <dx:GridViewDataTextColumn FieldName="CheckOut" Caption="Check out" />
                <dx:GridViewDataTextColumn FieldName="Duration" Caption="Duration" />
            </Columns>
            <Templates>
                <DetailRow>
                    <asp:Repeater ID="gvDetail" runat="server" DataSourceID="odsDetails" OnLoad="gvDetail_Load" EnableViewState="false">
                        <ItemTemplate>
                            <div class="detail">
                                <b><%# Eval("aType") %></b>
                                <asp:HiddenField ID="hdfType" runat="server" Value='<%# Eval("aType") %>' />
                                <dx:ASPxBinaryImage ID="BinaryImg" runat="server" Value='<%# Eval("BinaryImg") %>' EditingSettings-Enabled="true" OnInit="BinaryImg_Init" />
                                Time <dx:ASPxTimeEdit ID="txCreatedDate" runat="server" Value='<%# Eval("CreatedDate") %>' />
                                Comment <dx:ASPxMemo ID="txComments" runat="server" Text='<%# Eval("Comments") %>' />
                                <dx:ASPxButton ID="btUpdate" runat="server" Text="Save" AutoPostBack="false" CommandArgument='<%# Eval("aType") %>' OnInit="btUpdate_Init" />
                                <dx:ASPxButton ID="btDelete" runat="server" Text="Delete" AutoPostBack="false" CommandArgument='<%# Eval("aType") %>' OnInit="btDelete_Init" />
                                <dx:ASPxButton ID="btDuplicate" runat="server" Text="Duplicate" AutoPostBack="false" OnInit="btDuplicate_Init" />
                            </div>
                        </ItemTemplate>
                    </asp:Repeater>
                </DetailRow>
            </Templates>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
