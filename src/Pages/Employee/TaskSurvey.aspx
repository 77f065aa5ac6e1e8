<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskSurvey.aspx.cs" Inherits="WebApplication.Pages.Employee.TaskSurvey" %>
<%@ Import Namespace="System.Linq" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%# "Khảo sát" %></title>
<script type="text/javascript">var timeInterval = <%= timeInterval %>;</script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsTask" runat="server" TypeName="LogicTier.Controllers.TaskBL" SelectMethod="getTaskBanks">
        <SelectParameters><asp:QueryStringParameter Name="taskId" QueryStringField="Id" Type="Int32" DefaultValue="0" /></SelectParameters>
    </asp:ObjectDataSource>
    <dx:ASPxPanel ID="TopPanel" runat="server">
        <dx:ASPxMenu ID="NavMenu" runat="server" />
        <asp:LinkButton ID="btLogOut" runat="server" Text="Đăng xuất" OnClick="btLogOut_Click" />
    </dx:ASPxPanel>
    <asp:Literal ID="ltrname" runat="server" />
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <dx:ASPxCallbackPanel ID="aspxCallback" runat="server" ClientInstanceName="cb" OnCallback="aspxCallback_Callback">
        <asp:Repeater ID="rpTask" runat="server" DataSourceID="odsTask">
            <ItemTemplate>
                <div class="question">
                    <dx:ASPxLabel ID="lbTaskId" runat="server" Text='<%# Eval("TaskId") %>' Visible="false" />
                    <dx:ASPxLabel ID="lblBankId" runat="server" Text='<%# Eval("BankId") %>' Visible="false" />
                    <dx:ASPxLabel ID="lblType" runat="server" Text='<%# Eval("ControllType") %>' Visible="false" />
                    <dx:ASPxLabel ID="lblRequired" runat="server" Text='<%# Eval("Required") %>' Visible="false" />
                    <p><%# Eval("BankIndex") %>. <%# Eval("BankContent") %><%# Convert.ToString(Eval("Required")) == "1" ? " *" : "" %></p>
                    <dx:ASPxRadioButtonList ID="radioAnswer" runat="server" DataSource='<%# getAnswer((int?)Eval("BankId")) %>' TextField="AnsContent" ValueField="AnsId"
                        ValueType="System.Int32" RepeatDirection="Vertical" Visible='<%# Convert.ToString(Eval("ControllType")) == "cklist" %>' />
                    <dx:ASPxCheckBoxList ID="cboxAnser" runat="server" DataSource='<%# getAnswer((int?)Eval("BankId")) %>' TextField="AnsContent" ValueField="AnsId"
                        ValueType="System.Int32" RepeatDirection="Vertical" Visible='<%# Convert.ToString(Eval("ControllType")) == "ckbox" %>' />
                    <dx:ASPxMemo ID="txtAnswer" runat="server" ToolTip='<%# getAnswer((int?)Eval("BankId")).Select(a => a.AnsId).FirstOrDefault() ?? 0 %>'
                        Visible='<%# Convert.ToString(Eval("ControllType")) == "txbox" %>' />
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <input type="button" value="Gửi khảo sát" onclick="cb.PerformCallback('submit');" />
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
