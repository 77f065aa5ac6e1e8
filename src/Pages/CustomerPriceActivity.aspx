<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerPriceActivity.aspx.cs" Inherits="WebApplication.Pages.CustomerPriceActivity" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Market information</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getLastMonths" />
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
    <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="Region" ValueField="Region" />
    <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" />
    <dx:ASPxRadioButtonList ID="rdType" runat="server"><Items><dx:ListEditItem Text="Brand" Value="Brand" /><dx:ListEditItem Text="Dealer" Value="Dealer" /></Items></dx:ASPxRadioButtonList>
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('Filter|');" />
    <asp:Literal ID="ltratl" runat="server" />
    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cp" OnCallback="aspCallbackPanel_Callback">
        <h3>Brand</h3>
        <dx:ASPxGridView ID="grDataBrand" runat="server" KeyFieldName="Id" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ActivityName" Caption="Name" />
                <dx:GridViewDataDateColumn FieldName="ActivityDate" Caption="Date" />
                <dx:GridViewDataTextColumn FieldName="BrandName" Caption="Brand" />
                <dx:GridViewDataTextColumn FieldName="DealerName" Caption="Dealer" />
                <dx:GridViewDataTextColumn FieldName="FileType" Caption="Type" />
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate><a href="/Pages/DocumentView.aspx?Id=<%# Eval("Id") %>">View</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
        <h3>Dealer</h3>
        <dx:ASPxGridView ID="grData" runat="server" KeyFieldName="Id" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ActivityName" Caption="Name" />
                <dx:GridViewDataDateColumn FieldName="ActivityDate" Caption="Date" />
                <dx:GridViewDataTextColumn FieldName="BrandName" Caption="Brand" />
                <dx:GridViewDataTextColumn FieldName="DealerName" Caption="Dealer" />
                <dx:GridViewDataTextColumn FieldName="FileType" Caption="Type" />
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate><a href="/Pages/DocumentView.aspx?Id=<%# Eval("Id") %>">View</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
        <h3>ATL</h3>
        <dx:ASPxGridView ID="grALT" runat="server" KeyFieldName="Id" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ActivityName" Caption="Name" />
                <dx:GridViewDataDateColumn FieldName="ActivityDate" Caption="Date" />
                <dx:GridViewDataTextColumn FieldName="BrandName" Caption="Brand" />
                <dx:GridViewDataTextColumn FieldName="DealerName" Caption="Dealer" />
                <dx:GridViewDataTextColumn FieldName="FileType" Caption="Type" />
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate><a href="/Pages/DocumentView.aspx?Id=<%# Eval("Id") %>">View</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
