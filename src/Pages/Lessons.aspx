<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Lessons.aspx.cs" Inherits="WebApplication.Pages.Lessons" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Bài học</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel3" runat="server" ClientInstanceName="cp3" OnCallback="ASPxCallbackPanel3_Callback">
        <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
            <dx:LayoutItem runat="server" Caption="Tên bài học"><dx:ASPxButtonEdit ID="txtname" runat="server" /></dx:LayoutItem>
            <dx:LayoutItem runat="server" Caption="Sản phẩm">
                <dx:ASPxComboBox ID="cbCategories" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Id" />
            </dx:LayoutItem>
            <dx:ASPxButton ID="btFilter" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp3.PerformCallback('filter');" />
            <dx:ASPxButton ID="btCreateNew" runat="server" Text="Tạo mới" AutoPostBack="false" OnClientClick="cp.PerformCallback('new;-1');pcImport.Show();" />
            <dx:ASPxButton ID="btSort" runat="server" Text="Sắp xếp" AutoPostBack="false" OnClientClick="pcSort.Show();" />
        </dx:ASPxFormLayout>
        <dx:ASPxGridView ID="gvLessions" runat="server" KeyFieldName="Id" ClientInstanceName="gvLessions">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="CourseName" Caption="Bài học" />
                <dx:GridViewDataTextColumn FieldName="ProductName" Caption="Sản phẩm" />
                <dx:GridViewDataTextColumn FieldName="AccountName" Caption="Khách hàng" />
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate>
                        <a href="LessonDetail.aspx?id=<%# Eval("Id") %>">Nội dung</a>
                        <a href="javascript:void(0)" onclick="cp.PerformCallback('edit;<%# Eval("Id") %>');pcImport.Show();">Sửa</a>
                        <a href="javascript:void(0)" onclick="if(confirm('Xóa bài học?'))cp.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a>
                    </DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Bài học" ClientInstanceName="pcImport">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
                <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                    <dx:LayoutItem runat="server" Caption="Draviria"><dx:ASPxCheckBox ID="ckDraviria" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Tên bài học"><dx:ASPxButtonEdit ID="txtnameedit" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Sản phẩm">
                        <dx:ASPxComboBox ID="cbCategoriesedit" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Id" />
                    </dx:LayoutItem>
                    <asp:Literal ID="ltrbSave" runat="server" />
                </dx:ASPxFormLayout>
            </dx:ASPxCallbackPanel>
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>

    <dx:ASPxPopupControl ID="pcSort" runat="server" HeaderText="Sắp xếp bài học" ClientInstanceName="pcSort">
        <dx:ASPxPanel ID="ASPxPanel1" runat="server">
            <dx:ASPxCallbackPanel ID="ASPxCallbackPanel2" runat="server" ClientInstanceName="cp2" OnCallback="ASPxCallbackPanel2_Callback">
                <ol id="sortList">
                    <asp:Repeater ID="rptGallery" runat="server">
                        <ItemTemplate>
                            <li data-id="<%# Eval("Id") %>"><input type="number" value="<%# Container.ItemIndex + 1 %>" /> <%# Eval("CourseName") %></li>
                        </ItemTemplate>
                    </asp:Repeater>
                </ol>
                <a href="javascript:void(0)" onclick="sortLessons();">Lưu thứ tự</a>
            </dx:ASPxCallbackPanel>
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
    <asp:HiddenField ID="hfLessionId" runat="server" />
    <script type="text/javascript">
        // the lessons in the order of the numbers typed: "sort_{id1}_{id2}_..."
        function sortLessons() {
            var items = Array.prototype.slice.call(document.querySelectorAll('#sortList li'));
            items.sort(function (a, b) { return a.querySelector('input').value - b.querySelector('input').value; });
            cp2.PerformCallback('sort_' + items.map(function (li) { return li.getAttribute('data-id'); }).join('_'));
        }
        // a deletion or a sort does not show the list again: it is asked for once the page is back
        window.addEventListener('load', function () {
            var done = Array.prototype.some.call(document.querySelectorAll('span.dxjs'), function (s) {
                return s.getAttribute('data-key') == 'cpAlert' && (s.textContent == 'Thành công' || s.textContent == '1');
            });
            if (done) cp3.PerformCallback('');
        });
    </script>
</form>
</body>
</html>
