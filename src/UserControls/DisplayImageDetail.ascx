<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="DisplayImageDetail.ascx.cs" Inherits="WebApplication.UserControls.DisplayImageDetail" %>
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
    <div class="slides">
    <asp:Repeater ID="rpppsilde" runat="server">
        <ItemTemplate>
            <div class="slide"><%# Eval("ShopName") %> <%# Eval("ReportDate") %> <%# Eval("Product") %> <%# Eval("Model") %><br />
                <img class="img1" width="160" src="<%# Eval("img1") == null ? "" : "data:image/jpeg;base64," + Convert.ToBase64String((byte[])Eval("img1")) %>" /><img class="img2" width="160" src="<%# Eval("img2") == null ? "" : "data:image/jpeg;base64," + Convert.ToBase64String((byte[])Eval("img2")) %>" />
                <img class="img3" width="160" src="<%# Eval("img3") == null ? "" : "data:image/jpeg;base64," + Convert.ToBase64String((byte[])Eval("img3")) %>" /><img class="img4" width="160" src="<%# Eval("img4") == null ? "" : "data:image/jpeg;base64," + Convert.ToBase64String((byte[])Eval("img4")) %>" /></div>
        </ItemTemplate>
    </asp:Repeater>
    </div>
</dx:ASPxCallbackPanel>
