<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SilderImageFile.aspx.cs" Inherits="WebApplication.Pages.Silder" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Hình trưng bày</title></head>
<body>
<form id="form1" runat="server">
    <ul id="sliders" runat="server"></ul>
</form>
</body>
</html>
