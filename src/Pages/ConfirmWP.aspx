<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ConfirmWP.aspx.cs" Inherits="WebApplication.Pages.ConfirmWP" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Duyệt chuyển ca</title></head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="ltrhtml" runat="server" />
</form>
</body>
</html>
