<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DownTemp.aspx.cs" Inherits="WebApplication.Pages.DownTemp" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Tải mẫu</title></head>
<body>
    <form id="form1" runat="server">
        <a href="DownTemp.aspx?type=outlet">Outlet</a> | <a href="DownTemp.aspx?type=listprice">List price</a> |
        <a href="DownTemp.aspx?type=pricebybrand">Price by brand</a> | <a href="DownTemp.aspx?type=DealerInfo">Dealer info</a> |
        <a href="DownTemp.aspx?type=shift">Shift</a> | <a href="DownTemp.aspx?type=target">Target</a>
    </form>
</body>
</html>
