<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="EventsSlide.aspx.cs" Inherits="WebApplication.Pages.EventsSlide" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Slide sự kiện</title>
<style type="text/css">.img-slide { max-width: 200px; max-height: 125px; }</style>
<script type="text/javascript">
    function MoveUp(a) {
        var li = a.parentNode;
        if (li.previousElementSibling) li.parentNode.insertBefore(li, li.previousElementSibling);
    }
    function SaveSort() {
        var ids = Array.prototype.map.call(document.querySelectorAll('#slides li'), function (li) { return li.getAttribute('data-id'); });
        if (ids.length > 0) TabPage.PerformCallback('sort_' + ids.join('_'));
    }
    // The slide's caption goes to the web service FunctionArticleService.SaveImageName.
    function SaveName(id, input) {
        var x = new XMLHttpRequest();
        x.open('POST', 'FunctionArticleService.asmx/SaveImageName');
        x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        x.onload = function () { alert(x.status == 200 ? JSON.parse(x.responseText).d : x.statusText); };
        x.send(JSON.stringify({ Id: id, value: input.value }));
    }
</script>
</head>
<body>
<form id="form1" runat="server">
    <h1>Slide sự kiện</h1>
    <a href="Events.aspx">Danh sách sự kiện</a>
    <dx:ASPxPageControl ID="TabPage" runat="server" ClientInstanceName="TabPage" OnCallback="aspxCallback_Callback">
        <dx:TabPage runat="server" Text="Slide">
            <div class="slide-show">
                <asp:Repeater ID="rptGallery" runat="server" OnItemDataBound="rptGallery_ItemDataBound">
                    <ItemTemplate><asp:Literal ID="ltrSlide" runat="server" Text='<%# Eval("ImagePath") %>' /></ItemTemplate>
                </asp:Repeater>
            </div>
        </dx:TabPage>
        <dx:TabPage runat="server" Text="Danh sách ảnh">
            <ul id="slides">
                <asp:Repeater ID="rplistGallery" runat="server" OnItemDataBound="rplistGallery_ItemDataBound">
                    <ItemTemplate>
                        <li data-id='<%# Eval("Id") %>'>
                            <asp:Literal ID="ltrSlide" runat="server" Text='<%# Eval("ImagePath") %>' />
                            <input type="text" value='<%# HttpUtility.HtmlAttributeEncode(Convert.ToString(Eval("ImageName"))) %>' />
                            <a href="javascript:void(0)" onclick="SaveName(<%# Eval("Id") %>, this.previousElementSibling);">Lưu tên</a>
                            <a href="javascript:void(0)" onclick="MoveUp(this);">Lên</a>
                            <a href="javascript:void(0)" onclick="if (confirm('Xóa ảnh?')) TabPage.PerformCallback('x_<%# Eval("Id") %>');">Xóa</a>
                        </li>
                    </ItemTemplate>
                </asp:Repeater>
            </ul>
            <a href="javascript:void(0)" onclick="SaveSort();">Lưu thứ tự</a>
        </dx:TabPage>
    </dx:ASPxPageControl>

    <dx:ASPxPopupControl ID="popup" runat="server" HeaderText="Thêm ảnh">
        <dx:PopupControlContentControl ID="PopupControlContentControl3" runat="server">
            <dx:ASPxPageControl ID="pageControl" runat="server">
                <dx:TabPage runat="server" Text="Tải ảnh lên">
                    <dx:ASPxCallbackPanel ID="slideCallback" runat="server">
                        <dx:ASPxFormLayout ID="ASPxFormLayout3" runat="server">
                            <dx:LayoutItem runat="server" Caption="Ảnh">
                                <dx:ASPxUploadControl ID="upImages" runat="server" OnFileUploadComplete="upImages_FileUploadComplete">
                                    <AdvancedModeSettings EnableMultiSelect="true" />
                                    <ValidationSettings AllowedFileExtensions=".jpg, .jpeg, .png, .gif, .bmp" />
                                </dx:ASPxUploadControl>
                            </dx:LayoutItem>
                        </dx:ASPxFormLayout>
                        <dx:ASPxButton ID="bSubmit2" runat="server" Text="Lưu" />
                    </dx:ASPxCallbackPanel>
                </dx:TabPage>
            </dx:ASPxPageControl>
        </dx:PopupControlContentControl>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
