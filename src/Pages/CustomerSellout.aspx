<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerSellout.aspx.cs" Inherits="WebApplication.Pages.CustomerSellout" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sell-out</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getTerm" />
    <asp:ObjectDataSource ID="odsregion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <h1>Sell-out</h1>
    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="aspCallbackPanel" OnCallback="aspCallbackPanel_Callback">
        Month <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
        Term <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
        Region <dx:ASPxDropDownEdit ID="checkRegion" runat="server" NullText="North,South" onchange="hdfKey.Set('gfk', this.value);" />
        Product <dx:ASPxRadioButtonList ID="rdProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" RepeatDirection="Horizontal" />
        <dx:ASPxRadioButtonList ID="rdr2" runat="server" RepeatDirection="Horizontal" />
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="aspCallbackPanel.PerformCallback('filter');" />
        <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Excel" AutoPostBack="false" />
        <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="ImageExcelCallbackPanel">
            <dx:PanelContent ID="PanelContent3" runat="server"><asp:HyperLink ID="hplexcel" runat="server" Visible="false" /></dx:PanelContent>
        </dx:ASPxCallbackPanel>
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
        <dx:ASPxPageControl ID="pageControl" runat="server">
            <dx:TabPage runat="server" Text="Quantity">
                <dx:ASPxGridView ID="grDataQty" runat="server" KeyFieldName="ShopId" OnHeaderFilterFillItems="grDataQty_HeaderFilterFillItems" SettingsPager-Mode="ShowAllRecords" />
            </dx:TabPage>
            <dx:TabPage runat="server" Text="Amount">
                <dx:ASPxGridView ID="grData" runat="server" KeyFieldName="ShopId" OnLoad="grData_OnLoad" OnHeaderFilterFillItems="grData_HeaderFilterFillItems" SettingsPager-Mode="ShowAllRecords" />
            </dx:TabPage>
        </dx:ASPxPageControl>
    </dx:ASPxCallbackPanel>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" ClientInstanceName="hdfKey" />
</form>
</body>
</html>
