<%@ Page Language="C#" AutoEventWireup="true" Async="true" CodeBehind="Issue.aspx.cs" Inherits="WebApplication.Pages.Employee.Issued" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Báo sự cố</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletOfUser" EnableViewState="false">
        <SelectParameters><asp:SessionParameter Name="user" SessionField="UserInfo" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsissueState" runat="server" TypeName="LogicTier.Controllers.IssuedBL" SelectMethod="getState" />
    <asp:ObjectDataSource ID="odsIssued" runat="server" TypeName="LogicTier.Controllers.IssuedBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="userName" Type="String" />
            <asp:QueryStringParameter Name="id" QueryStringField="Id" Type="String" DefaultValue="0" />
            <asp:Parameter Name="shopId" Type="Int32" />
            <asp:Parameter Name="Product" Type="String" />
            <asp:Parameter Name="from" Type="String" />
            <asp:Parameter Name="to" Type="String" />
            <asp:Parameter Name="IssuedId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Báo sự cố</h1>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <asp:HiddenField ID="hfSaleId" runat="server" />
        Cửa hàng: <dx:ASPxComboBox ID="cbxOutlets" runat="server" DataSourceID="odsOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" /><br />
        Sản phẩm:
        <dx:ASPxComboBox ID="cboProduct" runat="server">
            <Items>
                <dx:ListEditItem Text="Kệ trưng bày" Value="Kệ trưng bày" />
                <dx:ListEditItem Text="Tủ trưng bày" Value="Tủ trưng bày" />
                <dx:ListEditItem Text="Đèn" Value="Đèn" />
                <dx:ListEditItem Text="POSM" Value="POSM" />
            </Items>
        </dx:ASPxComboBox><br />
        Sự cố: <dx:ASPxTextBox ID="txtIssueName" runat="server" /><br />
        Trạng thái: <dx:ASPxComboBox ID="cbIssuedState" runat="server" DataSourceID="odsissueState" TextField="StateName" ValueField="IssueId"
            ValueType="System.Int32" OnInit="cbIssuedState_Init" />
        <asp:Repeater ID="rptIssued" runat="server" DataSourceID="odsIssued" OnItemDataBound="rptIssued_ItemDataBound">
            <HeaderTemplate><table border="1"><tr><th>Ngày</th><th>Sự cố</th><th>Trạng thái</th></tr></HeaderTemplate>
            <ItemTemplate><tr><td><%# Eval("ReportDate", "{0:yyyy-MM-dd}") %></td><td><%# Eval("IssueName") %></td><td><%# Eval("StateName") %></td></tr></ItemTemplate>
            <FooterTemplate></table><dx:ASPxButton ID="btnSave" runat="server" Text="Lưu" AutoPostBack="false" OnClientClick="cp.PerformCallback('save');" /></FooterTemplate>
        </asp:Repeater>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
