<%@ Page Title="Chấm công" Language="C#" MasterPageFile="~/Pages/PCDesktop/PCMaster.Master" AutoEventWireup="true" CodeBehind="PCAttendance.aspx.cs" Inherits="WebApplication.Pages.PCDesktop.PCAttendance" %>
<asp:Content ContentPlaceHolderID="Content" runat="server">
    <h2>Chấm công</h2>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        Từ ngày <dx:ASPxDateEdit ID="txFrom" runat="server" /> đến ngày <dx:ASPxDateEdit ID="txTo" runat="server" />
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Xem" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
        <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Excel" AutoPostBack="false" OnClientClick="excel.PerformCallback('excel');" />
        <dx:ASPxGridView ID="gvAttendance" runat="server" SettingsPager-Mode="ShowAllRecords">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="WorkingDate" Caption="Ngày" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dx:GridViewDataTextColumn FieldName="ShiftType" Caption="Ca" />
                <dx:GridViewDataTextColumn FieldName="FromTime" Caption="Từ" />
                <dx:GridViewDataTextColumn FieldName="ToTime" Caption="Đến" />
                <dx:GridViewDataTextColumn FieldName="CheckInTime" Caption="Vào" />
                <dx:GridViewDataTextColumn FieldName="StatusIn" Caption="Trạng thái vào" />
                <dx:GridViewDataTextColumn FieldName="CheckOutTime" Caption="Ra" />
                <dx:GridViewDataTextColumn FieldName="StatusOut" Caption="Trạng thái ra" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="excel" OnCallback="ImageExcelCallbackPanel_Callback">
        <dx:PanelContent ID="PanelContent3" runat="server"><asp:HyperLink ID="hplexcel" runat="server" Visible="false" /></dx:PanelContent>
    </dx:ASPxCallbackPanel>
</asp:Content>
