<%@ WebHandler Language="C#" CodeBehind="MonthlyAttendanceHandler.ashx.cs" Class="WebApplication.Handler.MonthlyAttendanceHandler" %>
