<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskResult.aspx.cs" Inherits="WebApplication.Pages.Employee.TaskResult" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Khảo sát</title>
<script type="text/javascript">var timeInterval = <%= timeInterval %>;</script>
</head>
<body>
<form id="form1" runat="server">
    <dx:ASPxPanel ID="Panel1" runat="server">
        <dx:ASPxCallbackPanel ID="aspxCallback" runat="server" ClientInstanceName="cb" OnCallback="aspxCallback_Callback">
            <asp:Repeater ID="rpTask" runat="server">
                <ItemTemplate>
                    <div class="question">
                        <p><%# Eval("BankIndex") %>. <%# Eval("BankContent") %><%# Convert.ToString(Eval("Required")) == "1" ? " *" : "" %></p>
                        <asp:Repeater ID="rpAnswer" runat="server" DataSource='<%# getAnswer((int?)Eval("BankId")) %>'>
                            <ItemTemplate>
                                <label><input type='<%# Convert.ToString(Eval("ControllType")) == "ckbox" ? "checkbox" : "radio" %>' name='q<%# Eval("BankId") %>'
                                    onclick="cb.PerformCallback('updateAns;<%# Eval("TaskId") %>;<%# Eval("BankId") %>;<%# Eval("AnsId") %>');" <%# Convert.ToString(Eval("Chosen")) == "1" ? "checked" : "" %> />
                                    <%# Eval("AnsContent") %></label><br />
                            </ItemTemplate>
                        </asp:Repeater>
                    </div>
                </ItemTemplate>
            </asp:Repeater>
            <input type="button" value="Hoàn thành" onclick="cb.PerformCallback('finish');" />
        </dx:ASPxCallbackPanel>
    </dx:ASPxPanel>
    <asp:Literal ID="ltrname" runat="server" />
</form>
</body>
</html>
