<%@ Page Title="Hồ sơ" Language="C#" MasterPageFile="~/Pages/PCDesktop/PCMaster.Master" AutoEventWireup="true" CodeBehind="PCProfile.aspx.cs" Inherits="WebApplication.Pages.PCDesktop.PCProfile" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <h2><asp:Literal ID="ltr1" runat="server" /> - <asp:Literal ID="ltr2" runat="server" /></h2>
    <table>
        <tr><td><asp:Label ID="Label1" runat="server" Text="Mã nhân viên" /></td><td><asp:Label ID="lb0" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label2" runat="server" Text="Họ tên" /></td><td><asp:Label ID="lb1" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label3" runat="server" Text="Giới tính" /></td><td><asp:Label ID="lb2" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label4" runat="server" Text="Ngày sinh" /></td><td><asp:Literal ID="ltrdate1" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltr3" runat="server" Text="CMND" /></td><td><asp:Label ID="lb3" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltr4" runat="server" Text="Điện thoại" /></td><td><asp:Label ID="lb4" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltr5" runat="server" Text="Email" /></td><td><asp:Label ID="lb5" runat="server" /></td></tr>
        <tr><td>Địa chỉ</td><td><asp:Label ID="lb6" runat="server" /></td></tr>
        <tr><td>Khách hàng</td><td><asp:Label ID="lb7" runat="server" /></td></tr>
        <tr><td><asp:Label ID="Label6" runat="server" Text="Quản lý" /></td><td><asp:Label ID="lb8" runat="server" /></td></tr>
        <tr><td>Tên đăng nhập</td><td><asp:Label ID="lb9" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltrdate2" runat="server" /></td><td><asp:Label ID="lb10" runat="server" /><asp:Label ID="lb11" runat="server" /></td></tr>
    </table>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
</asp:Content>
