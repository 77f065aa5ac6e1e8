<%@ WebHandler Language="C#" CodeBehind="DashboardHandler.ashx.cs" Class="WebApplication.Handler.DashboardHandler" %>
