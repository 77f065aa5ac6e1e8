<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DocumentView.aspx.cs" Inherits="WebApplication.Pages.DocumentView" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Document</title></head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="ltrview" runat="server" />
</form>
</body>
</html>
