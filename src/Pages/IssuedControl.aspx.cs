/*
 * Code-behind for a page that lists issued records for the signed-in user in a filterable grid,
 * with cascading filter combos, per-row image details, status edits, deletes and file export.
 * Filter combos reload themselves through their own callbacks, each pushing values into an
 * ObjectDataSource's select parameters before rebinding. Pressing filter sets a session flag and
 * calls filtering, which copies the dates and the outlet into odsSale and rebinds the grid.
 * Because the flag stays in session, every later grid load repeats filtering. Grid edits and
 * deletes go to IssuedBL directly, and errors reach the client through cpAlert.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.XtraPrinting;
using LogicTier.Controllers;
using LogicTier.Models;
using WebApplication.Code.Helper;
using WebApplication.Controllers;
using DevExpress.Export;
using System.Web;
using LogicTier;

namespace WebApplication.Pages
{
    public partial class IssuedControl : Code.Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults are set only on the first request, so values the user has picked survive
            // postbacks and callbacks.
            if (!IsPostBack)
            {
                obsgetOutlet.SelectParameters["EmployeeId"].DefaultValue = userInfo.EmployeeId.ToString();
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();

                // The empty cpAlert gives the client script a defined value before any error is
                // reported.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";

                DateTime d = DateTime.Now;
                // e1 is the first day of the current month, so adding a month and subtracting a
                // day gives the month's last day (the 30th for a 30-day month), while the from
                // date is yesterday.
                DateTime e1 = new DateTime(d.Year, d.Month, 1);
                this.fFromDate.Text = d.AddDays(-1).ToString(m_Dateformat);
                this.fToDate.Text = e1.AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            }
        }

        
        /// <summary>
        /// Validates the date boxes and rebinds the grid. On a bad date it only sets cpAlert and
        /// returns, leaving the grid as it was.
        /// </summary>
        private void filtering()
        {
            string fromString = null;
            string toString = null;
            DateTime fromDate = DateTime.MinValue;
            DateTime toDate = DateTime.MinValue;
            // An empty box leaves its string null, and that null is passed on as the data source
            // parameter.
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                fromString = fFromDate.Text;
                if (!DateTime.TryParse(fromString, out fromDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                toString = fToDate.Text;
                if (!DateTime.TryParse(toString, out toDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }

            string acc = cbAccount.Value != null ? cbAccount.Value.ToString() : null;
            string reg = cbRegion.Value != null ? cbRegion.Value.ToString() : null;
            string city = cbCity.Value != null ? cbCity.Value.ToString() : null;
            string acOId = cbOutlet.Value != null ? cbOutlet.Value.ToString() : null;
            string shopIdLeader = cbLearder.Value != null ? cbLearder.Value.ToString() : null;
            string shopIdEmployee = cbEmployee.Value != null ? cbEmployee.Value.ToString() : null;
            string statusIdString = cbIssuedState.Value != null ? cbIssuedState.Value.ToString() : null;
            string uname = userInfo.UserName;

            // Id is cleared so the grid query is not narrowed to a single record.
            odsSale.SelectParameters["Id"].DefaultValue = "";
            odsSale.SelectParameters["ShopId"].DefaultValue = acOId;
            odsSale.SelectParameters["FromDate"].DefaultValue = fromString;
            odsSale.SelectParameters["ToDate"].DefaultValue = toString;
            odsSale.SelectParameters["userName"].DefaultValue = uname;
            odsSale.DataBind();
            gvSale.DataBind();
        }
        /// <summary>
        /// The session flag stays true after the first filter callback, so every later load of the
        /// grid rebinds it with the current filter values.
        /// </summary>
        protected void gvSale_Load(object sender, EventArgs e)
        {
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                filtering();

            }
        }
       
        /// <summary>
        /// Only the parameter "filter" does anything. An exception from filtering or binding
        /// becomes the cpAlert message instead of failing the callback.
        /// </summary>
        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            try
            {
                if (e.Parameter == "filter")
                {
                    Session["needBind"] = true;
                    filtering();

                }

            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        /// <summary>
        /// Fills the leader combo with employees of position "Sup" under the current user's
        /// employee id within the user's account.
        /// </summary>
        protected void cbLearder_Init(object sender, EventArgs e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsLeader.DataBind();
        }

        /// <summary>
        /// The client sends the chosen leader's id, or the literal text "null" when none is chosen.
        /// That text is mapped to a null parentId, so the employee list is not narrowed by leader.
        /// </summary>
        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string teamLeader = null;
                if (e.Parameter.ToString() != "null")
                {
                    teamLeader = e.Parameter.ToString();
                }

                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["parentId"].DefaultValue = teamLeader;
                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }

        /// <summary>
        /// The parameter is expected as "region;area;shopId", for example "R1;null;12", which gives
        /// region R1 and objectId 12. Any other part count leaves all three values null, so the
        /// outlet query runs unfiltered.
        /// </summary>
        protected void cbOutlet_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                string region = null;
                string area = null;
                string shopId = null;
                string[] pas = e.Parameter.Split(';');

                if (pas.Length == 3)
                {
                    region = pas[0] != "null" ? pas[0] : null;
                    area = pas[1] != "null" ? pas[1] : null;
                    shopId = pas[2] != "null" ? pas[2] : null;
                }
                obsgetOutlet.SelectParameters["region"].DefaultValue = region;
                obsgetOutlet.SelectParameters["objectId"].DefaultValue = shopId;
                obsgetOutlet.DataBind();
                cbOutlet.DataBind();
            }
        }

        /// <summary>
        /// Runs for each detail row's repeater. It finds the owning grid and row through the naming
        /// container, then loads that row's images.
        /// </summary>
        protected void rpImage_Load(object sender, EventArgs e)
        {
            Repeater rp = sender as Repeater;
            GridViewDetailRowTemplateContainer rowContainer = rp.NamingContainer as GridViewDetailRowTemplateContainer;
            ASPxGridView gv = rowContainer.Grid;

            // The key value is split on '|' as ShopId|EmployeeId|date|issuedId. With fewer than
            // four parts the indexing throws.
            object data = gv.GetRowValues(rowContainer.VisibleIndex, gv.KeyFieldName);
            if (data != null)
            {
                
                string ShopId = null, EmployeeId = null, fd = null, fk = null;
                if (data.ToString().Split('|')[0] != null) ShopId = data.ToString().Split('|')[0];
                if (data.ToString().Split('|')[1] != null) EmployeeId = data.ToString().Split('|')[1];
                if (data.ToString().Split('|')[2] != null) fd = data.ToString().Split('|')[2];
                if (data.ToString().Split('|')[3] != null) fk = data.ToString().Split('|')[3];
                odsbyImg.SelectParameters["userName"].DefaultValue = userInfo.UserName;
                odsbyImg.SelectParameters["ShopId"].DefaultValue = ShopId;
                odsbyImg.SelectParameters["EmployeeId"].DefaultValue = EmployeeId;
                odsbyImg.SelectParameters["issuedId"].DefaultValue = fk;
                // FromDate and ToDate both take the row's date, limiting the images to that single
                // day.
                odsbyImg.SelectParameters["FromDate"].DefaultValue = fd;
                odsbyImg.SelectParameters["ToDate"].DefaultValue = fd;
                odsbyImg.DataBind();

                rp.DataBind();
            }
        }
        /// <summary>
        /// The client passes the selected region as the parameter. The city list is filtered on the
        /// Region field and shows City.
        /// </summary>
        protected void cbCity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox combo = sender as ASPxComboBox;
            odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";
            combo.DataBind();
        }

        /// <summary>
        /// The keys are read by position as ShopId, EmployeeId, ReportDate and IssueId, so this
        /// order must match the grid's key fields. A conversion or update failure is shown through
        /// the grid's cpAlert.
        /// </summary>
        protected void gvSale_RowUpdating(object sender, DevExpress.Web.Data.ASPxDataUpdatingEventArgs e)
        {
            var keys = e.Keys;
            try
            {
                Issued item = new Issued
                {
                    statusid = Convert.ToInt32(e.NewValues["statusid"]),
                    ShopId = Convert.ToInt32(keys[0]),
                    EmployeeId = Convert.ToInt32(keys[1]),
                    ReportDate = Convert.ToDateTime(keys[2]),
                    Note = ToString(e.NewValues["Note"]),
                    IssueId = Convert.ToInt32(keys[3])
                };
                IssuedBL bl = new IssuedBL();
                bl.StatusUpdate(item);
            }
            catch (Exception ex) { gvSale.JSProperties["cpAlert"] = ex.Message; }
            finally
            {
                e.Cancel = true;
                this.gvSale.CancelEdit();
            }

        }

        /// <summary>
        /// Each format writes the grid straight into the response. The name is "Stock_" plus a
        /// space and the current millisecond (0–999), such as "Stock_ 437", so names can repeat.
        /// </summary>
        protected void ToolbarExport1_ItemClick(object source, ExportToolbar.ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case ExportToolbar.DemoExportFormat.Pdf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WritePdfToResponse();
                    // Once the file has been written to the response, the grid is taken out of the
                    // page's control collection.
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Xls:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsToResponse(new XlsExportOptionsEx { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Xlsx:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteXlsxToResponse(new XlsxExportOptionsEx { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Rtf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(gvSale);
                    break;
                case ExportToolbar.DemoExportFormat.Csv:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "Stock_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteCsvToResponse(new CsvExportOptionsEx { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(gvSale);
                    break;
            }
        }

        /// <summary>
        /// Builds the same four-part key as the update handler, without status or note, and deletes
        /// through IssuedBL. The grid's own delete is always cancelled afterwards.
        /// </summary>
        protected void gvSale_RowDeleting(object sender, DevExpress.Web.Data.ASPxDataDeletingEventArgs e)
        {
            var keys = e.Keys;
            try
            {
                Issued item = new Issued
                {
                    ShopId = Convert.ToInt32(keys[0]),
                    EmployeeId = Convert.ToInt32(keys[1]),
                    ReportDate = Convert.ToDateTime(keys[2]),
                    IssueId = Convert.ToInt32(keys[3])
                };
                IssuedBL bl = new IssuedBL();
                bl.Del(item);
            }
            catch (Exception ex) { gvSale.JSProperties["cpAlert"] = ex.Message; }
            finally
            {
                e.Cancel = true;
                this.gvSale.CancelEdit();
            }
        }

        /// <summary>
        /// Sets the same leader parameters as the init handler, then rebinds only the combo, which
        /// pulls from odsLeader.
        /// </summary>
        protected void cbLearder_Callback(object sender, CallbackEventArgsBase e)
        {
            string team = e.Parameter;
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();

            cbLearder.DataBind();
        }
    }
}
