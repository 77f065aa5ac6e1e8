<%@ WebHandler Language="C#" CodeBehind="CustomerGetSellChartHandler.ashx.cs" Class="WebApplication.Handler.CustomerGetSellChartHandler" %>
