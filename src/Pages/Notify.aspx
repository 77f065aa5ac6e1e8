<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Notify.aspx.cs" Inherits="WebApplication.Pages.Notify" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Thông báo</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsNotify" runat="server" TypeName="LogicTier.Controllers.ArticlesBL" SelectMethod="GetList">
        <SelectParameters>
            <asp:Parameter Name="id" Type="Int32" />
            <asp:Parameter Name="type" Type="String" DefaultValue="Notify" />
            <asp:ControlParameter Name="fromDate" ControlID="fFromDate" PropertyName="Text" Type="String" />
            <asp:ControlParameter Name="toDate" ControlID="fToDate" PropertyName="Text" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsRegion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsPosition" runat="server" TypeName="LogicTier.Controllers.PositionBL" SelectMethod="getList" />

    <h1>Thông báo</h1>
    <dx:ASPxFormLayout ID="SearchFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
    </dx:ASPxFormLayout>
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="DataCallback.PerformCallback('filter');" />
    <input type="button" value="Thêm thông báo" onclick="PopupCallback.PerformCallback('new;x');" />
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />

    <dx:ASPxCallbackPanel ID="DataCallback" runat="server" ClientInstanceName="DataCallback" OnCallback="DataCallback_Callback">
        <dx:ASPxGridView ID="gvNotify" runat="server" DataSourceID="odsNotify" KeyFieldName="Id" SettingsPager-PageSize="20">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="ArticleName" Caption="Tên thông báo" />
                <dx:GridViewDataDateColumn FieldName="DatePost" Caption="Ngày đăng" />
                <dx:GridViewDataTextColumn FieldName="Region" Caption="Khu vực" />
                <dx:GridViewDataTextColumn FieldName="Position" Caption="Chức vụ" />
                <dx:GridViewDataTextColumn FieldName="StatusName" Caption="Trạng thái" />
                <dx:GridViewDataTextColumn Name="Actions" Caption="">
                    <DataItemTemplate>
                        <a href="javascript:PopupCallback.PerformCallback('edit;<%# Eval("Id") %>');">Sửa</a>
                        <a href="javascript:PopupCallback.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a>
                    </DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="popupEdit" runat="server" ClientInstanceName="popupEdit" HeaderText="Thông báo">
        <dx:ASPxPanel ID="Panel1" runat="server">
            <dx:ASPxCallbackPanel ID="PopupCallback" runat="server" ClientInstanceName="PopupCallback" OnCallback="PopupCallback_Callback">
                <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                    <asp:HiddenField ID="hfId" runat="server" />
                    <dx:LayoutItem runat="server" Caption="Tên thông báo"><dx:ASPxButtonEdit ID="txtNotifyName" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Nội dung"><dx:ASPxMemo ID="memoContent" runat="server" Rows="5" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Ngày đăng"><dx:ASPxDateEdit ID="deDatePost" runat="server" OnInit="deDatePost_Init" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Trạng thái">
                        <dx:ASPxRadioButtonList ID="rdStatus" runat="server" RepeatDirection="Horizontal">
                            <Items><dx:ListEditItem Text="Hiển thị" Value="1" /><dx:ListEditItem Text="Ẩn" Value="0" /></Items>
                        </dx:ASPxRadioButtonList>
                    </dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Khu vực"><dx:ASPxCheckBoxList ID="clbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Chức vụ"><dx:ASPxCheckBoxList ID="clbPosition" runat="server" DataSourceID="odsPosition" TextField="PositionName" ValueField="Position" /></dx:LayoutItem>
                </dx:ASPxFormLayout>
                <asp:Literal ID="ltrbSave" runat="server" />
            </dx:ASPxCallbackPanel>
        </dx:ASPxPanel>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
