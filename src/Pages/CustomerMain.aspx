<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerMain.aspx.cs" Inherits="WebApplication.Pages.CustomerMain" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Home</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <asp:Literal ID="ltrmenu" runat="server" />
</form>
</body>
</html>
