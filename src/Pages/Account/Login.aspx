<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="WebApplication.Pages.Account.Login" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Đăng nhập</title></head>
<body>
    <form id="form1" runat="server">
        <p>Tên đăng nhập: <asp:TextBox ID="UserName" runat="server" /></p>
        <p>Mật khẩu: <asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
        <p><asp:Literal ID="StatusText" runat="server" /></p>
        <asp:Button ID="btSignIn" runat="server" Text="Đăng nhập" OnClick="SignIn" />
    </form>
</body>
</html>
