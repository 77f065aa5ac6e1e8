<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Compertitor.aspx.cs" Inherits="WebApplication.Pages.Employee.Compertitor" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Đối thủ</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletOfUser">
        <SelectParameters><asp:SessionParameter Name="user" SessionField="UserInfo" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsObjectData" runat="server" TypeName="LogicTier.Controllers.CompertitorBL" SelectMethod="getBrand" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp">
        <dx:ASPxComboBox ID="cbxOutlets" runat="server" DataSourceID="odsOutlet" TextField="ShopName" ValueField="ShopId" />
        <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
            <dx:TabPage runat="server" Text="Giá đối thủ">
                <dx:ASPxLabel ID="ASPxLabel1" runat="server" Text="Đối thủ" />
                <dx:ASPxComboBox ID="cbCompetitorName" runat="server" DataSourceID="odsObjectData" TextField="Brand" ValueField="Brand" />
                <dx:ASPxComboBox ID="cbType" runat="server"><Items><dx:ListEditItem Text="Giá bán lẻ" Value="Retail" /><dx:ListEditItem Text="Khuyến mãi" Value="Promotion" /></Items></dx:ASPxComboBox>
                <dx:ASPxTextBox ID="txModel" runat="server" />
                <dx:ASPxSpinEdit ID="txPrice" runat="server" />
                <dx:ASPxButton ID="btPricing" runat="server" Text="Lưu" AutoPostBack="false" />
            </dx:TabPage>
            <dx:TabPage runat="server" Text="Trưng bày đối thủ">
                <dx:ASPxLabel ID="lbProduct" runat="server" Text="REF / WM / RAC / VC / RC / AP" />
                <dx:ASPxComboBox ID="cbCompetitorName2" runat="server" DataSourceID="odsObjectData" TextField="Brand" ValueField="Brand" />
                <dx:ASPxSpinEdit ID="txREF" runat="server" />
                <dx:ASPxSpinEdit ID="txWM" runat="server" />
                <dx:ASPxSpinEdit ID="txRAC" runat="server" />
                <dx:ASPxSpinEdit ID="txVC" runat="server" />
                <dx:ASPxSpinEdit ID="txRC" runat="server" />
                <dx:ASPxSpinEdit ID="txAP" runat="server" />
                <dx:ASPxButton ID="btDisplay" runat="server" Text="Lưu" AutoPostBack="false" />
            </dx:TabPage>
        </dx:ASPxPageControl>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
