<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SaleOut.aspx.cs" Inherits="WebApplication.Pages.Employee.SaleOut" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Bán hàng</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsOutlet" runat="server" EnableViewState="false" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getByEmployee">
        <SelectParameters><asp:SessionParameter Name="employee" SessionField="UserInfo" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsModel" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="product" Type="String" />
            <asp:Parameter Name="range" Type="String" />
            <asp:Parameter Name="model" Type="String" />
            <asp:Parameter Name="capacity" Type="String" />
            <asp:Parameter Name="type" Type="String" />
            <asp:Parameter Name="status" Type="Boolean" DefaultValue="false" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsColor" runat="server" TypeName="LogicTier.Controllers.ColorBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="objType" Type="String" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.SaleOutBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="userName" Type="String" />
            <asp:Parameter Name="empId" Type="Int32" />
            <asp:Parameter Name="from" Type="String" />
            <asp:Parameter Name="to" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Bán hàng</h1>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <asp:HiddenField ID="hfSaleId" runat="server" />
        <table>
            <tr><td>Cửa hàng</td><td><dx:ASPxComboBox ID="cbxOutlets" runat="server" DataSourceID="odsOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" /></td></tr>
            <tr><td>Sản phẩm</td><td><dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" OnInit="cbProduct_Init"
                onchange="cbModel.PerformCallback(this.value);" /></td></tr>
            <tr><td>Model</td><td><dx:ASPxComboBox ID="cbModel" runat="server" ClientInstanceName="cbModel" DataSourceID="odsModel" TextField="Model" ValueField="ProductId"
                ValueType="System.Int32" OnCallback="cbModel_Callback" OnInit="cbModel_Init" onchange="cbColor.PerformCallback(document.getElementById('cbProduct').value);" /></td></tr>
            <tr><td>Dòng / Dung tích / Loại</td><td><dx:ASPxLabel ID="lbRange" runat="server" /> <dx:ASPxLabel ID="lbCapacity" runat="server" /> <dx:ASPxLabel ID="lbType" runat="server" /></td></tr>
            <tr><td>Màu</td><td><dx:ASPxComboBox ID="cbColor" runat="server" ClientInstanceName="cbColor" DataSourceID="odsColor" TextField="ColorName" ValueField="ColorName"
                OnCallback="cbColor_Callback" /></td></tr>
            <tr><td>Số lượng</td><td><dx:ASPxSpinEdit ID="txQuantity" runat="server" /></td></tr>
            <tr><td>Giá</td><td><dx:ASPxSpinEdit ID="txPrice" runat="server" /></td></tr>
            <tr><td>Thành tiền</td><td><dx:ASPxLabel ID="lbTotalValue" runat="server" /></td></tr>
            <tr><td>Khách hàng</td><td><dx:ASPxTextBox ID="txCustomerName" runat="server" /></td></tr>
            <tr><td>Điện thoại</td><td><dx:ASPxTextBox ID="txMobile" runat="server" /></td></tr>
            <tr><td>Địa chỉ</td><td><dx:ASPxTextBox ID="txAddress" runat="server" /></td></tr>
        </table>
        <dx:ASPxButton ID="btSave" runat="server" Text="Lưu" AutoPostBack="false" OnClientClick="cp.PerformCallback('save');" />
        <dx:ASPxButton ID="btnClearText" runat="server" Text="Nhập mới" OnClick="btnClearText_Click" />
        <p>Ngày báo cáo: <dx:ASPxDateEdit ID="txReportDate" runat="server" />
            <input type="button" value="Xem" onclick="cp.PerformCallback('filter');" /></p>
        <dx:ASPxGridView ID="gvSale" runat="server" DataSourceID="odsSale" KeyFieldName="SaleId;BlockStatus" ClientInstanceName="gvSale"
            OnInit="gvSale_Init" OnLoad="gvSale_Load" OnRowDeleting="gvSale_RowDeleting" OnCustomButtonCallback="gvSale_CustomButtonCallback"
            OnDataBound="gvSale_DataBound">
            <Columns>
                <dx:GridViewCommandColumn>
                    <CustomButtons><dx:GridViewCommandColumnCustomButton ID="btnEdit" Text="Sửa" /></CustomButtons>
                </dx:GridViewCommandColumn>
                <dx:GridViewDataTextColumn FieldName="SaleDate" Caption="Ngày" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" />
                <dx:GridViewDataTextColumn FieldName="Quantity" Caption="Số lượng" />
                <dx:GridViewCommandColumn ShowDeleteButton="true" />
                <dx:GridViewDataTextColumn FieldName="Price" Caption="Giá" />
                <dx:GridViewDataTextColumn FieldName="TotalValue" Caption="Thành tiền" />
                <dx:GridViewDataTextColumn FieldName="Color" Caption="Màu" />
                <dx:GridViewDataTextColumn FieldName="CusName" Caption="Khách hàng" />
                <dx:GridViewDataTextColumn FieldName="CusPhone" Caption="Điện thoại" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
