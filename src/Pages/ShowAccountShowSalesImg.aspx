<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShowAccountShowSalesImg.aspx.cs" Inherits="WebApplication.Pages.ImageAnswerUpload" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Hình trả lời</title></head>
<body>
<form id="form1" runat="server">
    <asp:Image ID="Image1" runat="server" Width="250" />
    <asp:FileUpload ID="upFile" runat="server" />
    <asp:Button ID="btnAdd" runat="server" Text="Tải lên" OnClick="btnAdd_Click" />
</form>
</body>
</html>
