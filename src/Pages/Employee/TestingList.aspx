<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TestingList.aspx.cs" Inherits="WebApplication.Pages.Employee.TestingList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Lịch thi</title></head>
<body>
<form id="form1" runat="server">
    <h2>Lịch thi</h2>
    <asp:Literal ID="ltrTest" runat="server" />
</form>
</body>
</html>
