<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MonthlySale.ascx.cs" Inherits="WebApplication.UserControls.MonthlySale" %>
<dx:ASPxComboBox ID="cbYear" runat="server" />
<dx:ASPxComboBox ID="cbMonth" runat="server" />
