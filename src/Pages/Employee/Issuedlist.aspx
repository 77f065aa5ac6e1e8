<%@ Page Language="C#" AutoEventWireup="true" Async="true" CodeBehind="Issuedlist.aspx.cs" Inherits="WebApplication.Pages.Employee.Issuedlist" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxTreeList" TagPrefix="dxwtl" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Sự cố</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsIssued" runat="server" TypeName="LogicTier.Controllers.IssuedBL" SelectMethod="getTree" EnableViewState="false">
        <SelectParameters><asp:SessionParameter Name="user" SessionField="UserInfo" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsissueState" runat="server" TypeName="LogicTier.Controllers.IssuedBL" SelectMethod="getState" />

    <h1>Sự cố</h1>
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />
    Trạng thái: <dx:ASPxComboBox ID="cbIssuedState" runat="server" DataSourceID="odsissueState" TextField="StateName" ValueField="IssueId"
        ValueType="System.Int32" OnInit="cbIssuedState_Init" />
    <input type="button" value="Làm mới" onclick="cp.PerformCallback('bind');" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dxwtl:ASPxTreeList ID="treeList" runat="server" ClientInstanceName="treeList" DataSourceID="odsIssued" KeyFieldName="Id" ParentFieldName="ParentID"
            OnLoad="gvIssue_Load" OnCommandColumnButtonInitialize="treeList_CommandColumnButtonInitialize" OnCustomCallback="treeList_CustomCallback">
            <Columns>
                <dxwtl:TreeListDataColumn FieldName="ReportDate" Caption="Ngày" />
                <dxwtl:TreeListDataColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dxwtl:TreeListDataColumn FieldName="Product" Caption="Sản phẩm" />
                <dxwtl:TreeListDataColumn FieldName="IssueName" Caption="Sự cố" />
                <dxwtl:TreeListDataColumn FieldName="StateName" Caption="Trạng thái" />
                <dxwtl:TreeListCommandColumn Caption="">
                    <CustomButtons><dxwtl:TreeListCommandColumnCustomButton ID="btnNext" Text="Cập nhật" /></CustomButtons>
                </dxwtl:TreeListCommandColumn>
            </Columns>
        </dxwtl:ASPxTreeList>
        <asp:Repeater ID="rptIssued" runat="server" DataSourceID="odsIssued" OnItemDataBound="rptIssued_ItemDataBound">
            <ItemTemplate></ItemTemplate>
            <FooterTemplate><dx:ASPxButton ID="btnSave" runat="server" Text="Lưu" AutoPostBack="false" /></FooterTemplate>
        </asp:Repeater>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
