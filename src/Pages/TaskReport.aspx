<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskReport.aspx.cs" Inherits="WebApplication.Pages.TaskReport" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Báo cáo khảo sát</title></head>
<body>
<form id="form1" runat="server">
    <asp:ScriptManager ID="ScriptManager1" runat="server" />
    <h1>Báo cáo khảo sát</h1>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <dx:ASPxComboBox ID="cbSurvey" runat="server" TextField="TaskName" ValueField="Id" ValueType="System.Int32" />
            <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" OnClick="FilterButton_Click" />
            <dx:ASPxButton ID="ExportButton" runat="server" Text="Xuất" OnClick="ExportButton_Click" />
            <ul id="survey"><asp:Literal ID="ltrSurvey" runat="server" /></ul>
            <script type="text/javascript">if (typeof Highcharts !== 'undefined' && typeof svchart === 'function') svchart();</script>
        </ContentTemplate>
    </asp:UpdatePanel>
</form>
</body>
</html>
