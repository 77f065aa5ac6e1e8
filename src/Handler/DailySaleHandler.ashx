<%@ WebHandler Language="C#" CodeBehind="DailySaleHandler.ashx.cs" Class="WebApplication.Handler.DailySaleHandler" %>
