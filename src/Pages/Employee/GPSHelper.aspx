<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="GPSHelper.aspx.cs" Inherits="WebApplication.Pages.Employee.GPSHelper" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>GPSHelper</title></head>
<body>
    <form id="form1" runat="server">
        <h1>GPSHelper</h1>
    </form>
</body>
</html>
