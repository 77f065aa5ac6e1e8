<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Forum.aspx.cs" Inherits="WebApplication.Pages.Forum" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Diễn đàn</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsForum" runat="server" TypeName="LogicTier.Controllers.ArticlesBL" SelectMethod="GetList">
        <SelectParameters>
            <asp:Parameter Name="id" Type="Int32" />
            <asp:Parameter Name="type" Type="String" DefaultValue="Forum" />
            <asp:ControlParameter Name="fromDate" ControlID="fFromDate" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="toDate" ControlID="fToDate" PropertyName="Text" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Diễn đàn</h1>
    <a href="ForumCreate.aspx">Thêm bài viết</a>
    <dx:ASPxFormLayout ID="SearchFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
    </dx:ASPxFormLayout>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="DataCallback.PerformCallback('filter');" />

    <dx:ASPxCallbackPanel ID="DataCallback" runat="server" ClientInstanceName="DataCallback" OnCallback="DataCallback_Callback">
        <dx:ASPxGridView ID="gvForum" runat="server" DataSourceID="odsForum" KeyFieldName="Id">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate>
                        <a href='ForumCreate.aspx?Id=<%# Eval("Id") %>'>Sửa</a>
                        <a href="javascript:void(0)" onclick="if (confirm('Xóa bài viết?')) DataCallback.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a>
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
