<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Community_News.aspx.cs" Inherits="WebApplication.Pages.Community_News" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Tin tức</title></head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="ltrContent" runat="server" />
    <asp:Literal ID="ltrMoreEvents" runat="server" />
</form>
</body>
</html>
