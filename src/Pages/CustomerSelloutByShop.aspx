<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerSelloutByShop.aspx.cs" Inherits="WebApplication.Pages.CustomerSelloutByShop" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sell-out by shop</title></head>
<body>
<form id="form1" runat="server">
    <h1>Sell-out by shop</h1>
    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="aspCallbackPanel" OnCallback="aspCallbackPanel_Callback">
        <dx:ASPxHiddenField ID="hdfChart" runat="server" />
        <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
            <dx:TabPage runat="server" Text="Daily">
                <p>Day: <asp:Label ID="LbDay" runat="server" /></p>
                <p>Last year amount: <asp:Label ID="LbLast_Year_Amt" runat="server" /></p>
                <p>Last year quantity: <asp:Label ID="LbLast_Year_Qty" runat="server" /></p>
                <p>Result amount: <asp:Label ID="LbResult_Amt" runat="server" /></p>
                <p>Result quantity: <asp:Label ID="LbResult_Qty" runat="server" /></p>
                <p>Target quantity: <asp:Label ID="LbTargetQty" runat="server" /></p>
                <p>Target amount: <asp:Label ID="LbTargetAmt" runat="server" /></p>
                <p>AT quantity %: <asp:Label ID="LbQtyAT" runat="server" /></p>
                <p>AT amount %: <asp:Label ID="LbAmtAT" runat="server" /></p>
                <p>ALY quantity %: <asp:Label ID="LbQtyALY" runat="server" /></p>
                <p>ALY amount %: <asp:Label ID="LbAmtALY" runat="server" /></p>
            </dx:TabPage>
            <dx:TabPage runat="server" Text="Range">
                <p>Range: <asp:Label ID="RLbRange" runat="server" /></p>
                <p>Target quantity: <asp:Label ID="RTarget_Qty" runat="server" /></p>
                <p>Result quantity: <asp:Label ID="RResult_Qty" runat="server" /></p>
                <p>Last year quantity: <asp:Label ID="RLast_Qty" runat="server" /></p>
                <p>Target amount: <asp:Label ID="RTarget_Amt" runat="server" /></p>
                <p>Result amount: <asp:Label ID="RResult_Amt" runat="server" /></p>
                <p>Last year amount: <asp:Label ID="RLast_Amt" runat="server" /></p>
                <p>AT quantity %: <asp:Label ID="RAT_Qty" runat="server" /></p>
                <p>ALY quantity %: <asp:Label ID="RALY_Qty" runat="server" /></p>
                <p>AT amount %: <asp:Label ID="RAT_Amt" runat="server" /></p>
                <p>ALY amount %: <asp:Label ID="RALY_Amt" runat="server" /></p>
            </dx:TabPage>
        </dx:ASPxPageControl>
        <h2>Quantity</h2>
        <p>Dealer: <asp:Label ID="lbqdealer" runat="server" /> Province: <asp:Label ID="lbqprovince" runat="server" /> Shop: <asp:Label ID="lbqshopname" runat="server" /></p>
        <dx:ASPxGridView ID="grDataQty" runat="server" SettingsPager-Mode="ShowAllRecords" />
        <h2>Amount</h2>
        <p>Dealer: <asp:Label ID="lbadealer" runat="server" /> Province: <asp:Label ID="lbaprovince" runat="server" /> Shop: <asp:Label ID="lbashopname" runat="server" /></p>
        <dx:ASPxGridView ID="grData" runat="server" SettingsPager-Mode="ShowAllRecords" />
    </dx:ASPxCallbackPanel>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
</form>
</body>
</html>
