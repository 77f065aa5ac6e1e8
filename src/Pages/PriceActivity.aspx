<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PriceActivity.aspx.cs" Inherits="WebApplication.Pages.PriceActivity" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Price activities</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsBrand" runat="server" TypeName="LogicTier.Controllers.PriceActivityBL" SelectMethod="getBrand" />
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <dx:ASPxComboBox ID="cbYear" runat="server"><Items><dx:ListEditItem Text="Tất cả" Value="0" /><dx:ListEditItem Text="2023" Value="2023" /><dx:ListEditItem Text="2024" Value="2024" /><dx:ListEditItem Text="2025" Value="2025" /><dx:ListEditItem Text="2026" Value="2026" /><dx:ListEditItem Text="2027" Value="2027" /><dx:ListEditItem Text="2028" Value="2028" /><dx:ListEditItem Text="2029" Value="2029" /><dx:ListEditItem Text="2030" Value="2030" /></Items></dx:ASPxComboBox>
    <dx:ASPxComboBox ID="cbMonth" runat="server"><Items><dx:ListEditItem Text="Tất cả" Value="0" /><dx:ListEditItem Text="1" Value="1" /><dx:ListEditItem Text="2" Value="2" /><dx:ListEditItem Text="3" Value="3" /><dx:ListEditItem Text="4" Value="4" /><dx:ListEditItem Text="5" Value="5" /><dx:ListEditItem Text="6" Value="6" /><dx:ListEditItem Text="7" Value="7" /><dx:ListEditItem Text="8" Value="8" /><dx:ListEditItem Text="9" Value="9" /><dx:ListEditItem Text="10" Value="10" /><dx:ListEditItem Text="11" Value="11" /><dx:ListEditItem Text="12" Value="12" /></Items></dx:ASPxComboBox>
    <dx:ASPxButton ID="btFilter" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxGridView ID="grData" runat="server" KeyFieldName="Id" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ActivityName" Caption="Tên" />
                <dx:GridViewDataDateColumn FieldName="ActivityDate" Caption="Ngày" />
                <dx:GridViewDataTextColumn FieldName="BrandName" Caption="Brand" />
                <dx:GridViewDataTextColumn FieldName="DealerName" Caption="Dealer" />
                <dx:GridViewDataTextColumn FieldName="FileType" Caption="Loại" />
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate><a href="/Pages/DocumentView.aspx?Id=<%# Eval("Id") %>">Xem</a> <a href="javascript:cp.PerformCallback('del;<%# Eval("Id") %>');">Xóa</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
    <asp:HiddenField ID="hfId" runat="server" />
    <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
        <dx:LayoutItem runat="server" Caption="Brand"><dx:ASPxComboBox ID="cbBrand" runat="server" DataSourceID="odsBrand" TextField="BrandName" ValueField="BrandId" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Dealer"><dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Ngày"><dx:ASPxDateEdit ID="deDatePost" runat="server" OnInit="deDatePost_Init" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tên"><dx:ASPxTextBox ID="txtnamenew" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="File">
            <dx:ASPxUploadControl ID="upImages" runat="server" ShowUploadButton="true" UploadButtonText="Lưu" OnFileUploadComplete="upImages_FileUploadComplete" />
        </dx:LayoutItem>
    </dx:ASPxFormLayout>
</form>
</body>
</html>
