<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Testing.aspx.cs" Inherits="WebApplication.Pages.Testing" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Bài kiểm tra</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel3" runat="server" ClientInstanceName="cp3" OnCallback="ASPxCallbackPanel3_Callback">
        <a href="javascript:void(0)" onclick="cp.PerformCallback('new;-1');pcImport.Show();">Tạo mới</a>
        <dx:ASPxGridView ID="gvLessions" runat="server" KeyFieldName="Id" ClientInstanceName="gvLessions" SettingsPager-Mode="ShowAllRecords">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="CourseName" Caption="Bài kiểm tra" />
                <dx:GridViewDataTextColumn FieldName="AccountName" Caption="Khách hàng" />
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate>
                        <a href="TestingDetail.aspx?id=<%# Eval("Id") %>">Câu hỏi</a>
                        <a href="TestingCourse.aspx?Id=<%# Eval("Id") %>">Lịch thi</a>
                        <a href="javascript:void(0)" onclick="cp.PerformCallback('edit;<%# Eval("Id") %>');pcImport.Show();">Sửa</a>
                        <a href="javascript:void(0)" onclick="if(confirm('Xóa bài kiểm tra?'))cp.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a>
                    </DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Bài kiểm tra" ClientInstanceName="pcImport">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
                <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                    <dx:LayoutItem runat="server" Caption="Tên bài kiểm tra"><dx:ASPxButtonEdit ID="txtnameedit" runat="server" /></dx:LayoutItem>
                    <asp:Literal ID="ltrbSave" runat="server" />
                </dx:ASPxFormLayout>
            </dx:ASPxCallbackPanel>
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
    <script type="text/javascript">
        // a deletion does not show the list again: it is asked for once the page is back
        window.addEventListener('load', function () {
            var done = Array.prototype.some.call(document.querySelectorAll('span.dxjs'), function (s) {
                return s.getAttribute('data-key') == 'cpAlert' && s.textContent == 'Thành công';
            });
            if (done) cp3.PerformCallback('');
        });
    </script>
</form>
</body>
</html>
