<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="DisplayImage.aspx.cs" Inherits="WebApplication.Pages.DisplayImageControl" %>
<%@ Register Src="~/UserControls/DisplayImageDetail.ascx" TagPrefix="uc" TagName="DisplayImageDetail" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Hình trưng bày</title>
<script type="text/javascript">
    function v(id) { var e = document.getElementById(id); return e && e.value !== '' ? e.value : 'null'; }
</script>
</head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsRegion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsCity" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getField">
        <SelectParameters><asp:Parameter Name="fieldName" DefaultValue="Region" /><asp:Parameter Name="fieldValue" /><asp:Parameter Name="fieldDisplay" DefaultValue="City" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsAccount" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="obsgetOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByUser">
        <SelectParameters>
            <asp:Parameter Name="EmployeeId" Type="Int32" /><asp:Parameter Name="region" /><asp:Parameter Name="city" />
            <asp:Parameter Name="objectId" Type="Int32" /><asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsProduct" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsEmployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" DefaultValue="PC" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsLeader" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" /><asp:Parameter Name="empCode" /><asp:Parameter Name="pos" />
            <asp:Parameter Name="parentId" Type="Int32" /><asp:Parameter Name="emplName" /><asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsSale" runat="server" TypeName="LogicTier.Controllers.ImageDisplayBL" SelectMethod="getMaster">
        <SelectParameters>
            <asp:Parameter Name="Region" /><asp:Parameter Name="ObjectId" Type="Int32" /><asp:Parameter Name="ShopId" Type="Int32" />
            <asp:Parameter Name="city" /><asp:Parameter Name="FromDate" /><asp:Parameter Name="ToDate" />
            <asp:Parameter Name="ParentId" Type="Int32" /><asp:Parameter Name="EmployeeId" Type="Int32" /><asp:Parameter Name="product" />
            <asp:Parameter Name="BlockStatus" Type="Int32" /><asp:Parameter Name="userName" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEOutlets" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutletByEmployee">
        <SelectParameters><asp:Parameter Name="empId" Type="Int32" /><asp:Parameter Name="activeDate" /></SelectParameters>
    </asp:ObjectDataSource>

    <dx:ASPxFormLayout ID="AddCommentFormLayout" runat="server">
        <dx:LayoutItem runat="server" Caption="Từ ngày"><dx:ASPxDateEdit ID="fFromDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đến ngày"><dx:ASPxDateEdit ID="fToDate" runat="server" /></dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Vùng">
            <dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region"
                onchange="cbCity.PerformCallback(this.value);" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Tỉnh/TP">
            <dx:ASPxComboBox ID="cbCity" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City" ClientInstanceName="cbCity" OnCallback="cbCity_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Đại lý">
            <dx:ASPxComboBox ID="cbAccount" runat="server" DataSourceID="odsAccount" TextField="ObjectName" ValueField="ObjectId" ValueType="System.Int32"
                onchange="cbOutlet.PerformCallback(v('cbRegion') + ';' + v('cbCity') + ';' + v('cbAccount'));" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Shop">
            <dx:ASPxComboBox ID="cbOutlet" runat="server" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId" ValueType="System.Int32" ClientInstanceName="cbOutlet" OnCallback="cbOutlet_Callback" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Sản phẩm">
            <dx:ASPxComboBox ID="cbProduct" runat="server" DataSourceID="odsProduct" TextField="Product" ValueField="Product" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="Sup">
            <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" ClientInstanceName="cbLearder"
                OnInit="cbLearder_Init" OnCallback="cbLearder_Callback" onchange="cbEmployee.PerformCallback(v('cbLearder'));" />
        </dx:LayoutItem>
        <dx:LayoutItem runat="server" Caption="PC">
            <dx:ASPxComboBox ID="cbEmployee" runat="server" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32" ClientInstanceName="cbEmployee" OnCallback="cbEmployee_Callback" />
        </dx:LayoutItem>
        <dx:ASPxRadioButtonList ID="OptionRadioButtonList" runat="server" />
        <dx:ASPxButton ID="FilterButton" runat="server" Text="Tìm kiếm" AutoPostBack="false" OnClientClick="cp.PerformCallback('filter');" />
    </dx:ASPxFormLayout>

    <dx:ASPxCallbackPanel ID="ExportASPxCallbackPanel" runat="server" ClientInstanceName="cpExport" OnCallback="ExportASPxCallbackPanel_Callback">
        <dx:ASPxButton ID="btnShopChecking" runat="server" Text="Shop checking" AutoPostBack="false" OnClientClick="cpExport.PerformCallback('export');" />
    </dx:ASPxCallbackPanel>

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" ClientInstanceName="cp" OnCallback="ASPxCallbackPanel1_Callback">
        <dx:PanelContent ID="PanelContent2" runat="server">
            <dx:ASPxButton ID="btnDownload" runat="server" Text="Download" OnClick="btnDownload_Click" />
            <dx:ASPxHyperLink ID="hpExport" runat="server" ClientVisible="false" />
            <dx:ASPxLabel ID="lbDelId" runat="server" Text="Xóa hình (Id, ...):" />
            <input type="text" id="txtDelId" />
            <dx:ASPxButton ID="btnDelImg" runat="server" Text="Xóa" AutoPostBack="false" OnClientClick="cp.PerformCallback('delImg;' + document.getElementById('txtDelId').value);" />
            <dx:ASPxGridView ID="gvSale" runat="server" DataSourceID="odsSale" KeyFieldName="ShopId;ReportDate;ShopName" ClientInstanceName="gvSale" OnLoad="gvSale_Load">
                <Columns>
                    <dx:GridViewDataTextColumn FieldName="ShopCode" Caption="Mã shop" />
                    <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Shop" />
                    <dx:GridViewDataTextColumn FieldName="Account" Caption="Đại lý" />
                    <dx:GridViewDataTextColumn FieldName="ReportDate" Caption="Ngày" />
                    <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="PC" />
                </Columns>
                <SettingsDetail ShowDetailRow="true" />
                <Templates>
                    <DetailRow><uc:DisplayImageDetail ID="DisplayImageDetail" runat="server" OnLoad="DisplayImageDetail_Load" /></DetailRow>
                </Templates>
            </dx:ASPxGridView>
        </dx:PanelContent>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
