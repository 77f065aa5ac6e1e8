<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OnlineTesting.aspx.cs" Inherits="WebApplication.Pages.Employee.OnlineTesting" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Thi trực tuyến</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <h2><asp:Literal ID="ltrname" runat="server" /></h2>
        <p>Số câu: <asp:Label ID="lbtotal" runat="server" /> &nbsp; Lần thi: <asp:Label ID="lbfinish" runat="server" />
            &nbsp; Thời gian còn lại: <span id="countdown"></span></p>
        <p id="result"></p>
        <asp:Repeater ID="rpNumber" runat="server">
            <ItemTemplate><a href="#q<%# Eval("QuestionId") %>"><%# Container.ItemIndex + 1 %></a> </ItemTemplate>
        </asp:Repeater>
        <asp:Repeater ID="rptQuestion" runat="server">
            <ItemTemplate>
                <div class="question" id="q<%# Eval("QuestionId") %>">
                    <p><b><%# Container.ItemIndex + 1 %>.</b> <%# Eval("QuestionName") %></p>
                    <asp:Repeater ID="rptAnswer" runat="server" DataSource='<%# LoadTraLoi(Eval("QuestionId").ToString()) %>'>
                        <ItemTemplate>
                            <label><input type="radio" name="ans<%# Eval("QuestionId") %>" value="<%# Eval("ansKey") %>" data-log="<%# Eval("LogId") %>"
                                onclick="answer(this);" /> <%# Eval("ansKey") %>. <%# Eval("ansName") %></label><br />
                        </ItemTemplate>
                    </asp:Repeater>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <a href="javascript:void(0)" onclick="finishTest();">Nộp bài</a>
    </dx:ASPxCallbackPanel>
    <script type="text/javascript">
        // the answers picked and the end of the countdown outlive the postbacks of the clicks (kept in sessionStorage)
        var key = 'test' + location.pathname + location.search + '_';
        if (!<%= IsPostBack ? "true" : "false" %>) {
            sessionStorage[key + 'end'] = Date.now() + <%= timeInterval %> * 1000;
            sessionStorage.removeItem(key + 'done');
        }
        function answer(r) {
            sessionStorage[key + r.name] = r.value;
            cp.PerformCallback('updateAns;' + r.getAttribute('data-log') + ';' + r.value);
        }
        function finishTest() {
            sessionStorage[key + 'done'] = '1';
            cp.PerformCallback('finishtest');
        }
        window.addEventListener('load', function () {
            Array.prototype.forEach.call(document.querySelectorAll('input[type=radio]'), function (r) {
                if (sessionStorage[key + r.name] == r.value) r.checked = true;
            });
            Array.prototype.forEach.call(document.querySelectorAll('span.dxjs'), function (s) {
                if (s.getAttribute('data-key') != 'cpAlert') return;
                var p = s.textContent.split(';');
                document.getElementById('result').textContent = p.length == 2 ? 'Đúng ' + p[1] + ' / ' + p[0] + ' câu' : s.textContent;
            });
            var tick = function () {
                var left = Math.max(0, Math.round((sessionStorage[key + 'end'] - Date.now()) / 1000));
                document.getElementById('countdown').textContent = Math.floor(left / 60) + ':' + ('0' + left % 60).slice(-2);
                if (left == 0 && !sessionStorage[key + 'done']) finishTest();
            };
            tick();
            setInterval(tick, 1000);
        });
    </script>
</form>
</body>
</html>
