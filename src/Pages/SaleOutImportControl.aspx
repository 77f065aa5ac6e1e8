<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SaleOutImportControl.aspx.cs" Inherits="WebApplication.Pages.SaleOutImportControl" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Import bán hàng</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.SaleOutBL" SelectMethod="getTemList">
        <SelectParameters><asp:Parameter Name="EmployeeId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>

    <h1>Import bán hàng</h1>
    <p>File Excel, dữ liệu từ dòng 4, cột A-J: Model, mã cửa hàng, mã nhân viên, ngày, màu, số lượng, giá, tên khách hàng, điện thoại, địa chỉ.</p>
    <dx:ASPxUploadControl ID="UploadControl" runat="server" ClientInstanceName="UploadControl" ShowUploadButton="true" UploadButtonText="Upload"
        OnFileUploadComplete="UploadControl_FileUploadComplete" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <input type="button" value="Xem" onclick="cp.PerformCallback('filter');" />
        <dx:ASPxButton ID="btnConfirm" runat="server" Text="Xác nhận" AutoPostBack="false" OnClientClick="cp.PerformCallback('confirm');" />
        <dx:ASPxGridView ID="gvSale" runat="server" DataSourceID="odsSale" KeyFieldName="SaleId;EmployeeCode;SaleDate;BlockStatus" ClientInstanceName="gvSale"
            OnLoad="gvSale_Load" OnRowDeleting="gvSale_RowDeleting" OnCustomCallback="gvSale_CustomCallback"
            OnHtmlCommandCellPrepared="gvSale_HtmlCommandCellPrepared" OnHtmlDataCellPrepared="gvSale_HtmlDataCellPrepared" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewCommandColumn ShowSelectCheckbox="true" />
                <dx:GridViewDataTextColumn FieldName="SaleId" Caption="ID" />
                <dx:GridViewDataTextColumn FieldName="Model" Caption="Model" />
                <dx:GridViewDataTextColumn FieldName="ShopCode" Caption="Mã CH" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Mã NV" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Nhân viên" />
                <dx:GridViewDataTextColumn FieldName="SaleDate" Caption="Ngày" />
                <dx:GridViewDataTextColumn FieldName="Color" Caption="Màu" />
                <dx:GridViewDataTextColumn FieldName="Quantity" Caption="Số lượng" />
                <dx:GridViewDataTextColumn FieldName="Price" Caption="Giá" />
                <dx:GridViewDataTextColumn FieldName="TotalValue" Caption="Thành tiền" />
                <dx:GridViewDataTextColumn FieldName="CusName" Caption="Khách hàng" />
                <dx:GridViewDataTextColumn FieldName="CusPhone" Caption="Điện thoại" />
                <dx:GridViewDataTextColumn FieldName="CussAdd" Caption="Địa chỉ" />
                <dx:GridViewDataTextColumn FieldName="SaleStatus" Caption="Trạng thái" />
                <dx:GridViewCommandColumn VisibleIndex="24" ShowDeleteButton="true" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
