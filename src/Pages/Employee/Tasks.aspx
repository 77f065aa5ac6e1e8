<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Tasks.aspx.cs" Inherits="WebApplication.Pages.Employee.Tasks" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Khảo sát</title></head>
<body>
<form id="form1" runat="server">
    <h1>Khảo sát</h1>
    <asp:Repeater ID="rpTask" runat="server">
        <HeaderTemplate><ul></HeaderTemplate>
        <ItemTemplate>
            <li><a href='TaskResult.aspx?Id=<%# Eval("Id") %>'><%# Eval("TaskName") %></a>
                (<%# Eval("FromDate", "{0:yyyy-MM-dd}") %> - <%# Eval("ToDate", "{0:yyyy-MM-dd}") %>)</li>
        </ItemTemplate>
        <FooterTemplate></ul></FooterTemplate>
    </asp:Repeater>
    <asp:Literal ID="ltrname" runat="server" />
</form>
</body>
</html>
