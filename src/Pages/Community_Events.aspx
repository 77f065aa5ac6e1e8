<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Community_Events.aspx.cs" Inherits="WebApplication.Pages.Community_Events" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sự kiện</title></head>
<body>
<form id="form1" runat="server">
    <asp:Literal ID="ltrContent" runat="server" />
    <asp:Literal ID="ltrMoreEvents" runat="server" />
</form>
</body>
</html>
