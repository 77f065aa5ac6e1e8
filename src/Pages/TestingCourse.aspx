<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TestingCourse.aspx.cs" Inherits="WebApplication.Pages.TestingCourse" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Lịch thi</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel2" runat="server" ClientInstanceName="cp2" OnCallback="aspxCallback_Callback">
        <h2><asp:Label ID="lbname" runat="server" /></h2>
        <dx:ASPxFormLayout ID="formLayout" runat="server">
            <dx:ASPxGridView ID="gvExam" runat="server" KeyFieldName="Id">
                <Columns>
                    <dx:GridViewDataDateColumn FieldName="FromDate" Caption="Từ ngày" PropertiesDateEdit-DisplayFormatString="yyyy-MM-dd HH:mm" />
                    <dx:GridViewDataDateColumn FieldName="ToDate" Caption="Đến ngày" PropertiesDateEdit-DisplayFormatString="yyyy-MM-dd HH:mm" />
                    <dx:GridViewDataTextColumn FieldName="NoQuestion" Caption="Số câu" />
                    <dx:GridViewDataTextColumn FieldName="Timer" Caption="Thời gian (phút)" />
                </Columns>
            </dx:ASPxGridView>
        </dx:ASPxFormLayout>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcImport" runat="server" HeaderText="Lịch thi" ClientInstanceName="pcImport">
        <dx:PopupControlContentControl ID="PopupControlContentControl3" runat="server">
            <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp">
                <dx:ASPxFormLayout ID="ASPxFormLayout2" runat="server">
                    <asp:HiddenField ID="hfId" runat="server" />
                    <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="txFrom" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="txTo" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Số câu"><dx:ASPxButtonEdit ID="txtNoQ" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Thời gian (phút)"><dx:ASPxButtonEdit ID="txtNoT" runat="server" /></dx:LayoutItem>
                    <dx:ASPxButton ID="btOK" runat="server" Text="Lưu" AutoPostBack="false" />
                    <dx:ASPxButton ID="btCancel" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcImport.Hide();" />
                </dx:ASPxFormLayout>
            </dx:ASPxCallbackPanel>
        </dx:PopupControlContentControl>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
