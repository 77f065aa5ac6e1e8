<%@ WebService Language="C#" CodeBehind="FunctionArticleService.asmx.cs" Class="WebApplication.Pages.FunctionArticleService" %>
