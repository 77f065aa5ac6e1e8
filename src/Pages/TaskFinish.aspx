<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskFinish.aspx.cs" Inherits="WebApplication.Pages.TaskFinish" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Kết quả khảo sát</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsTask" runat="server" TypeName="LogicTier.Controllers.TaskBL" SelectMethod="ReportFinish">
        <SelectParameters>
            <asp:Parameter Name="TaskId" Type="Int32" />
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="Finish" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Nhân viên làm khảo sát</h1>
    <dx:ASPxCallbackPanel ID="ImageExcelCallbackPanel" runat="server" ClientInstanceName="excel" OnCallback="ImageExcelCallbackPanel_Callback">
        <dx:PanelContent ID="PanelContent3" runat="server"><asp:HyperLink ID="hplexcel" runat="server" Visible="false" /></dx:PanelContent>
    </dx:ASPxCallbackPanel>
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel3" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel3_Callback">
        <dx:ASPxRadioButtonList ID="rbStatusF" runat="server" RepeatDirection="Horizontal" SelectedIndex="0">
            <Items><dx:ListEditItem Text="Tất cả" Value="-1" /><dx:ListEditItem Text="Đã làm" Value="1" /><dx:ListEditItem Text="Chưa làm" Value="0" /></Items>
        </dx:ASPxRadioButtonList>
        <dx:ASPxButton ID="ASPxButton1" runat="server" Text="Lọc" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
        <input type="button" value="Xuất Excel" onclick="excel.PerformCallback('export');" />
        <dx:ASPxGridView ID="gvTaskFinish" runat="server" DataSourceID="odsTask" KeyFieldName="EmployeeId" OnLoad="gvTaskFinish_Load" SettingsPager-PageSize="50">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="Region" Caption="Khu vực" />
                <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng" />
                <dx:GridViewDataTextColumn FieldName="SupName" Caption="Giám sát" />
                <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Mã NV" />
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Tên NV" />
                <dx:GridViewDataDateColumn FieldName="SurveyDate" Caption="Ngày khảo sát" />
                <dx:GridViewDataTextColumn FieldName="Finish" Caption="Đã làm" />
            </Columns>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
