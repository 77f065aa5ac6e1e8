<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="ShopChecking.aspx.cs" Inherits="WebApplication.Pages.ShopChecking" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Shop checking</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hfId" runat="server" />
    Tháng: <dx:ASPxComboBox ID="cbmonth" runat="server" ValueType="System.Int32"><Items><dx:ListEditItem Text="1" Value="1" /><dx:ListEditItem Text="2" Value="2" /><dx:ListEditItem Text="3" Value="3" /><dx:ListEditItem Text="4" Value="4" /><dx:ListEditItem Text="5" Value="5" /><dx:ListEditItem Text="6" Value="6" /><dx:ListEditItem Text="7" Value="7" /><dx:ListEditItem Text="8" Value="8" /><dx:ListEditItem Text="9" Value="9" /><dx:ListEditItem Text="10" Value="10" /><dx:ListEditItem Text="11" Value="11" /><dx:ListEditItem Text="12" Value="12" /></Items></dx:ASPxComboBox>
    Năm: <dx:ASPxComboBox ID="cbyear" runat="server" DropDownStyle="DropDown" ValueType="System.Int32" />
    Tên: <dx:ASPxTextBox ID="txtnamenew" runat="server" />
    <dx:ASPxUploadControl ID="upImages" runat="server" ShowUploadButton="true" UploadButtonText="Lưu" OnFileUploadComplete="upImages_FileUploadComplete">
        <ValidationSettings MaxFileSize="314672800" />
    </dx:ASPxUploadControl>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxButton ID="btnFilter" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter;1');" />
        <dx:ASPxGridView ID="grData" runat="server" KeyFieldName="Id" ClientInstanceName="grData">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="FileName" Caption="Tên" />
                <dx:GridViewDataTextColumn FieldName="Month" Caption="Tháng" />
                <dx:GridViewDataTextColumn FieldName="Year" Caption="Năm" />
                <dx:GridViewDataTextColumn FieldName="FileType" Caption="Loại" />
                <dx:GridViewDataTextColumn FieldName="FilePath" Caption="File">
                    <DataItemTemplate><a href="<%# Eval("FilePath") %>">Tải</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Id" Caption="">
                    <DataItemTemplate><a href="javascript:cp.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a></DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
