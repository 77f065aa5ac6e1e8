<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="DisplayImageDetailNew.ascx.cs" Inherits="WebApplication.UserControls.DisplayImageDetailNew" %>
<dx:ASPxCallbackPanel ID="aspxCallbackLoadImage" runat="server" ClientInstanceName="cpLoadImage" OnCallback="aspxCallbackLoadImage_Callback">
    <div class="product">REF:
    <asp:Repeater ID="rptREF" runat="server">
        <ItemTemplate>
            <span class="photo"><img width="120" src="<%# ResolveUrl(Convert.ToString(Eval("PhotoUrl"))) %>" /> <%# Eval("Model") %>
                <dx:ASPxCheckBox ID="ckchoose" runat="server" /> <asp:Label ID="lblId" runat="server" Text='<%# Eval("Id") %>' /></span>
        </ItemTemplate>
    </asp:Repeater>
    </div>
    <div class="product">WM:
    <asp:Repeater ID="rptWM" runat="server">
        <ItemTemplate>
            <span class="photo"><img width="120" src="<%# ResolveUrl(Convert.ToString(Eval("PhotoUrl"))) %>" /> <%# Eval("Model") %>
                <dx:ASPxCheckBox ID="ckchoose" runat="server" /> <asp:Label ID="lblId" runat="server" Text='<%# Eval("Id") %>' /></span>
        </ItemTemplate>
    </asp:Repeater>
    </div>
    <div class="product">RAC:
    <asp:Repeater ID="rptRAC" runat="server">
        <ItemTemplate>
            <span class="photo"><img width="120" src="<%# ResolveUrl(Convert.ToString(Eval("PhotoUrl"))) %>" /> <%# Eval("Model") %>
                <dx:ASPxCheckBox ID="ckchoose" runat="server" /> <asp:Label ID="lblId" runat="server" Text='<%# Eval("Id") %>' /></span>
        </ItemTemplate>
    </asp:Repeater>
    </div>
    <div class="product">VC:
    <asp:Repeater ID="rptVC" runat="server">
        <ItemTemplate>
            <span class="photo"><img width="120" src="<%# ResolveUrl(Convert.ToString(Eval("PhotoUrl"))) %>" /> <%# Eval("Model") %>
                <dx:ASPxCheckBox ID="ckchoose" runat="server" /> <asp:Label ID="lblId" runat="server" Text='<%# Eval("Id") %>' /></span>
        </ItemTemplate>
    </asp:Repeater>
    </div>
    <div class="product">AP:
    <asp:Repeater ID="rptAP" runat="server">
        <ItemTemplate>
            <span class="photo"><img width="120" src="<%# ResolveUrl(Convert.ToString(Eval("PhotoUrl"))) %>" /> <%# Eval("Model") %>
                <dx:ASPxCheckBox ID="ckchoose" runat="server" /> <asp:Label ID="lblId" runat="server" Text='<%# Eval("Id") %>' /></span>
        </ItemTemplate>
    </asp:Repeater>
    </div>
    <div class="product">RC:
    <asp:Repeater ID="rptRC" runat="server">
        <ItemTemplate>
            <span class="photo"><img width="120" src="<%# ResolveUrl(Convert.ToString(Eval("PhotoUrl"))) %>" /> <%# Eval("Model") %>
                <dx:ASPxCheckBox ID="ckchoose" runat="server" /> <asp:Label ID="lblId" runat="server" Text='<%# Eval("Id") %>' /></span>
        </ItemTemplate>
    </asp:Repeater>
    </div>
    <dx:ASPxButton ID="btnExport" runat="server" Text="Export" AutoPostBack="false" OnClientClick="cpLoadImage.PerformCallback('IsExport');" />
    <dx:ASPxButton ID="btnDelete" runat="server" Text="Delete" AutoPostBack="false" OnClientClick="cpLoadImage.PerformCallback('Delete');" />
</dx:ASPxCallbackPanel>
