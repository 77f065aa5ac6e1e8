<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Setting.aspx.cs" Inherits="WebApplication.Pages.Setting" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Setting</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Setting</h1>
    </form>
</body>
</html>
