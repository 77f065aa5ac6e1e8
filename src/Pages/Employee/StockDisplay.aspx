<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="StockDisplay.aspx.cs" Inherits="WebApplication.Pages.Employee.StockDisplay" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Trưng bày</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletOfUser">
        <SelectParameters><asp:SessionParameter Name="user" SessionField="UserInfo" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="ObjectDataSource2" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getActive" />
    <asp:ObjectDataSource ID="odsStockDisplay" runat="server" TypeName="LogicTier.Controllers.StockDisplayBL" SelectMethod="getByEmployee">
        <SelectParameters>
            <asp:Parameter Name="empId" Type="Int32" /><asp:Parameter Name="shopId" Type="Int32" />
            <asp:Parameter Name="rpDate" /><asp:Parameter Name="product" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsImgDisplay" runat="server" TypeName="LogicTier.Controllers.ImageDisplayBL" SelectMethod="getToday">
        <SelectParameters><asp:SessionParameter Name="user" SessionField="UserInfo" /></SelectParameters>
    </asp:ObjectDataSource>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <asp:HiddenField ID="hfSaleId" runat="server" />
        Shop: <dx:ASPxComboBox ID="cbxOutlets" runat="server" DataSourceID="odsOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" AutoPostBack="true" />
        Sản phẩm: <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" AutoPostBack="true" OnInit="cbProduct_Init" />
        <table id="display">
            <asp:Repeater ID="rptProduct" runat="server" DataSourceID="odsStockDisplay">
                <HeaderTemplate><tr><th>Shop</th><th>Model</th><th>Trưng bày</th></tr></HeaderTemplate>
                <ItemTemplate><tr><td><%# Eval("ShopName") %></td><td><%# Eval("Model") %></td><td><%# Eval("Display") %></td></tr></ItemTemplate>
            </asp:Repeater>
        </table>
        <dx:ASPxButton ID="btSave" runat="server" Text="Lưu" AutoPostBack="false" OnClientClick="cp.PerformCallback('save');" />
        <div id="dvPanel" runat="server">
            Sản phẩm: <dx:ASPxComboBox ID="cbimgProduct" runat="server" DataSourceID="ObjectDataSource1" TextField="Product" ValueField="Product" OnInit="cbimgProduct_Init" />
            Model: <dx:ASPxComboBox ID="cbModel" runat="server" DataSourceID="ObjectDataSource2" TextField="Model" ValueField="Model" OnInit="cbModel_Init" />
            Ghi chú: <dx:ASPxTextBox ID="txComment" runat="server" />
            <dx:ASPxUploadControl ID="UploadControl" runat="server" />
            <dx:ASPxButton ID="btnSave" runat="server" Text="Lưu hình" AutoPostBack="false" OnClientClick="cp.PerformCallback('save');" />
            <dx:ASPxButton ID="btnClear" runat="server" Text="Xóa" AutoPostBack="false" />
            <asp:HiddenField ID="hdfcomment" runat="server" />
        </div>
        <asp:Repeater ID="rptDisplayImg" runat="server" DataSourceID="odsImgDisplay" OnLoad="rptDisplayImg_Load" OnItemDataBound="rptDisplayImg_ItemDataBound">
            <HeaderTemplate><ul id="photos"></HeaderTemplate>
            <ItemTemplate><li><img src="<%# Eval("PhotoUrl") %>" alt="<%# Eval("Model") %>" /> <%# Eval("ShopName") %> <%# Eval("Product") %> <%# Eval("Comment") %></li></ItemTemplate>
            <FooterTemplate></ul><dx:ASPxButton ID="btnSave" runat="server" Text="Lưu" AutoPostBack="false" OnClientClick="cp.PerformCallback('save');" /></FooterTemplate>
        </asp:Repeater>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
