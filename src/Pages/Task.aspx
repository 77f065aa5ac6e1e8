<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Task.aspx.cs" Inherits="WebApplication.Pages.Task" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Khảo sát</title></head>
<body>
<form id="form1" runat="server">
    <h1>Khảo sát</h1>
    <dx:ASPxButton ID="btImport" runat="server" Text="Import khảo sát" AutoPostBack="false" OnClientClick="pcQuestion.Show();" />
    <input type="button" value="Làm mới" onclick="cpTask.PerformCallback('filter');" />
    <dx:ASPxHiddenField ID="hdfKey" runat="server" />

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel3" runat="server" ClientInstanceName="cpTask" OnCallback="ASPxCallbackPanel3_Callback">
        <dx:ASPxGridView ID="gvTasks" runat="server" KeyFieldName="Id" SettingsPager-PageSize="20">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="TaskName" Caption="Tên khảo sát" />
                <dx:GridViewDataTextColumn FieldName="AccountName" Caption="Khách hàng" />
                <dx:GridViewDataTextColumn FieldName="Region" Caption="Khu vực" />
                <dx:GridViewDataTextColumn FieldName="Position" Caption="Chức vụ" />
                <dx:GridViewDataDateColumn FieldName="FromDate" Caption="Từ ngày" />
                <dx:GridViewDataDateColumn FieldName="ToDate" Caption="Đến ngày" />
                <dx:GridViewDataTextColumn Name="Actions" Caption="">
                    <DataItemTemplate>
                        <a href='TaskDetail.aspx?id=<%# Eval("Id") %>'>Câu hỏi</a>
                        <a href='TaskFinish.aspx?Id=<%# Eval("Id") %>'>Kết quả</a>
                        <a href="javascript:cpTask.PerformCallback('delete;<%# Eval("Id") %>');">Xóa</a>
                    </DataItemTemplate>
                </dx:GridViewDataTextColumn>
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcQuestion" runat="server" ClientInstanceName="pcQuestion" HeaderText="Import khảo sát (.xlsx)">
        <dx:PopupControlContentControl ID="PopupControlContentControl1" runat="server">
            <dx:ASPxFormLayout ID="ASPxFormLayout2" runat="server">
                <dx:ASPxUploadControl ID="upQuestion" runat="server" ClientInstanceName="upQuestion" OnFileUploadComplete="upQuestion_FileUploadComplete" />
                <dx:ASPxButton ID="btOKQ" runat="server" Text="Import" AutoPostBack="false" OnClientClick="upQuestion.Upload();" />
                <dx:ASPxButton ID="btCancelQ" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcQuestion.Hide();" />
            </dx:ASPxFormLayout>
        </dx:PopupControlContentControl>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
