<%@ WebHandler Language="C#" CodeBehind="MonthlySaleHandler.ashx.cs" Class="WebApplication.Handler.MonthlySaleHandler" %>
