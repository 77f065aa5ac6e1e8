<%@ WebHandler Language="C#" CodeBehind="MonthlyMarketShareHandler.ashx.cs" Class="WebApplication.Handler.MonthlyMarketShareHandler" %>
