<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="WebApplication.Pages.WebForm1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Import sell-out</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxUploadControl ID="upFile" runat="server" ClientInstanceName="upFile" OnFileUploadComplete="upFile_FileUploadComplete" />
    <dx:ASPxButton ID="bSubmit" runat="server" Text="Import" AutoPostBack="false" OnClientClick="upFile.Upload();" />
    <script type="text/javascript">
        // the rows that were not saved come back marked in the workbook: download it
        window.addEventListener('load', function () {
            var s = document.querySelector('span.dxjs[data-key="CallbackData"]');
            if (s) window.location = s.textContent;
        });
    </script>
</form>
</body>
</html>
