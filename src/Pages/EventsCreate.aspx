<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EventsCreate.aspx.cs" Inherits="WebApplication.Pages.EventsCreate" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxHtmlEditor" TagPrefix="dxhe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sự kiện</title>
<script type="text/javascript">
    function NavigateSlide(id) { window.location = 'EventsSlide.aspx?Id=' + id; }
    // Saving posts the form: the attachment waits for its own upload (after the save, as "UploadFile_" asks).
    function SaveForm(p) {
        var f = document.querySelector('input[type="file"][name="UploadControl"]');
        if (f) f.disabled = true;
        __doPostBack('FormCallback', p);
    }
</script>
</head>
<body>
<form id="form1" runat="server">
    <h1>Sự kiện</h1>
    <a href="Events.aspx">Danh sách sự kiện</a>
    <asp:Literal ID="ltrAddSlide" runat="server" />
    <dx:ASPxCallbackPanel ID="FormCallback" runat="server" ClientInstanceName="FormCallback" OnCallback="FormCallback_Callback">
        <asp:HiddenField ID="hfId" runat="server" />
        <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
            <dx:LayoutItem runat="server" Caption="Tiêu đề"><dx:ASPxButtonEdit ID="txtEventsName" runat="server" Width="500" /></dx:LayoutItem>
            <dx:LayoutItem runat="server" Caption="Nội dung"><dxhe:ASPxHtmlEditor ID="editorContent" runat="server" /></dx:LayoutItem>
            <dx:LayoutItem runat="server" Caption="Ngày đăng"><dx:ASPxDateEdit ID="deDatePost" runat="server" OnInit="deDatePost_Init" /></dx:LayoutItem>
            <dx:LayoutItem runat="server" Caption="Trạng thái">
                <dx:ASPxRadioButtonList ID="rdStatus" runat="server" RepeatDirection="Horizontal">
                    <Items><dx:ListEditItem Text="Hiển thị" Value="1" /><dx:ListEditItem Text="Ẩn" Value="0" /></Items>
                </dx:ASPxRadioButtonList>
            </dx:LayoutItem>
            <dx:LayoutItem runat="server" Caption="Ảnh đại diện"><dx:ASPxBinaryImage ID="ImageControl" runat="server" EditingSettings-Enabled="true" Width="200" /></dx:LayoutItem>
            <dx:LayoutItem runat="server" Caption="Tệp đính kèm">
                <asp:HyperLink ID="hpAttach" runat="server" Text="Tệp đính kèm" Target="_blank" Visible="false" />
                <dx:ASPxCheckBox ID="ckDelete" runat="server" Text="Xóa tệp đính kèm" Visible="false" />
                <dx:ASPxUploadControl ID="UploadControl" runat="server" ClientInstanceName="UploadControl" ShowUploadButton="true" UploadButtonText="Tải tệp lên"
                    OnFileUploadComplete="UploadControl_FileUploadComplete" />
            </dx:LayoutItem>
        </dx:ASPxFormLayout>
        <asp:Literal ID="ltrbSave" runat="server" />
    </dx:ASPxCallbackPanel>
    <script type="text/javascript">FormCallback.PerformCallback = SaveForm;</script>
</form>
</body>
</html>
