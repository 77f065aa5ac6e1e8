<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MonthlyAttendance.ascx.cs" Inherits="WebApplication.UserControls.MonthlyAttendance" %>
<dx:ASPxComboBox ID="cbYear" runat="server" onchange="monthlyAttendance();" />
<dx:ASPxComboBox ID="cbMonth" runat="server" onchange="monthlyAttendance();" />
<pre id="monthlyAttendanceData"></pre>
<script type="text/javascript">
    function monthlyAttendance() {
        var year = document.getElementById('<%= cbYear.ClientID %>').value, month = document.getElementById('<%= cbMonth.ClientID %>').value;
        var xhr = new XMLHttpRequest();
        xhr.open('GET', '<%= ResolveUrl("~/Handler/MonthlyAttendanceHandler.ashx") %>?by=Total&year=' + year + '&month=' + month
            + '&username=' + encodeURIComponent('<%= HttpUtility.JavaScriptStringEncode(Session["UserInfo"] == null ? "" : ((LogicTier.Models.Employee)Session["UserInfo"]).UserName) %>'));
        xhr.onload = function () { document.getElementById('monthlyAttendanceData').textContent = xhr.responseText; };
        xhr.send();
    }
</script>
