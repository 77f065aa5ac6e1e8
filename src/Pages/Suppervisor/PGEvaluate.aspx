<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PGEvaluate.aspx.cs" Inherits="WebApplication.Pages.Suppervisor.PGEvaluate" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>PGEvaluate</title></head>
<body>
    <form id="form1" runat="server">
        <h1>PGEvaluate</h1>
    </form>
</body>
</html>
