<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ImportFile.aspx.cs" Inherits="WebApplication.Pages.ImportFile" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Import số lượng theo vùng</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxFormLayout ID="ASPxFormLayout2" runat="server">
        <dx:LayoutItem runat="server" Caption="File (sheet Import)">
            <dx:ASPxUploadControl ID="upFile" runat="server" OnFileUploadComplete="upFile_FileUploadComplete" />
        </dx:LayoutItem>
        <dx:ASPxButton ID="ASPxButton2" runat="server" Text="Import" />
    </dx:ASPxFormLayout>
</form>
</body>
</html>
