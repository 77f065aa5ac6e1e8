<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="TaskDetail.aspx.cs" Inherits="WebApplication.Pages.TaskDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Câu hỏi khảo sát</title></head>
<body>
<form id="form1" runat="server">
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server">
        <h1><asp:Label ID="lbname" runat="server" /></h1>
        <dx:ASPxFormLayout ID="formLayout" runat="server">
            <dx:ASPxGridView ID="gvTaskBank" runat="server" KeyFieldName="Id" SettingsPager-Mode="ShowAllRecords">
                <Columns>
                    <dx:GridViewDataTextColumn FieldName="BankIndex" Caption="#" />
                    <dx:GridViewDataTextColumn FieldName="BankContent" Caption="Câu hỏi" />
                    <dx:GridViewDataTextColumn FieldName="ControllType" Caption="Loại" />
                    <dx:GridViewDataTextColumn FieldName="Required" Caption="Bắt buộc" />
                    <dx:GridViewDataTextColumn Name="Actions" Caption="">
                        <DataItemTemplate><a href="javascript:cpedit.PerformCallback('editTask_<%# Eval("Id") %>');">Sửa</a></DataItemTemplate>
                    </dx:GridViewDataTextColumn>
                </Columns>
            </dx:ASPxGridView>
        </dx:ASPxFormLayout>
    </dx:ASPxCallbackPanel>

    <dx:ASPxPopupControl ID="pcEdit" runat="server" ClientInstanceName="pcEdit" HeaderText="Câu hỏi">
        <dx:PopupControlContentControl ID="PopupControlContentControl2" runat="server">
            <dx:ASPxCallbackPanel ID="ASPxCallbackPanel2" runat="server" ClientInstanceName="cpedit" OnCallback="cpedit_Callback">
                <dx:ASPxFormLayout ID="ASPxFormLayout2" runat="server">
                    <dx:LayoutItem runat="server" Caption="Hình"><dx:ASPxBinaryImage ID="ImageControl" runat="server" EditingSettings-Enabled="true" StoreContentBytesInViewState="true" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Câu hỏi"><dx:ASPxButtonEdit ID="txtname" runat="server" /></dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Loại">
                        <dx:ASPxRadioButtonList ID="rdck" runat="server" RepeatDirection="Horizontal">
                            <Items><dx:ListEditItem Text="Chọn một" Value="cklist" /><dx:ListEditItem Text="Chọn nhiều" Value="ckbox" /><dx:ListEditItem Text="Nhập chữ" Value="txbox" /></Items>
                        </dx:ASPxRadioButtonList>
                    </dx:LayoutItem>
                    <dx:LayoutItem runat="server" Caption="Bắt buộc">
                        <dx:ASPxRadioButtonList ID="rdforce" runat="server" RepeatDirection="Horizontal">
                            <Items><dx:ListEditItem Text="Có" Value="1" /><dx:ListEditItem Text="Không" Value="0" /></Items>
                        </dx:ASPxRadioButtonList>
                    </dx:LayoutItem>
                    <dx:ASPxGridView ID="gvTaskAnswer" runat="server" KeyFieldName="Id" SettingsPager-Mode="ShowAllRecords">
                        <Columns>
                            <dx:GridViewDataTextColumn FieldName="Content" Caption="Đáp án">
                                <DataItemTemplate>
                                    <asp:HiddenField ID="hdfID" runat="server" Value='<%# Eval("Id") %>' />
                                    <dx:ASPxButtonEdit ID="txans" runat="server" Text='<%# Eval("AnsContent") %>' />
                                </DataItemTemplate>
                            </dx:GridViewDataTextColumn>
                        </Columns>
                    </dx:ASPxGridView>
                </dx:ASPxFormLayout>
                <asp:Literal ID="ltrbSave" runat="server" />
                <dx:ASPxButton ID="ASPxButton2" runat="server" Text="Đóng" AutoPostBack="false" OnClientClick="pcEdit.Hide();" />
            </dx:ASPxCallbackPanel>
        </dx:PopupControlContentControl>
    </dx:ASPxPopupControl>
</form>
</body>
</html>
