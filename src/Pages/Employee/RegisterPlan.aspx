<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="RegisterPlan.aspx.cs" Inherits="WebApplication.Pages.Employee.RegisterPlan" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Lịch làm việc</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsWorkplan" runat="server" TypeName="LogicTier.Controllers.WorkingPlanBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="username" Type="String" />
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="from" Type="String" />
            <asp:Parameter Name="to" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Lịch làm việc</h1>
    Từ ngày <dx:ASPxDateEdit ID="txFromDate" runat="server" />
    Đến ngày <dx:ASPxDateEdit ID="txToDate" runat="server" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxGridView ID="gvTimeSheet" runat="server" DataSourceID="odsWorkplan" KeyFieldName="EmployeeId;WorkingDate;ShiftType;EmployeeName"
            ClientInstanceName="gvTimeSheet" OnLoad="gvTimeSheet_Load" OnRowUpdating="gvTimeSheet_RowUpdating" SettingsPager-PageSize="31">
            <Columns>
                <dx:GridViewCommandColumn ShowEditButton="true" />
                <dx:GridViewDataDateColumn FieldName="WorkingDate" Caption="Ngày" ReadOnly="true" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Nhân viên" ReadOnly="true">
                    <EditFormSettings Visible="False" />
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng">
                    <EditFormSettings Visible="False" />
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="ShiftType" Caption="Ca làm việc" ReadOnly="true" />
                <dx:GridViewDataTextColumn FieldName="FromTime" Caption="Từ">
                    <EditFormSettings Visible="False" />
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="ToTime" Caption="Đến">
                    <EditFormSettings Visible="False" />
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="NewShift" Caption="Ca đổi">
                    <EditItemTemplate>
                        <dx:ASPxComboBox ID="cbNewShift" runat="server" DataSource='<%# bindShift() %>' TextField="ShiftName" ValueField="ShiftName" />
                        Lý do <dx:ASPxTextBox ID="txComments" runat="server" />
                    </EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn Name="Change" Caption="Đổi ca">
                    <EditFormSettings Visible="False" />
                    <DataItemTemplate><a href="javascript:void(0)" class="change" onclick="cp2.PerformCallback('edit;<%# Eval("EmployeeId") %>;<%# HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Eval("EmployeeName") + ";" + Eval("WorkingDate", "{0:yyyy-MM-dd}") + ";" + Eval("ShiftType"))) %>');pcImport.Show();">Đổi ca</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" ClientInstanceName="pcImport" HeaderText="Đổi ca">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxCallbackPanel ID="ASPxCallbackPanel2" runat="server" ClientInstanceName="cp2" OnCallback="cp2_Callback">
                <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                    <dx:LayoutItem runat="server" Caption="Ca đổi"><dx:ASPxComboBox ID="cbShift" runat="server" TextField="ShiftName" ValueField="Id" ValueType="System.Int32" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Lý do"><dx:ASPxButtonEdit ID="txreason" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption=""><asp:Literal ID="ltrbSave" runat="server" /></dx:LayoutItem>
                </dx:ASPxFormLayout>
            </dx:ASPxCallbackPanel>
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
