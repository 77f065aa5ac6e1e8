<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PC_OnlineTraining.aspx.cs" Inherits="WebApplication.Pages.PC_OnlineTraining" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Đào tạo trực tuyến</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
            <dx:LayoutItem runat="server" Caption="Sản phẩm">
                <dx:ASPxRadioButtonList ID="rdProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Id" RepeatDirection="Horizontal" />
            </dx:LayoutItem>
            <dx:ASPxButton ID="btFilter" runat="server" Text="Xem" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter;');" />
        </dx:ASPxFormLayout>
        <dx:ASPxGridView ID="gvLessions" runat="server" KeyFieldName="Id" ClientInstanceName="gvLessions" SettingsDetail-ShowDetailRow="true">
            <Columns>
                <dx:GridViewDataTextColumn FieldName="CourseName" Caption="Bài học" />
                <dx:GridViewDataTextColumn FieldName="ProductName" Caption="Sản phẩm" />
            </Columns>
            <Templates>
                <DetailRow>
                    <dx:ASPxPageControl ID="pcSlides" runat="server">
                        <dx:TabPage runat="server" Text="Slide">
                            <asp:Repeater ID="rptGallery" runat="server" OnInit="rptGallery_Init" OnItemDataBound="rptGallery_ItemDataBound">
                                <ItemTemplate>
                                    <div class="slide"><asp:Literal ID="ltrSlide" runat="server"
                                        Text='<%# Eval("IsVideo") + ";" + Eval("SlideContent") + ";" + Eval("LessonId") + ";" + Eval("Id") %>' /></div>
                                </ItemTemplate>
                            </asp:Repeater>
                        </dx:TabPage>
                    </dx:ASPxPageControl>
                </DetailRow>
            </Templates>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
    <asp:HiddenField ID="hfLessionId" runat="server" />
</form>
</body>
</html>
