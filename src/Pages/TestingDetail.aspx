<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TestingDetail.aspx.cs" Inherits="WebApplication.Pages.TestingDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Câu hỏi</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp">
        <h2><asp:Label ID="lbname" runat="server" /></h2>
        <dx:ASPxFormLayout ID="formLayout" runat="server">
            <a href="javascript:void(0)" onclick="pcQuestion.Show();">Import câu hỏi</a>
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
                </Columns>
            </dx:ASPxGridView>
        </dx:ASPxFormLayout>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcEdit" runat="server" HeaderText="Câu hỏi" ClientInstanceName="pcEdit">
        <dx:PopupControlContentControl ID="PopupControlContentControl2" runat="server">
            <dx:ASPxCallbackPanel ID="ASPxCallbackPanel2" runat="server" ClientInstanceName="cp2">
                <dx:ASPxFormLayout ID="ASPxFormLayout2" runat="server">
                    <dx:LayoutItem runat="server" Caption="Câu hỏi"><dx:ASPxButtonEdit ID="txtname" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Đáp án đúng">
                        <dx:ASPxComboBox ID="cbcorrect" runat="server">
                            <Items>
                                <dx:ListEditItem Text="A" Value="A" /><dx:ListEditItem Text="B" Value="B" /><dx:ListEditItem Text="C" Value="C" />
                                <dx:ListEditItem Text="D" Value="D" /><dx:ListEditItem Text="E" Value="E" /><dx:ListEditItem Text="F" Value="F" />
                            </Items>
                        </dx:ASPxComboBox>
                    </dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="A"><dx:ASPxButtonEdit ID="txta" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="B"><dx:ASPxButtonEdit ID="txtb" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="C"><dx:ASPxButtonEdit ID="txtc" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="D"><dx:ASPxButtonEdit ID="txtd" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="E"><dx:ASPxButtonEdit ID="txte" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="F"><dx:ASPxButtonEdit ID="txtf" runat="server" /></dx:LayoutItem>
                    <asp:Literal ID="ltrbSave" runat="server" />
                    <dx:ASPxButton ID="ASPxButton2" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcEdit.Hide();" />
                </dx:ASPxFormLayout>
            </dx:ASPxCallbackPanel>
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
    <script type="text/javascript">
        // after a saved import the course's questions are shown again
        window.addEventListener('load', function () {
            var done = Array.prototype.some.call(document.querySelectorAll('span.dxjs'), function (s) {
                return s.getAttribute('data-key') == 'CallbackData' && s.textContent == 'Lưu thành công!';
            });
            if (done) window.location.href = window.location.href;
        });
    </script>
</form>
</body>
</html>
