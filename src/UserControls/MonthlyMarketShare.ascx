<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MonthlyMarketShare.ascx.cs" Inherits="WebApplication.UserControls.MonthlyMarketShare" %>
<dx:ASPxComboBox ID="cbYear" runat="server" />
<dx:ASPxComboBox ID="cbMonth" runat="server" />
