<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EmployeeTimeSheet.aspx.cs" Inherits="WebApplication.Pages.Employee.EmployeeTimeSheet" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Bảng công</title></head>
<body>
<form id="form1" runat="server">
    <h1>Bảng công</h1>
    Từ ngày <dx:ASPxDateEdit ID="fFromDate" runat="server" />
    Đến ngày <dx:ASPxDateEdit ID="fToDate" runat="server" />
    <dx:ASPxButton ID="btnFilter" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxCardView ID="CardView" runat="server" OnLoad="CardView_Load">
            <Columns>
                <dx:CardViewTextColumn FieldName="AttendantDate" Caption="Ngày" />
                <dx:CardViewTextColumn FieldName="EmployeeName" Caption="Nhân viên" />
                <dx:CardViewTextColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dx:CardViewTextColumn FieldName="ShiftType" Caption="Ca" />
                <dx:CardViewTextColumn FieldName="CheckIn" Caption="Giờ vào" />
                <dx:CardViewTextColumn FieldName="CheckOut" Caption="Giờ ra" />
            </Columns>
        </dx:ASPxCardView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
