<%@ WebHandler Language="C#" CodeBehind="CustomerAttendanceHandler.ashx.cs" Class="WebApplication.Handler.CustomerAttendanceHandler" %>
