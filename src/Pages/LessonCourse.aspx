<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="LessonCourse.aspx.cs" Inherits="WebApplication.Pages.LessonCourse" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Lịch thi</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel2" runat="server" ClientInstanceName="cp2" OnCallback="aspxCallback_Callback">
        <h2><asp:Label ID="lbname" runat="server" /></h2>
        <dx:ASPxGridView ID="gvExam" runat="server" KeyFieldName="Id">
            <Columns>
                <dx:GridViewDataDateColumn FieldName="FromDate" Caption="Từ ngày" PropertiesDateEdit-DisplayFormatString="yyyy-MM-dd HH:mm" />
                <dx:GridViewDataDateColumn FieldName="ToDate" Caption="Đến ngày" PropertiesDateEdit-DisplayFormatString="yyyy-MM-dd HH:mm" />
                <dx:GridViewDataTextColumn FieldName="NoQuestion" Caption="Số câu" />
                <dx:GridViewDataTextColumn FieldName="Timer" Caption="Thời gian (phút)" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
