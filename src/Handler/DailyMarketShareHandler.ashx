<%@ WebHandler Language="C#" CodeBehind="DailyMarketShareHandler.ashx.cs" Class="WebApplication.Handler.DailyMarketShareHandler" %>
