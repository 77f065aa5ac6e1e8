<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Changepassword.aspx.cs" Inherits="WebApplication.Pages.Changepassword" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Đổi mật khẩu</title></head>
<body>
    <form id="form1" runat="server">
        <dx:ASPxFormLayout ID="changepasswordFormLayout" runat="server">
            <p>Mật khẩu mới: <dx:ASPxButtonEdit ID="txtNewpassword" runat="server" TextMode="Password" /></p>
            <p>Nhập lại mật khẩu: <dx:ASPxButtonEdit ID="txtconfirmpassword" runat="server" TextMode="Password" OnValidation="txtconfirmpassword_Validation" /></p>
            <dx:ASPxButton ID="ASPxButtonEdit2" runat="server" Text="Lưu" OnClick="ASPxButtonEdit2_Click" />
        </dx:ASPxFormLayout>
    </form>
</body>
</html>
