<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Stock.aspx.cs" Inherits="WebApplication.Pages.Employee.Stock" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Tồn kho</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletOfUser">
        <SelectParameters><asp:SessionParameter Name="user" SessionField="UserInfo" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsStock" runat="server" TypeName="LogicTier.Controllers.StockBL" SelectMethod="getByEmployee">
        <SelectParameters>
            <asp:Parameter Name="empId" Type="Int32" /><asp:Parameter Name="shopId" Type="Int32" />
            <asp:Parameter Name="rpDate" /><asp:Parameter Name="product" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <asp:HiddenField ID="hfSaleId" runat="server" />
        Shop: <dx:ASPxComboBox ID="cbxOutlets" runat="server" DataSourceID="odsOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" AutoPostBack="true" />
        Sản phẩm: <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" AutoPostBack="true" OnInit="cbProduct_Init" />
        <table id="stock">
            <asp:Repeater ID="rptProduct" runat="server" DataSourceID="odsStock">
                <HeaderTemplate><tr><th>Shop</th><th>Model</th><th>Tồn</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Eval("ShopName") %></td><td><%# Eval("Model") %></td><td><%# Eval("Quantity") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
        <dx:ASPxButton ID="btSave" runat="server" Text="Lưu" AutoPostBack="false" OnClientClick="cp.PerformCallback('save');" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
