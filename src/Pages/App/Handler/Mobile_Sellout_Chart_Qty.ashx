<%@ WebHandler Language="C#" CodeBehind="Mobile_Sellout_Chart_Qty.ashx.cs" Class="WebApplication.Pages.App.Handler.Mobile_Sellout_Chart_Qty" %>
