<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="NewsArticle.aspx.cs" Inherits="WebApplication.Pages.NewsArticle" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Tin tức</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsNews" runat="server" TypeName="LogicTier.Controllers.ArticlesBL" SelectMethod="GetList">
        <SelectParameters>
            <asp:Parameter Name="id" Type="Int32" />
            <asp:Parameter Name="type" Type="String" DefaultValue="News" />
            <asp:ControlParameter Name="fromDate" ControlID="fFromDate" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="toDate" ControlID="fToDate" PropertyName="Text" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Tin tức</h1>
    <a href="NewsCreate.aspx">Thêm tin tức</a>
    <dx:ASPxFormLayout ID="SearchFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
    </dx:ASPxFormLayout>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="DataCallback.PerformCallback('filter');" />

    <dx:ASPxCallbackPanel ID="DataCallback" runat="server" ClientInstanceName="DataCallback" OnCallback="DataCallback_Callback">
        <dx:ASPxGridView ID="gvNews" runat="server" DataSourceID="odsNews" KeyFieldName="Id">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate>
                        <a href='NewsCreate.aspx?Id=<%# Eval("Id") %>'>Sửa</a>
                        <a href="javascript:void(0)" onclick="if (confirm('Xóa tin tức?')) DataCallback.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a>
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
