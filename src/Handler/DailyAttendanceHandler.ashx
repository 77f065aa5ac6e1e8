<%@ WebHandler Language="C#" CodeBehind="DailyAttendanceHandler.ashx.cs" Class="WebApplication.Handler.DailyAttendanceHandler" %>
