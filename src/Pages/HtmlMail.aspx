<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="HtmlMail.aspx.cs" Inherits="WebApplication.Pages.HtmlMail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>HtmlMail</title></head>
<body>
    <form id="form1" runat="server">
        <h1>HtmlMail</h1>
    </form>
</body>
</html>
