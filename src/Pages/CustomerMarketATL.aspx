<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="CustomerMarketATL.aspx.cs" Inherits="WebApplication.Pages.CustomerMarketATL" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Market information ATL</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
        <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
        <dx:ASPxButton ID="btFilter" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter;0');" />
        <dx:ASPxButton ID="btCreateNew" runat="server" Text="New" AutoPostBack="false" OnClientClick="pcImport.Show();" />
    </dx:ASPxFormLayout>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxGridView ID="grData" runat="server" KeyFieldName="Id" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ActivityName" Caption="Name" />
                <dx:GridViewDataDateColumn FieldName="ActivityDate" Caption="Date" />
                <dx:GridViewDataTextColumn FieldName="BrandName" Caption="Brand" />
                <dx:GridViewDataTextColumn FieldName="DealerName" Caption="Dealer" />
                <dx:GridViewDataTextColumn FieldName="FileType" Caption="Type" />
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate><a href="/Pages/DocumentView.aspx?Id=<%# Eval("Id") %>">View</a> <a href="javascript:cp.PerformCallback('delete;<%# Eval("Id") %>');">Delete</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Upload" ClientInstanceName="pcImport">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                <asp:HiddenField ID="hfId" runat="server" />
                <dx:LayoutItem runat="server" Caption="Date"><dx:ASPxDateEdit ID="txFrom" runat="server" /></dx:LayoutItem>
                <dx:LayoutItem runat="server" Caption="Name"><dx:ASPxButtonEdit ID="txtnamenew" runat="server" /></dx:LayoutItem>
                <dx:LayoutItem runat="server" Caption="File"><dx:ASPxUploadControl ID="upImages" runat="server" OnFileUploadComplete="upImages_FileUploadComplete" /></dx:LayoutItem>
                <dx:ASPxButton ID="btOK" runat="server" Text="Save" />
                <dx:ASPxButton ID="btCancel" runat="server" Text="Close" AutoPostBack="false" OnClientClick="pcImport.Hide();" />
            </dx:ASPxFormLayout>
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
