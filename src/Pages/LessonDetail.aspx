<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LessonDetail.aspx.cs" Inherits="WebApplication.Pages.LessonDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Nội dung bài học</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <h2><asp:Label ID="lbname" runat="server" /></h2>
        <dx:ASPxFormLayout ID="formLayout" runat="server">
            <a href="javascript:void(0)" onclick="pcImport.Show();">Thêm slide</a>
            <a href="javascript:void(0)" onclick="pcQuestion.Show();">Import câu hỏi</a>
            <h3>Slide</h3>
            <div id="slidesDel">
                <asp:Repeater ID="rptGalleryDel" runat="server" OnItemDataBound="rptGalleryDel_ItemDataBound">
                    <ItemTemplate>
                        <div class="slide" data-id="<%# Eval("Id") %>">
                            <asp:Literal ID="ltrSlide" runat="server" Text='<%# Eval("IsVideo") + ";" + Eval("SlideContent") %>' />
                            <a href="javascript:void(0)" onclick="if(confirm('Xóa slide?'))cp.PerformCallback('delSlide_<%# Eval("Id") %>');">Xóa</a>
                        </div>
                    </ItemTemplate>
                </asp:Repeater>
            </div>
            <h3>Sắp xếp</h3>
            <ol id="sortList">
                <asp:Repeater ID="rptGallery" runat="server" OnItemDataBound="rptGallery_ItemDataBound">
                    <ItemTemplate>
                        <li data-id="<%# Eval("Id") %>"><input type="number" value="<%# Container.ItemIndex + 1 %>" />
                            <asp:Literal ID="ltrSlide" runat="server" Text='<%# Eval("IsVideo") + ";" + Eval("SlideContent") %>' /></li>
                    </ItemTemplate>
                </asp:Repeater>
            </ol>
            <a href="javascript:void(0)" onclick="sortSlides();">Lưu thứ tự</a>
            <h3>Câu hỏi</h3>
            <dx:ASPxGridView ID="gvQuestion" runat="server" KeyFieldName="QuestionId">
                <Columns>
                    <dx:GridViewDataTextColumn FieldName="QuestionName" Caption="Câu hỏi" />
                    <dx:GridViewDataTextColumn FieldName="ansTrue" Caption="Đáp án đúng" />
                    <dx:GridViewDataTextColumn FieldName="ansA" Caption="A" />
                    <dx:GridViewDataTextColumn FieldName="ansB" Caption="B" />
                    <dx:GridViewDataTextColumn FieldName="ansC" Caption="C" />
                    <dx:GridViewDataTextColumn FieldName="ansD" Caption="D" />
                    <dx:GridViewDataTextColumn FieldName="ansE" Caption="E" />
                    <dx:GridViewDataTextColumn FieldName="ansF" Caption="F" />
                    <dx:GridViewDataTextColumn FieldName="QuestionId" Caption="">
                        <DataItemTemplate>
                            <a href="javascript:void(0)" onclick="if(confirm('Xóa câu hỏi?'))cp.PerformCallback('delQuestion_<%# Eval("QuestionId") %>');">Xóa</a>
                        </DataItemTemplate>
                    </dx:GridViewDataTextColumn>
                </Columns>
            </dx:ASPxGridView>
        </dx:ASPxFormLayout>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Thêm slide (ảnh, video mp4)" ClientInstanceName="pcImport">
        <dx:PopupControlContentControl ID="PopupControlContentControl3" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout2" runat="server">
                <dx:ASPxUploadControl ID="upImages" runat="server" OnFileUploadComplete="upImages_FileUploadComplete">
                    <AdvancedModeSettings EnableMultiSelect="true" />
                </dx:ASPxUploadControl>
                <dx:ASPxButton ID="btOK" runat="server" Text="Lưu" />
                <dx:ASPxButton ID="btCancel" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImport.Hide();" />
            </dx:ASPxFormLayout>
        </dx:PopupControlContentControl>
    </dx:ASPxPopupControl>

    <dx:ASPxPopupControl ID="pcQuestion" runat="server" HeaderText="Import câu hỏi (.xlsx)" ClientInstanceName="pcQuestion">
        <dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                <dx:ASPxUploadControl ID="upQuestion" runat="server" OnFileUploadComplete="upQuestion_FileUploadComplete" />
                <dx:ASPxButton ID="btOKQ" runat="server" Text="Import" />
                <dx:ASPxButton ID="btCancelQ" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcQuestion.Hide();" />
            </dx:ASPxFormLayout>
        </dx:PopupControlContentControl>
    </dx:ASPxPopupControl>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <script type="text/javascript">
        // the slides in the order of the numbers typed: "sort_{id1}_{id2}_..."
        function sortSlides() {
            var items = Array.prototype.slice.call(document.querySelectorAll('#sortList li'));
            items.sort(function (a, b) { return a.querySelector('input').value - b.querySelector('input').value; });
            cp.PerformCallback('sort_' + items.map(function (li) { return li.getAttribute('data-id'); }).join('_'));
        }
        // after a deletion ("1") or a saved upload, the lesson is shown again
        window.addEventListener('load', function () {
            var done = Array.prototype.some.call(document.querySelectorAll('span.dxjs'), function (s) {
                var key = s.getAttribute('data-key');
                return (key == 'cpAlert' && s.textContent == '1') || (key == 'CallbackData' && s.textContent == 'Lưu thành công!');
            });
            if (done) cp.PerformCallback('filter');
        });
    </script>
</form>
</body>
</html>
