<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DailySale.aspx.cs" Inherits="WebApplication.Pages.Employee.DailySale" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Bán hàng theo ngày</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsDailySale" runat="server" TypeName="LogicTier.Controllers.SaleOutBL" SelectMethod="getDailySale">
        <SelectParameters>
            <asp:Parameter Name="userName" Type="String" />
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="month" Type="Int32" />
            <asp:Parameter Name="year" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Bán hàng theo ngày</h1>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        Tháng của ngày: <dx:ASPxDateEdit ID="txReportDate" runat="server" OnInit="txReportDate_Init" />
        <dx:ASPxButton ID="btFilter" runat="server" Text="Xem" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
        <dx:ASPxCardView ID="cvSale" runat="server" DataSourceID="odsDailySale" OnLoad="cvSale_Load">
            <Columns>
                <dx:CardViewTextColumn FieldName="SaleDate" Caption="Ngày" />
                <dx:CardViewTextColumn FieldName="Quantity" Caption="Số lượng" />
                <dx:CardViewTextColumn FieldName="TotalValue" Caption="Doanh số" />
            </Columns>
        </dx:ASPxCardView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
