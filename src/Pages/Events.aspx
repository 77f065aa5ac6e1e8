<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Events.aspx.cs" Inherits="WebApplication.Pages.Events" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sự kiện</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsEvents" runat="server" TypeName="LogicTier.Controllers.ArticlesBL" SelectMethod="GetList">
        <SelectParameters>
            <asp:Parameter Name="id" Type="Int32" />
            <asp:Parameter Name="type" Type="String" DefaultValue="Events" />
            <asp:ControlParameter Name="fromDate" ControlID="fFromDate" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="toDate" ControlID="fToDate" PropertyName="Text" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Sự kiện</h1>
    <a href="EventsCreate.aspx">Thêm sự kiện</a>
    <dx:ASPxFormLayout ID="SearchFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
    </dx:ASPxFormLayout>
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="DataCallback.PerformCallback('filter');" />

    <dx:ASPxCallbackPanel ID="DataCallback" runat="server" ClientInstanceName="DataCallback" OnCallback="DataCallback_Callback">
        <dx:ASPxGridView ID="gvEvents" runat="server" DataSourceID="odsEvents" KeyFieldName="Id">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate>
                        <a href='EventsCreate.aspx?Id=<%# Eval("Id") %>'>Sửa</a>
                        <a href="javascript:void(0)" onclick="if (confirm('Xóa sự kiện?')) DataCallback.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a>
                    </DataItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="ArticleName" Caption="Tiêu đề" />
                <dx:GridViewDataDateColumn FieldName="DatePost" Caption="Ngày đăng" />
                <dx:GridViewDataTextColumn FieldName="StatusName" Caption="Trạng thái" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
