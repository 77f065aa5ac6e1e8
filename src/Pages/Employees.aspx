<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Employees.aspx.cs" Inherits="WebApplication.Pages.Employees" %>
<%@ Register Assembly="DevExpress.Web" Namespace="DevExpress.Web.ASPxPivotGrid" TagPrefix="dxpg" %>
<%@ Register Assembly="DevExpress.Web" Namespace="ExportToolbar" TagPrefix="dxe" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>Nhân viên</title></head>
<body>
<form id="form1" runat="server">
    <asp:HiddenField ID="hfaccid" runat="server" />
    <asp:HiddenField ID="hfaccname" runat="server" />

    <asp:ObjectDataSource ID="odsEmployee" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getList"
        InsertMethod="Insert" UpdateMethod="Update" DataObjectTypeName="LogicTier.Models.Employee">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="empCode" Type="String" />
            <asp:Parameter Name="pos" Type="String" />
            <asp:Parameter Name="parentId" Type="Int32" />
            <asp:Parameter Name="emplName" Type="String" />
            <asp:Parameter Name="userId" Type="Int32" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odstarget" runat="server" TypeName="LogicTier.Controllers.TargetForIncentiveBL" SelectMethod="getList">
        <SelectParameters>
            <asp:Parameter Name="activedate" Type="String" />
            <asp:Parameter Name="EmployeeCode" Type="String" />
            <asp:Parameter Name="Position" Type="String" />
            <asp:Parameter Name="ParentId" Type="Int32" />
            <asp:Parameter Name="userName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="obsgetOutlet" runat="server" TypeName="LogicTier.Controllers.OutletBL" SelectMethod="getOutlet">
        <SelectParameters>
            <asp:Parameter Name="AccountId" Type="Int32" />
            <asp:Parameter Name="objectId" Type="Int32" />
            <asp:Parameter Name="City" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsParentIdByPos" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getParentByPosition">
        <SelectParameters><asp:Parameter Name="position" Type="String" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="fodsParent" runat="server" TypeName="LogicTier.Controllers.EmployeeBL" SelectMethod="getParentByPosition">
        <SelectParameters><asp:Parameter Name="position" Type="String" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsDistrict" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getDistrict">
        <SelectParameters><asp:Parameter Name="city" Type="String" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsCity" runat="server" TypeName="LogicTier.Controllers.LocationBL" SelectMethod="getCity">
        <SelectParameters><asp:Parameter Name="region" Type="String" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsArea" runat="server" TypeName="LogicTier.Controllers.ObjectDataBL" SelectMethod="getList">
        <SelectParameters><asp:Parameter Name="AccountId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsPosition" runat="server" TypeName="LogicTier.Controllers.PositionBL" SelectMethod="getList" />
    <asp:ObjectDataSource ID="odsCat" runat="server" TypeName="LogicTier.Controllers.ProductsBL" SelectMethod="getProduct" />
    <asp:ObjectDataSource ID="odsActivity" runat="server" TypeName="LogicTier.Controllers.EmployeeActivityBL" SelectMethod="getByEmployeeId"
        InsertMethod="Insert" UpdateMethod="Update" DataObjectTypeName="LogicTier.Models.EmployeeActivity">
        <SelectParameters><asp:SessionParameter Name="employeeId" SessionField="empActId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="odsEmpShop" runat="server" TypeName="LogicTier.Controllers.EmployeeByShopBL" SelectMethod="getList">
        <SelectParameters><asp:SessionParameter Name="employeeId" SessionField="empShopId" Type="Int32" /></SelectParameters>
    </asp:ObjectDataSource>

    <dx:ASPxCallbackPanel ID="ASPxCallbackPanel1" runat="server" OnCallback="ASPxCallbackPanel1_Callback" ClientInstanceName="cp">
        <h1>Nhân viên</h1>
        Mã NV <dx:ASPxTextBox ID="fEmployeeCode" runat="server" />
        Họ tên <dx:ASPxTextBox ID="txtFulname" runat="server" />
        Chức vụ <dx:ASPxComboBox ID="fPosition" runat="server" DataSourceID="odsPosition" TextField="PositionName" ValueField="Position"
            onchange="fParentId.PerformCallback(this.value);" />
        Quản lý <dx:ASPxComboBox ID="fParentId" runat="server" DataSourceID="fodsParent" TextField="EmployeeName" ValueField="EmployeeId"
            ValueType="System.Int32" OnCallback="fParentId_Callback" ClientInstanceName="fParentId" />
        Ca <dx:ASPxComboBox ID="fShitfType" runat="server" TextField="ShiftName" ValueField="Id" OnInit="fShitfType_Init" />
        Tháng <dx:ASPxDateEdit ID="txtmonthtargetDate" runat="server" EditFormat="Custom" EditFormatString="yyyy-MM" DisplayFormatString="yyyy-MM"
            OnInit="txtmonthtargetDate_Init" />
        <button type="button" onclick="cp.PerformCallback('filter');">Lọc</button>
        Mã NV kế tiếp: <asp:Label ID="lbcode" runat="server" />

        <dxe:ToolbarExport ID="ToolbarExport1" runat="server" OnItemClick="ToolbarExport1_ItemClick" />
        <dx:ASPxGridViewExporter ID="ASPxGridViewExporter1" runat="server" GridViewID="gvEmployee" OnRenderBrick="ASPxGridViewExporter1_RenderBrick" />
        <dx:ASPxGridView ID="gvEmployee" runat="server" DataSourceID="odsEmployee" KeyFieldName="EmployeeId" ClientInstanceName="gvEmployee"
            OnLoad="gvEmployee_Load" OnRowInserting="gvEmployee_RowInserting" OnRowUpdating="gvEmployee_RowUpdating"
            OnRowDeleting="gvEmployee_RowDeleting" SettingsPager-PageSize="20">
            <Columns>
                <dx:GridViewCommandColumn ShowNewButtonInHeader="true" ShowEditButton="true" ShowDeleteButton="true" />
                <dx:GridViewDataBinaryImageColumn FieldName="Pic" Caption="Ảnh" Visible="false">
                    <EditFormSettings Visible="True" />
                    <EditItemTemplate>
                        <dx:ASPxBinaryImage ID="ASPxBinaryImage1" runat="server" EditingSettings-Enabled="true" StoreContentBytesInViewState="true"
                            Value='<%# Bind("Pic") %>' />
                    </EditItemTemplate>
                </dx:GridViewDataBinaryImageColumn>
                <dx:GridViewDataTextColumn FieldName="EmployeeCode" Caption="Mã NV">
                    <EditItemTemplate><dx:ASPxTextBox ID="eEmployeeCode" runat="server" Text='<%# Bind("EmployeeCode") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="EmployeeName" Caption="Họ tên" />
                <dx:GridViewDataTextColumn FieldName="Position" Caption="Chức vụ">
                    <EditItemTemplate>
                        <dx:ASPxComboBox ID="ePosition" runat="server" DataSourceID="odsPosition" TextField="PositionName" ValueField="Position"
                            Value='<%# Bind("Position") %>' onchange="cmbParentName.PerformCallback('select;' + this.value);" />
                    </EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="ParentName" Caption="Quản lý">
                    <EditItemTemplate>
                        <dx:ASPxComboBox ID="cmbParentName" runat="server" DataSourceID="odsParentIdByPos" TextField="EmployeeName" ValueField="EmployeeId"
                            ValueType="System.Int32" OnCallback="cmbParentName_Callback" ClientInstanceName="cmbParentName" Value='<%# Bind("ParentId") %>' />
                        <asp:HiddenField ID="hdfParentId" runat="server" Value='<%# Eval("ParentId") %>' />
                    </EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="UserName" Caption="Tài khoản" ReadOnly="true">
                    <EditFormSettings Visible="False" />
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="IdNumber" Caption="CMND" Visible="false">
                    <EditFormSettings Visible="True" />
                    <EditItemTemplate><dx:ASPxTextBox ID="pIdNumber" runat="server" Text='<%# Bind("IdNumber") %>' /></EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="Sex" Caption="Giới tính" Visible="false">
                    <EditFormSettings Visible="True" />
                    <EditItemTemplate>
                        <dx:ASPxRadioButtonList ID="radioButtonList" runat="server" RepeatDirection="Horizontal" Value='<%# Bind("Sex") %>'>
                            <Items><dx:ListEditItem Text="Nữ" Value="False" /><dx:ListEditItem Text="Nam" Value="True" /></Items>
                        </dx:ASPxRadioButtonList>
                    </EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataDateColumn FieldName="Birthday" Caption="Ngày sinh" Visible="false">
                    <EditFormSettings Visible="True" />
                    <PropertiesDateEdit DisplayFormatString="dd/MM/yyyy" EditFormatString="yyyy-MM-dd" />
                </dx:GridViewDataDateColumn>
                <dx:GridViewDataTextColumn FieldName="Phone" Caption="Điện thoại" />
                <dx:GridViewDataTextColumn FieldName="Email" Caption="Email" />
                <dx:GridViewDataTextColumn FieldName="Address" Caption="Địa chỉ" Visible="false">
                    <EditFormSettings Visible="True" />
                    <EditItemTemplate>
                        <dx:ASPxComboBox ID="eCity" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City"
                            onchange="eDistrict.PerformCallback(this.value);" />
                        <dx:ASPxComboBox ID="eDistrict" runat="server" DataSourceID="odsDistrict" TextField="District" ValueField="District"
                            OnCallback="District_Callback" ClientInstanceName="eDistrict" />
                        <dx:ASPxTextBox ID="eAddress" runat="server" Text='<%# Bind("Address") %>' />
                    </EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="ShiftType" Caption="Ca" Visible="false">
                    <EditFormSettings Visible="True" />
                    <EditItemTemplate>
                        <dx:ASPxComboBox ID="eShitfType" runat="server" TextField="ShiftName" ValueField="Id" OnInit="eShitfType_Init"
                            Value='<%# Bind("ShiftType") %>' />
                    </EditItemTemplate>
                </dx:GridViewDataTextColumn>
                <dx:GridViewDataTextColumn FieldName="AccountName" Caption="Khách hàng" ReadOnly="true">
                    <EditFormSettings Visible="False" />
                </dx:GridViewDataTextColumn>
            </Columns>
            <Templates>
                <EditForm>
                    <dx:ASPxGridViewTemplateReplacement ID="Editors" runat="server" ReplacementType="EditFormEditors" />
                    <dx:ASPxGridViewTemplateReplacement ID="Update" runat="server" ReplacementType="EditFormUpdateButton" />
                    <dx:ASPxGridViewTemplateReplacement ID="Cancel" runat="server" ReplacementType="EditFormCancelButton" />
                    <dx:ASPxPageControl ID="ASPxPageControl1" runat="server">
                        <dx:TabPage runat="server" Text="Tài khoản">
                            <dx:ASPxFormLayout ID="ASPxFormLayout1" runat="server">
                                <dx:LayoutItem runat="server" Caption="Tên đăng nhập">
                                    <dx:ASPxTextBox ID="eUserName" runat="server" Text='<%# Eval("UserName") %>' />
                                </dx:LayoutItem>
                                <dx:LayoutItem runat="server" Caption="Mật khẩu">
                                    <dx:ASPxTextBox ID="ePassword" runat="server" TextMode="Password" />
                                </dx:LayoutItem>
                                <asp:HiddenField ID="hdfolduser" runat="server" Value='<%# Eval("UserName") %>' />
                                <button type="button" onclick="cp.PerformCallback('CreateUser');">Lưu tài khoản</button>
                            </dx:ASPxFormLayout>
                        </dx:TabPage>
                        <dx:TabPage runat="server" Text="Hoạt động">
                            <dx:ASPxGridView ID="gvActivity" runat="server" DataSourceID="odsActivity" KeyFieldName="ActivityId"
                                OnBeforePerformDataSelect="gvActivity_BeforePerformDataSelect" OnRowInserting="gvActivity_RowInserting"
                                OnRowUpdating="gvActivity_RowUpdating" OnRowDeleting="gvActivity_RowDeleting">
                                <Columns>
                                    <dx:GridViewCommandColumn ShowNewButtonInHeader="true" ShowEditButton="true" ShowDeleteButton="true" />
                                    <dx:GridViewDataTextColumn FieldName="ActivityType" Caption="Loại">
                                        <EditItemTemplate>
                                            <dx:ASPxComboBox ID="eActivityType" runat="server" Value='<%# Eval("ActivityType") %>'>
                                                <Items>
                                                    <dx:ListEditItem Text="Ngày vào làm" Value="HireDate" />
                                                    <dx:ListEditItem Text="Ngày nghỉ việc" Value="ResignDate" />
                                                </Items>
                                            </dx:ASPxComboBox>
                                        </EditItemTemplate>
                                    </dx:GridViewDataTextColumn>
                                    <dx:GridViewDataDateColumn FieldName="ActivityDate" Caption="Ngày">
                                        <PropertiesDateEdit DisplayFormatString="dd/MM/yyyy" EditFormatString="yyyy-MM-dd" />
                                    </dx:GridViewDataDateColumn>
                                    <dx:GridViewDataTextColumn FieldName="Description" Caption="Ghi chú" />
                                </Columns>
                            </dx:ASPxGridView>
                        </dx:TabPage>
                        <dx:TabPage runat="server" Text="Cửa hàng">
                            <dx:ASPxGridView ID="gvEmpShop" runat="server" DataSourceID="odsEmpShop" KeyFieldName="EmployeeId;ShopId;ActiveDate"
                                OnBeforePerformDataSelect="gvEmpShop_BeforePerformDataSelect" OnLoad="gvEmpShop_Load"
                                OnRowInserting="gvEmpShop_RowInserting" OnRowDeleting="gvEmpShop_RowDeleting">
                                <Columns>
                                    <dx:GridViewCommandColumn ShowNewButtonInHeader="true" ShowDeleteButton="true" />
                                    <dx:GridViewDataTextColumn FieldName="CatName" Caption="Ngành hàng">
                                        <EditItemTemplate>
                                            <dx:ASPxComboBox ID="cbCat" runat="server" DataSourceID="odsCat" TextField="Product" ValueField="Id" ValueType="System.Int32" />
                                        </EditItemTemplate>
                                    </dx:GridViewDataTextColumn>
                                    <dx:GridViewDataDateColumn FieldName="ActiveDate" Caption="Ngày hiệu lực">
                                        <PropertiesDateEdit DisplayFormatString="dd/MM/yyyy" />
                                        <EditItemTemplate>
                                            <dx:ASPxDateEdit ID="eActiveDate" runat="server" EditFormat="Custom" EditFormatString="yyyy-MM-dd" />
                                        </EditItemTemplate>
                                    </dx:GridViewDataDateColumn>
                                    <dx:GridViewDataTextColumn FieldName="ShopName" Caption="Cửa hàng">
                                        <EditItemTemplate>
                                            <dx:ASPxComboBox ID="cbArea" runat="server" DataSourceID="odsArea" TextField="ObjectName" ValueField="ObjectId" NullText="(Nhà phân phối)"
                                                onchange="eShopList.PerformCallback((this.value || 'null') + ';' + (cbCity.GetValue() || 'null'));" ClientInstanceName="cbArea" />
                                            <dx:ASPxComboBox ID="cbCity" runat="server" DataSourceID="odsCity" TextField="City" ValueField="City" NullText="(Tỉnh/TP)"
                                                onchange="eShopList.PerformCallback((cbArea.GetValue() || 'null') + ';' + (this.value || 'null'));" ClientInstanceName="cbCity" />
                                            <dx:ASPxComboBox ID="eShopList" runat="server" DataSourceID="obsgetOutlet" TextField="ShopName" ValueField="ShopId"
                                                ValueType="System.Int32" OnCallback="ShopList_Callback" ClientInstanceName="eShopList" />
                                        </EditItemTemplate>
                                    </dx:GridViewDataTextColumn>
                                    <dx:GridViewDataTextColumn FieldName="ShopCode" Caption="Mã CH" ReadOnly="true">
                                        <EditFormSettings Visible="False" />
                                    </dx:GridViewDataTextColumn>
                                </Columns>
                            </dx:ASPxGridView>
                        </dx:TabPage>
                    </dx:ASPxPageControl>
                </EditForm>
            </Templates>
        </dx:ASPxGridView>

        <h2>Chỉ tiêu thưởng</h2>
        <dx:ASPxUploadControl ID="UploadControl" runat="server" OnFileUploadComplete="UploadControl_FileUploadComplete"
            ShowUploadButton="true" UploadButtonText="Import">
            <ValidationSettings AllowedFileExtensions=".xls, .xlsx" MaxFileSize="20971520" />
        </dx:ASPxUploadControl>
        <dxe:ToolbarExport ID="ToolbarExport2" runat="server" OnItemClick="ToolbarExport2_ItemClick" />
        <dxpg:ASPxPivotGridExporter ID="ASPxPivotGridExporter1" runat="server" ASPxPivotGridID="gvincentive" />
        <dxpg:ASPxPivotGrid ID="gvincentive" runat="server" DataSourceID="odstarget" OnLoad="gvincentive_Load">
            <Fields>
                <dxpg:PivotGridField ID="fieldEmployeeCode" FieldName="EmployeeCode" Caption="Mã NV" Area="RowArea" AreaIndex="0" />
                <dxpg:PivotGridField ID="fieldEmployeeName" FieldName="EmployeeName" Caption="Họ tên" Area="RowArea" AreaIndex="1" />
                <dxpg:PivotGridField ID="fieldRange" FieldName="Range" Caption="Range" Area="ColumnArea" AreaIndex="0" />
                <dxpg:PivotGridField ID="fieldTarget" FieldName="targetamount" Caption="Chỉ tiêu" Area="DataArea" AreaIndex="0" SummaryType="Sum" />
            </Fields>
        </dxpg:ASPxPivotGrid>
    </dx:ASPxCallbackPanel>
</form>
</body>
</html>
