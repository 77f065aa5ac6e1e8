<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Support.aspx.cs" Inherits="WebApplication.Pages.Employee.Support" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Chấm công</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getByWorkingDate">
        <SelectParameters>
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="wkDate" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Chấm công</h1>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp">
        Cửa hàng <dx:ASPxComboBox ID="Outlets" runat="server" DataSourceID="odsOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" OnInit="Outlets_Init" />
        <h3>Vào ca</h3>
        <dx:ASPxBinaryImage ID="imgCheckIn" runat="server" Visible="false" />
        <div id="dvPanelIn" runat="server" class="check-in">
            <dx:ASPxButton ID="btnIn" runat="server" Text="Chấm công vào" AutoPostBack="false" />
            <dx:ASPxButton ID="btnClearIn" runat="server" Text="Chụp lại" AutoPostBack="false" />
        </div>
        <h3>Ra ca</h3>
        <dx:ASPxBinaryImage ID="imgCheckOut" runat="server" Visible="false" />
        <div id="dvPanelOut" runat="server" class="check-out">
            Ghi chú <dx:ASPxTextBox ID="txComment" runat="server" />
            <dx:ASPxButton ID="btnOut" runat="server" Text="Chấm công ra" AutoPostBack="false" />
            <dx:ASPxButton ID="btnClearOut" runat="server" Text="Chụp lại" AutoPostBack="false" />
        </div>
        Địa chỉ <dx:ASPxLabel ID="lbAddress" runat="server" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
