<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskSchedule.aspx.cs" Inherits="WebApplication.Pages.TaskSchedule" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>TaskSchedule</title></head>
<body>
    <form id="form1" runat="server">
        <h1>TaskSchedule</h1>
    </form>
</body>
</html>
