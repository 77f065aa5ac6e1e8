<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LessonList.aspx.cs" Inherits="WebApplication.Pages.Employee.LessonList" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Bài học</title></head>
<body>
<form id="form1" runat="server">
    <ul class="lessons">
        <asp:Repeater ID="rpLesson" runat="server">
            <ItemTemplate>
                <li><a href="LessonOnline.aspx?Id=<%# Eval("Id") %>"><%# Eval("CourseName") %></a> (<%# Eval("ProductName") %>)</li>
            </ItemTemplate>
        </asp:Repeater>
    </ul>
</form>
</body>
</html>
