<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Dashboard.aspx.cs" Inherits="WebApplication.Pages.Dashboard" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Dashboard</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsRegion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <asp:ObjectDataSource ID="odsCity" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getField">
        <SelectParameters>
            <asp:Parameter Name="fieldName" Type="String" />
            <asp:Parameter Name="fieldValue" Type="String" />
            <asp:Parameter Name="fieldDisplay" Type="String" DefaultValue="City" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsLeader" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="empCode" Type="String" />
            <asp:Parameter Name="pos" Type="String" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="emplName" Type="String" />
            <asp:Parameter Name="userId" Type="Int32" />
            <asp:Parameter Name="deleted" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEmployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="empCode" Type="String" />
            <asp:Parameter Name="pos" Type="String" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="emplName" Type="String" />
            <asp:Parameter Name="userId" Type="Int32" />
            <asp:Parameter Name="deleted" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>

    <h1>Dashboard</h1>
    <asp:RadioButtonList ID="rdfilter" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Text="Date" Value="date" Selected="True" />
        <asp:ListItem Text="Week" Value="week" />
        <asp:ListItem Text="Month" Value="month" />
    </asp:RadioButtonList>
    From <dx:ASPxDateEdit ID="fFromDate" runat="server" /> To <dx:ASPxDateEdit ID="fToDate" runat="server" />
    Year <dx:ASPxComboBox ID="ddlYear" runat="server">
        <Items><dx:ListEditItem Text="2017" Value="2017" /><dx:ListEditItem Text="2018" Value="2018" /><dx:ListEditItem Text="2019" Value="2019" /><dx:ListEditItem Text="2020" Value="2020" /><dx:ListEditItem Text="2021" Value="2021" /><dx:ListEditItem Text="2022" Value="2022" /><dx:ListEditItem Text="2023" Value="2023" /><dx:ListEditItem Text="2024" Value="2024" /><dx:ListEditItem Text="2025" Value="2025" /><dx:ListEditItem Text="2026" Value="2026" /><dx:ListEditItem Text="2027" Value="2027" /><dx:ListEditItem Text="2028" Value="2028" /><dx:ListEditItem Text="2029" Value="2029" /><dx:ListEditItem Text="2030" Value="2030" /></Items>
    </dx:ASPxComboBox>
    Month <dx:ASPxComboBox ID="ddlMonth" runat="server">
        <Items>
            <dx:ListEditItem Text="1" Value="1" /><dx:ListEditItem Text="2" Value="2" /><dx:ListEditItem Text="3" Value="3" /><dx:ListEditItem Text="4" Value="4" />
            <dx:ListEditItem Text="5" Value="5" /><dx:ListEditItem Text="6" Value="6" /><dx:ListEditItem Text="7" Value="7" /><dx:ListEditItem Text="8" Value="8" />
            <dx:ListEditItem Text="9" Value="9" /><dx:ListEditItem Text="10" Value="10" /><dx:ListEditItem Text="11" Value="11" /><dx:ListEditItem Text="12" Value="12" />
        </Items>
    </dx:ASPxComboBox>
    Week <dx:ASPxComboBox ID="ddlWeek" runat="server">
        <Items>
            <dx:ListEditItem Text="1" Value="1" /><dx:ListEditItem Text="2" Value="2" /><dx:ListEditItem Text="3" Value="3" /><dx:ListEditItem Text="4" Value="4" />
            <dx:ListEditItem Text="5" Value="5" />
        </Items>
    </dx:ASPxComboBox>
    Region <dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsRegion" TextField="Region" ValueField="Region" onchange="cbCity.PerformCallback(this.value);" />
    City <dx:ASPxComboBox ID="cbCity" runat="server" ClientInstanceName="cbCity" DataSourceID="odsCity" TextField="City" ValueField="City" OnCallback="cbCity_Callback" />
    Leader <dx:ASPxComboBox ID="cbLearder" runat="server" DataSourceID="odsLeader" TextField="EmployeeName" ValueField="EmployeeId" ValueType="System.Int32"
        OnInit="cbLearder_Init" onchange="cbEmployee.PerformCallback(this.value || 'null');" />
    PC <dx:ASPxComboBox ID="cbEmployee" runat="server" ClientInstanceName="cbEmployee" DataSourceID="odsEmployee" TextField="EmployeeName" ValueField="EmployeeId"
        ValueType="System.Int32" OnCallback="cbEmployee_Callback" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" />
</form>
</body>
</html>
