<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ReportTool.aspx.cs" Inherits="WebApplication.Pages.ReportTool" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Report tool</title></head>
<body>
<form id="form1" runat="server">
    <h1>Report tool</h1>
    Báo cáo <dx:ASPxComboBox ID="cbReport" runat="server" ClientInstanceName="cbReport">
        <Items><dx:ListEditItem Text="Đăng nhập hệ thống" Value="LoginReport" /></Items>
    </dx:ASPxComboBox>
    Tháng <dx:ASPxComboBox ID="cbMonth" runat="server" ClientInstanceName="cbMonth" ValueType="System.Int32">
        <Items>
            <dx:ListEditItem Text="1" Value="1" /><dx:ListEditItem Text="2" Value="2" /><dx:ListEditItem Text="3" Value="3" />
            <dx:ListEditItem Text="4" Value="4" /><dx:ListEditItem Text="5" Value="5" /><dx:ListEditItem Text="6" Value="6" />
            <dx:ListEditItem Text="7" Value="7" /><dx:ListEditItem Text="8" Value="8" /><dx:ListEditItem Text="9" Value="9" />
            <dx:ListEditItem Text="10" Value="10" /><dx:ListEditItem Text="11" Value="11" /><dx:ListEditItem Text="12" Value="12" />
        </Items>
    </dx:ASPxComboBox>
    Năm <dx:ASPxComboBox ID="cbYear" runat="server" ClientInstanceName="cbYear" ValueType="System.Int32">
        <Items>
            <dx:ListEditItem Text="2020" Value="2020" /><dx:ListEditItem Text="2021" Value="2021" /><dx:ListEditItem Text="2022" Value="2022" />
            <dx:ListEditItem Text="2023" Value="2023" /><dx:ListEditItem Text="2024" Value="2024" /><dx:ListEditItem Text="2025" Value="2025" />
            <dx:ListEditItem Text="2026" Value="2026" /><dx:ListEditItem Text="2027" Value="2027" /><dx:ListEditItem Text="2028" Value="2028" />
            <dx:ListEditItem Text="2029" Value="2029" /><dx:ListEditItem Text="2030" Value="2030" />
        </Items>
    </dx:ASPxComboBox>
    <dx:ASPxButton ID="ExportButton" runat="server" Text="Export" AutoPostBack="false"
        OnClientClick="cpExport.PerformCallback('Export;' + cbReport.GetValue() + ';' + cbMonth.GetValue() + ';' + cbYear.GetValue());" />
    <dx:ASPxCallbackPanel ID="aspxExport" runat="server" ClientInstanceName="cpExport" OnCallback="aspxExport_Callback">
        <asp:HyperLink ID="hpl" runat="server" Visible="false" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
