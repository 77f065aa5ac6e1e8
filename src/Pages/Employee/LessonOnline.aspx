<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LessonOnline.aspx.cs" Inherits="WebApplication.Pages.Employee.LessonOnline" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Học trực tuyến</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <asp:HiddenField ID="hfSelected" runat="server" />
        <asp:HiddenField ID="hfTotal" runat="server" />
        <asp:Literal ID="ltrDocs" runat="server" />
        <asp:Repeater ID="rptLessions" runat="server">
            <ItemTemplate>
                <div class="slide">
                    <%# (bool)Eval("IsVideo")
                        ? "<video controls width=\"1140\" src=\"" + HttpUtility.HtmlEncode(Eval("SlideContent")) + "\"></video>"
                        : "<img class=\"img-responsive\" src=\"" + HttpUtility.HtmlEncode(Eval("SlideContent")) + "\" />" %>
                </div>
            </ItemTemplate>
        </asp:Repeater>
        <div id="pages" runat="server">
            <dx:ASPxButton ID="btPrev" runat="server" Text="Prev" Visible="false" AutoPostBack="false" OnClientClick="cp.PerformCallback('Prev');" />
            <dx:ASPxLabel ID="lbTotalPage" runat="server" />
            <dx:ASPxButton ID="btNext" runat="server" Text="Next" AutoPostBack="false" OnClientClick="cp.PerformCallback('Next');" />
        </div>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
