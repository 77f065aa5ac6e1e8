<%@ Page Title="Bán hàng" Language="C#" MasterPageFile="~/Pages/PCDesktop/PCMaster.Master" AutoEventWireup="true" CodeBehind="PCSaleOut.aspx.cs" Inherits="WebApplication.Pages.PCDesktop.PCSaleOut" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <h2>Bán hàng</h2>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        Từ ngày <dx:ASPxDateEdit ID="txFrom" runat="server" /> đến ngày <dx:ASPxDateEdit ID="txTo" runat="server" />
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Xem" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
        <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Excel" AutoPostBack="false" OnClientClick="excel.PerformCallback('excel');" />
        <dx:ASPxGridView ID="gvSale" runat="server" KeyFieldName="SaleId" SettingsPager-Mode="ShowAllRecords">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="RowNum" Caption="STT" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dx:GridViewDataTextColumn FieldName="SaleDate" Caption="Ngày" />
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" />
                <dx:GridViewDataTextColumn FieldName="Quantity" Caption="Số lượng" />
                <dx:GridViewDataTextColumn FieldName="Price" Caption="Giá" />
                <dx:GridViewDataTextColumn FieldName="TotalValue" Caption="Thành tiền" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="excel" OnCallback="ImageExcelCallbackPanel_Callback">
        <dx:PanelContent ID="PanelContent3" runat="server"><asp:HyperLink ID="hplexcel" runat="server" Visible="false" /></dx:PanelContent>
    </dx:ASPxCallbackPanel>
</asp:Content>
