<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PGAssesment.aspx.cs" Inherits="WebApplication.Pages.Suppervisor.PGAssesment" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Đánh giá PG</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <dx:ASPxCallback ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cb" OnCallback="ASPxCallbackPanel1_Callback" />
    <h2>Đánh giá PG</h2>
    <p>Chấm điểm (1 - 5) ba dòng: kiến thức, kiến thức, tác phong.</p>
    <table>
        <tr><th>PG</th><th>Bài kiểm tra</th><th>Đúng</th><th>%</th><th>Kiến thức</th><th>Tác phong</th><th>Điểm</th></tr>
        <asp:Repeater ID="RpAssessment" runat="server">
            <ItemTemplate>
                <tr class="place" data-id="<%# Eval("Id") %>">
                    <td><%# Eval("EmployeeName") %></td><td><%# Eval("CourseName") %></td><td><%# Eval("NoCorrect") %></td>
                    <td><%# Eval("Percent") %></td><td><%# Eval("Knowledge") %></td><td><%# Eval("Manner") %></td>
                    <td><asp:PlaceHolder ID="phScore" runat="server" Visible='<%# Container.ItemIndex < 3 %>'>
                        <%# new[] { "Kiến thức", "Kiến thức", "Tác phong" }[Math.Min(Container.ItemIndex, 2)] %>
                        <label><input type="radio" name="radio<%# Container.ItemIndex + 1 %>" value="1" onclick="score(this);" />1</label>
                        <label><input type="radio" name="radio<%# Container.ItemIndex + 1 %>" value="2" onclick="score(this);" />2</label>
                        <label><input type="radio" name="radio<%# Container.ItemIndex + 1 %>" value="3" onclick="score(this);" />3</label>
                        <label><input type="radio" name="radio<%# Container.ItemIndex + 1 %>" value="4" onclick="score(this);" />4</label>
                        <label><input type="radio" name="radio<%# Container.ItemIndex + 1 %>" value="5" onclick="score(this);" />5</label>
                    </asp:PlaceHolder></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
    <dx:ASPxPopupControl ID="pcAlert" runat="server" HeaderText="Lưu đánh giá" ClientInstanceName="pcAlert">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxButton ID="btOK" runat="server" Text="Lưu đánh giá" AutoPostBack="false" OnClientClick="save();" />
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
    <script type="text/javascript">
        // each pick is sent at once ("radio1;4"); the save names the first three places: "assessSave;a_{id1},b_{id2},c_{id3}"
        function score(r) {
            sessionStorage['assess_' + r.name] = r.value;
            cb.PerformCallback(r.name + ';' + r.value);
        }
        function save() {
            var ids = Array.prototype.map.call(document.querySelectorAll('tr.place'), function (tr) { return tr.getAttribute('data-id'); });
            ['radio1', 'radio2', 'radio3'].forEach(function (n) { sessionStorage.removeItem('assess_' + n); });
            cb.PerformCallback('assessSave;' + ['a', 'b', 'c'].map(function (p, i) { return p + '_' + ids[i]; }).join(','));
        }
        window.addEventListener('load', function () {
            Array.prototype.forEach.call(document.querySelectorAll('input[type=radio]'), function (r) {
                if (sessionStorage['assess_' + r.name] == r.value) r.checked = true;
            });
        });
    </script>
</form>
</body>
</html>
