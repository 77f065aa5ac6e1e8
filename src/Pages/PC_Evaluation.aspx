<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="PC_Evaluation.aspx.cs" Inherits="WebApplication.Pages.PC_Evaluation" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>PC evaluation</title></head>
<body>
<form id="form1" runat="server">
    <asp:ObjectDataSource ID="odsTerm" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsMonth" runat="server" TypeName="LogicTier.Controllers.TermInfoBL" SelectMethod="getMonth" />
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getArea" />
    <asp:ObjectDataSource ID="odsregion" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getRegion" />
    <dx:ASPxHiddenField ID="hdfKey" runat="server" ClientInstanceName="hdfKey" />

    <h1>PC evaluation</h1>
    Term <dx:ASPxComboBox ID="cbTerm" runat="server" DataSourceID="odsTerm" TextField="MonthName" ValueField="IdSelected" />
    Month <dx:ASPxComboBox ID="cbMonth" runat="server" DataSourceID="odsMonth" TextField="MonthName" ValueField="IdSelected" />
    Area <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="Area" ValueField="Area" />
    Region <dx:ASPxComboBox ID="cbRegion" runat="server" DataSourceID="odsregion" TextField="Region" ValueField="Region" />
    Regions <dx:ASPxDropDownEdit ID="checkRegion" runat="server" NullText="Region, ..." onchange="hdfKey.Set('gfk', this.value);" />
    <dx:ASPxListBox ID="lbRegion" runat="server" DataSourceID="odsregion" TextField="Region" ValueField="Region" SelectionMode="CheckColumn"
        onchange="hdfKey.Set('gfk', [].map.call(this.selectedOptions, function (o) { return o.value; }).join(','));" />
    Rank <dx:ASPxComboBox ID="cbRank" runat="server" />
    <dx:ASPxButton ID="FilterButton" runat="server" Text="Filter" AutoPostBack="false" OnClientClick="cpEval.PerformCallback('filter');" />
    <dx:ASPxButton ID="ExportButton" runat="server" Text="Export" AutoPostBack="false" />
    <asp:HyperLink ID="hplexcel" runat="server" Visible="false" />
    <asp:Literal ID="ltrbody" runat="server" />

    <dx:ASPxCallbackPanel ID="aspCallbackPanel" runat="server" ClientInstanceName="cpEval">
        <dx:ASPxGridView ID="grData" runat="server" KeyFieldName="EmployeeId" OnLoad="grData_Load" SettingsPager-Mode="ShowAllRecords"
            SettingsDetail-ShowDetailRow="true">
            <Templates>
                <DetailRow>
                    <dx:ASPxPageControl ID="pageControl" runat="server">
                        <dx:TabPage runat="server" Text="PC">
                            <table>
                                <tr><th>Course</th><th>From</th><th>To</th><th>Questions</th><th>Attempt</th><th>Correct</th><th>%</th><th>Knowledge</th><th>Manner</th></tr>
                                <asp:Repeater ID="rptGallery" runat="server" OnInit="rptGallery_Init">
                                    <ItemTemplate>
                                        <tr class="evaluation"><td><%# Eval("CourseName") %></td><td><%# Eval("FromDate") %></td><td><%# Eval("ToDate") %></td>
                                            <td><%# Eval("NoQuestion") %></td><td><%# Eval("Finish") %></td><td><%# Eval("NoCorrect") %></td>
                                            <td><%# Eval("Percent") %></td><td><%# Eval("Knowledge") %></td><td><%# Eval("Manner") %></td></tr>
                                    </ItemTemplate>
                                </asp:Repeater>
                            </table>
                        </dx:TabPage>
                    </dx:ASPxPageControl>
                </DetailRow>
            </Templates>
        </dx:ASPxGridView>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
