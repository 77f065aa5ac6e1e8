/*
 * Serves a page where the user filters attendance records by date range, leader and employee,
 * views them in grid grWPlan with a per-row detail Repeater, edits those details and exports the
 * results. A "filter" callback sets Session["needBind"] and calls filtering(), which fills the
 * odsAttendant parameters. grWPlan_Load then calls filtering() again on later requests while that
 * flag is true, so the parameters are set before the grid binds. Detail-row controls get client
 * handlers at Init that send "Command;visibleIndex;itemIndex" to grWPlan_CustomCallback, which
 * finds the controls again by those indexes and calls AttendanceDetailBL. Excel exports fill a
 * template workbook with EPPlus and show a download link through hplexcel, and messages reach the
 * client through the cpAlert and cpDetail JS properties.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using DevExpress.Web;
using DevExpress.Web.Data;
using LogicTier.Controllers;
using LogicTier.Models;
using DevExpress.Web.Rendering;
using WebApplication.Code;
using DevExpress.XtraPrinting;
using OfficeOpenXml;
using System.Drawing;
using System.Data;

namespace WebApplication.Pages
{
    public partial class Attendant : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Defaults are set only on the first request, so dates and choices the user enters
            // survive postbacks and callbacks.
            if (!IsPostBack)
            {
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                // An empty cpAlert tells the client script that there is nothing to show on first
                // render.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                DateTime dtNow = DateTime.Now;
                // The range defaults to the current month. Adding one month to the first day gives
                // the first of the next month, and stepping back one day gives the month's last
                // day (28, 29, 30 or 31).
                DateTime dtFirstDate = new DateTime(dtNow.Year, dtNow.Month, 1);

                fFromDate.Text = (dtFirstDate).ToString(m_Dateformat);
                fToDate.Text = (dtFirstDate.AddMonths(1).AddDays(-1)).ToString(m_Dateformat);
            }
        }

        protected void ImageExcelCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // The link stays hidden unless a new file is built below, so a failed or empty run
            // never shows a link to an older file.
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";

            String FromDate = null, ToDate = null;
            int? intIdLeader = null, intIdEmployee = null;
            // Both dates are parsed only to validate them and compare them; the raw text strings
            // are what go to AttendanceBL.
            DateTime dtFromDate = DateTime.MinValue, dtToDate = DateTime.MinValue;
            //Validate'fromdate','todate'
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                // TryParse uses the current culture, so any date text it accepts passes, not only
                // the yyyy-MM-dd form the message names.
                if (!DateTime.TryParse(FromDate, out dtFromDate))
                {
                    // Validation messages in this handler go to ASPxCallbackPanel1's cpAlert, not
                    // to the cpAlert of ImageExcelCallbackPanel cleared above.
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Date format must be by [yyyy-MM-dd].";
                    return;
                }
            }
            else
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please choose Date to filter.";
                return;
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out dtToDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Date format must be by [yyyy-MM-dd].";
                    return;
                }
            }
            else
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please choose Date to filter.";
                return;
            }
            // Equal dates pass, so a one-day range is allowed; only a To date earlier than the
            // From date stops the export.
            if (dtToDate < dtFromDate)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "[From date] must be less than [To date].";
                return;
            }

            // A null combo value leaves the id null, which means no leader or employee restriction
            // is passed to the query.
            if (cbLearder.Value != null)
            {
                intIdLeader = Convert.ToInt32(cbLearder.Value.ToString());
            }
            if (cbEmployee.Value != null)
            {
                intIdEmployee = Convert.ToInt32(cbEmployee.Value.ToString());
            }

            // Returns the rows as a DataTable so they can be loaded into the sheet in one call;
            // column order follows the table as returned.
            DataTable dt = new AttendanceBL().getListToTable(userInfo.UserName, intIdEmployee, intIdLeader, FromDate, ToDate, null);
            // With no rows, no file is written and no message is set; the user only sees that no
            // link appears.
            if (dt != null && dt.Rows.Count > 0)
            {
                FileInfo fileInfo = GetFileExcel("Attendance_Template.xlsx");
                using (ExcelPackage excel = new ExcelPackage(fileInfo))
                {
                    ExcelWorksheet worksheet = excel.Workbook.Worksheets[1];
                    // Writing starts at row 2 with headers turned off, so row 1 of the template
                    // keeps its own header text.
                    worksheet.Cells[2, 1].LoadFromDataTable(dt, false);
                    // Borders cover the written block. With 10 rows and 8 columns, that is rows 2
                    // through 11 and columns 1 through 8.
                    Permission.Border(worksheet, 2, 1, dt.Rows.Count + 1, dt.Columns.Count);

                    // Save writes the workbook back to the same FileInfo it was opened from, and
                    // the link below points at that file name.
                    excel.Save();
                    excel.Dispose();

                    // The link path is built from the current user's EmployeeId and the template
                    // file's name, so each run for the same user points at the same file name.
                    hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, fileInfo.Name);
                    hplexcel.Text = "Download";
                    hplexcel.Visible = true;
                }
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";

            // Only the "filter" parameter does anything; any other callback parameter just clears
            // the alert.
            if (e.Parameter == "filter")
            {
                // The session flag makes grWPlan_Load call filtering() on later grid requests, so
                // paging and detail callbacks keep the same parameters.
                Session["needBind"] = true;
                filtering();
                // The page index is reset so a new result set always opens at its first page.
                grWPlan.PageIndex = 0;
            }
        }

        protected void ToolbarExport1_ItemClick(object source, ExportToolbar.ExportItemClickEventArgs e)
        {
            switch (e.ExportType)
            {
                case ExportToolbar.DemoExportFormat.Pdf:
                    // The name includes only the current millisecond (0 to 999), so exports can
                    // repeat a name.
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WritePdfToResponse();
                    // The exporter writes the file straight into the response; the grid is then
                    // removed from the page's control tree.
                    this.Controls.Remove(grWPlan);
                    break;
                case ExportToolbar.DemoExportFormat.Xls:
                    // Both Excel choices use ExportExcel, which builds an .xlsx from a template
                    // and shows a download link instead of writing to the response.
                    ExportExcel();
                    break;
                case ExportToolbar.DemoExportFormat.Xlsx:
                    ExportExcel();
                    break;
                case ExportToolbar.DemoExportFormat.Rtf:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    ASPxGridViewExporter1.WriteRtfToResponse();
                    this.Controls.Remove(grWPlan);
                    break;
                case ExportToolbar.DemoExportFormat.Csv:
                    ASPxGridViewExporter1.FileName = string.Format("{0} {1}", "TimeSheet_", DateTime.Now.Millisecond);
                    // WYSIWYG makes the CSV follow the grid's displayed layout rather than a raw
                    // data dump.
                    ASPxGridViewExporter1.WriteCsvToResponse(new DevExpress.XtraPrinting.CsvExportOptionsEx() { ExportType = DevExpress.Export.ExportType.WYSIWYG });
                    this.Controls.Remove(grWPlan);
                    break;
                default:
                    return;
            }
        }

        protected void ExportExcel()
        {
            // Repeats the date and combo validation of ImageExcelCallbackPanel_Callback, with the
            // same messages and early returns.
            String FromDate = null, ToDate = null;
            int? intIdLeader = null, intIdEmployee = null;
            DateTime dtFromDate = DateTime.MinValue, dtToDate = DateTime.MinValue;
            //Validate'fromdate','todate'
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                if (!DateTime.TryParse(FromDate, out dtFromDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Date format must be by [yyyy-MM-dd].";
                    return;
                }
            }
            else
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please choose Date to filter.";
                return;
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out dtToDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Date format must be by [yyyy-MM-dd].";
                    return;
                }
            }
            else
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please choose Date to filter.";
                return;
            }
            if (dtToDate < dtFromDate)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "[From date] must be less than [To date].";
                return;
            }

            if (cbLearder.Value != null)
            {
                intIdLeader = Convert.ToInt32(cbLearder.Value.ToString());
            }
            if (cbEmployee.Value != null)
            {
                intIdEmployee = Convert.ToInt32(cbEmployee.Value.ToString());
            }

            // Returns typed records that are written cell by cell below, unlike the DataTable load
            // used by the other export.
            List<Attendance> attendances = new AttendanceBL().getList(userInfo.UserName, intIdEmployee, intIdLeader, FromDate, ToDate, null);
            // Data starts at row 2 under the template header, and each record moves down one row.
            // Three records fill rows 2, 3 and 4.
            int index = 2;
            // A different template from the other export; its columns must match the eight columns
            // written below.
            FileInfo fileExcel = GetFileExcel("TemplateAttendance.xlsx");
            using (ExcelPackage excel = new ExcelPackage(fileExcel))
            {
                ExcelWorksheet worksheet = excel.Workbook.Worksheets[1];

                // Unlike the other export, there is no empty check here, so zero records still
                // save the template and show the link.
                foreach (Attendance at in attendances)
                {
                    worksheet.Cells[index, 1].Value = at.EmployeeCode;
                    worksheet.Cells[index, 2].Value = at.EmployeeName;
                    worksheet.Cells[index, 3].Value = at.ShopName;
                    // The attendance date is written as text in m_Dateformat rather than as an
                    // Excel date value.
                    worksheet.Cells[index, 4].Value = Convert.ToDateTime(at.AttendantDate).ToString(m_Dateformat);
                    worksheet.Cells[index, 5].Value = at.ShiftType;
                    worksheet.Cells[index, 6].Value = at.CheckIn;
                    worksheet.Cells[index, 7].Value = at.CheckOut;
                    // The duration is formatted by Permission.FormatTimeSpan and prefixed with an
                    // apostrophe, so it is stored as text.
                    worksheet.Cells[index, 8].Value = "'" + Permission.FormatTimeSpan(at.Duration);

                    index++;
                }

                excel.Save();
                excel.Dispose();

                // The link points under Uploads, in a folder named by the user's EmployeeId, with
                // the template's file name.
                hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, fileExcel.Name);
                hplexcel.Text = "Download";
                hplexcel.Visible = true;
            }
        }

        protected void grWPlan_RowDeleting(object sender, ASPxDataDeletingEventArgs e)
        {
            ASPxGridView gridView = (ASPxGridView)sender;
            try
            {
                // The grid passes its key field value as the first key; it is converted to a long
                // for AttendanceBL.Delete.
                object keys = e.Keys[0];
                if (keys == null)
                {
                    e.Cancel = true;
                }

                new AttendanceBL().Delete(Convert.ToInt64(keys));
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
            finally
            {
                e.Cancel = true;
                gridView.CancelEdit();
            }
        }

        protected void grWPlan_CustomCallback(object sender, ASPxGridViewCustomCallbackEventArgs e)
        {
            ASPxGridView gridView = sender as ASPxGridView;
            gridView.JSProperties["cpDetail"] = "";

            // Parameters come from the client handlers built in the Init methods below, as
            // "Update;3;1". Here 3 is the master row's visible index and 1 is the Repeater item
            // index in that row's detail.
            String[] cmdArg = e.Parameters.Split(';');
            if (cmdArg.Length == 3 && cmdArg[0] == "Update")
            {
                // The detail Repeater is found by visible index, so the index must still match the
                // grid state on the client when the callback arrives.
                Repeater reDis = (Repeater)gridView.FindDetailRowTemplateControl(Convert.ToInt32(cmdArg[1]), "gvDetail");
                ASPxTimeEdit txCreatedDate = (ASPxTimeEdit)reDis.Items[Convert.ToInt32(cmdArg[2])].FindControl("txCreatedDate");
                ASPxMemo txComments = (ASPxMemo)reDis.Items[Convert.ToInt32(cmdArg[2])].FindControl("txComments");
                ASPxButton btUpdate = (ASPxButton)reDis.Items[Convert.ToInt32(cmdArg[2])].FindControl("btUpdate");

                // If any of the three controls is not found, the user is told to enter the date
                // rather than the update going ahead.
                if (txCreatedDate != null && txComments != null && btUpdate != null)
                {
                    // The key value is expected to be "id|second part". The id is the part before
                    // the bar, and exactly two parts are required. Otherwise nothing is saved and
                    // cpDetail stays empty.
                    object obj = gridView.GetRowValues(Convert.ToInt32(cmdArg[1]), gridView.KeyFieldName);
                    if (obj != null)
                    {
                        String[] arrObj = obj.ToString().Split('|');
                        if (arrObj != null && arrObj.Length == 2)
                        {
                            Int64? Id = Convert.ToInt64(arrObj[0]);
                            // The button's CommandArgument holds the detail type, which tells
                            // AttendanceDetailBL which entry of the record to change.
                            String aType = btUpdate.CommandArgument;
                            DateTime dtOriginal = Convert.ToDateTime(arrObj[1]);

                            AttendanceDetail at = new AttendanceDetail();
                            at.Id = Id;
                            at.aType = aType;
                            at.Comments = txComments.Text;
                            // The time editor's text is parsed into CreatedDate; text that does
                            // not parse throws here, and this branch does not catch it.
                            at.CreatedDate = Convert.ToDateTime(txCreatedDate.Text);
                            if (new AttendanceDetailBL().Update(at))
                            {
                                // The grid is rebound after a save so the master row shows the
                                // changed detail.
                                gridView.DataBind();
                                gridView.JSProperties["cpDetail"] = "Save success.";
                                return;
                            }
                            else
                            {
                                gridView.JSProperties["cpDetail"] = "Can't Save.";
                                return;
                            }
                        }
                    }
                }
                else
                {
                    gridView.JSProperties["cpDetail"] = "Please input Attendant date.";
                    return;
                }
            }
            else if (cmdArg.Length == 3 && cmdArg[0] == "Delete")
            {
                Repeater reDis = (Repeater)gridView.FindDetailRowTemplateControl(Convert.ToInt32(cmdArg[1]), "gvDetail");

                ASPxButton btDelete = (ASPxButton)reDis.Items[Convert.ToInt32(cmdArg[2])].FindControl("btDelete");
                if (btDelete != null)
                {
                    object obj = gridView.GetRowValues(Convert.ToInt32(cmdArg[1]), gridView.KeyFieldName);
                    if (obj != null)
                    {
                        String[] arrObj = obj.ToString().Split('|');
                        if (arrObj != null && arrObj.Length == 2)
                        {
                            Int64? Id = Convert.ToInt64(arrObj[0]);
                            String aType = btDelete.CommandArgument;

                            if (new AttendanceDetailBL().Delete(Id, aType))
                            {
                                // Both the shared details data source and this Repeater are
                                // rebound so the deleted entry disappears from the open detail
                                // row.
                                odsDetails.DataBind();
                                reDis.DataBind();
                                gridView.JSProperties["cpDetail"] = "Delete success.";
                                return;
                            }
                            else
                            {
                                gridView.JSProperties["cpDetail"] = "Can't Delete.";
                                return;
                            }
                        }
                    }
                }
            }
            else if (cmdArg.Length == 3 && cmdArg[0] == "Duplicate")
            {
                Repeater reDis = (Repeater)gridView.FindDetailRowTemplateControl(Convert.ToInt32(cmdArg[1]), "gvDetail");
                // The "as" cast gives null instead of throwing when the control is not a button,
                // which leads to the error message below.
                ASPxButton btDuplicate = reDis.Items[Convert.ToInt32(cmdArg[2])].FindControl("btDuplicate") as ASPxButton;
                if (btDuplicate != null)
                {

                    object obj = gridView.GetRowValues(Convert.ToInt32(cmdArg[1]), gridView.KeyFieldName);
                    if (obj != null)
                    {
                        String[] arrObj = obj.ToString().Split('|');
                        if (arrObj != null && arrObj.Length == 2)
                        {
                            Nullable<long> Id = Convert.ToInt64(arrObj[0]);
                            if (Id.HasValue)
                            {                                
                                // Duplicate needs only the record id, not a detail type.
                                if (new AttendanceDetailBL().Duplicate(Id))
                                {
                                    // Only the Repeater is rebound. It still uses the odsDetails
                                    // Id set by gvDetail_Load for this row.
                                    reDis.DataBind();
                                    gridView.JSProperties["cpDetail"] = "Duplicate is Done.";
                                    return;
                                }
                                else
                                {
                                    gridView.JSProperties["cpDetail"] = "Can't Duplicate.";
                                    return;
                                }
                            }
                        }
                        else
                        {
                            gridView.JSProperties["cpDetail"] = "Error, Please Logout and Login again.";
                            return;
                        }
                    }
                    else
                    {
                        gridView.JSProperties["cpDetail"] = "Error, Please Logout and Login again.";
                        return;
                    }
                }
                else
                {
                    gridView.JSProperties["cpDetail"] = "Error, Please Logout and Login again.";
                    return;
                }
            }
            else if (cmdArg.Length == 3 && cmdArg[0] == "UpdatePic")
            {
                // Sent by the image control's ValueChanged handler, so this runs right after the
                // user picks a new picture.
                Repeater reDis = (Repeater)gridView.FindDetailRowTemplateControl(Convert.ToInt32(cmdArg[1]), "gvDetail");
                HiddenField hdfType = (HiddenField)reDis.Items[Convert.ToInt32(cmdArg[2])].FindControl("hdfType");
                ASPxBinaryImage BinaryImg = (ASPxBinaryImage)reDis.Items[Convert.ToInt32(cmdArg[2])].FindControl("BinaryImg");

                // Nothing happens and no message is set when the image control is missing or holds
                // no bytes.
                if (BinaryImg != null && BinaryImg.ContentBytes != null)
                {
                    object obj = gridView.GetRowValues(Convert.ToInt32(cmdArg[1]), gridView.KeyFieldName);
                    if (obj != null)
                    {
                        String[] arrObj = obj.ToString().Split('|');
                        if (arrObj != null && arrObj.Length == 2)
                        {
                            try
                            {
                                Nullable<long> Id = Convert.ToInt64(arrObj[0]);
                                // The detail type comes from hidden field hdfType in the same
                                // Repeater item, since this control has no CommandArgument.
                                String aType = hdfType.Value;

                                if (new AttendanceDetailBL().UpdateImage(Id, aType, BinaryImg.ContentBytes))
                                {
                                    gridView.JSProperties["cpDetail"] = "Save success.";
                                    return;
                                }
                                else
                                {
                                    gridView.JSProperties["cpDetail"] = "Error, Please Logout and Login again.";
                                    return;
                                }
                            }
                            catch (Exception exx)
                            {
                                // Errors during the image save, including a bad id, are shown in
                                // cpDetail instead of failing the callback.
                                gridView.JSProperties["cpDetail"] = exx.Message;
                            }
                        }

                    }
                }
            }
        }

        protected void grWPlan_Load(object sender, EventArgs e)
        {
            ASPxGridView gridView = sender as ASPxGridView;
            // Clearing cpDetail on every grid load keeps an old detail message from showing again
            // on the next callback.
            gridView.JSProperties["cpDetail"] = "";

            // This page only ever sets the flag to true, so once a filter has run, every later
            // grid load in the session calls filtering() again.
            if (Session["needBind"] != null && (bool)Session["needBind"])
                filtering();
        }

        private void filtering()
        {
            try
            {
                // The leader and employee ids stay strings here because they go straight into the
                // data source parameters' DefaultValue.
                String FromDate = null, ToDate = null, intIdLeader = null, intIdEmployee = null;
                DateTime dtFromDate = DateTime.MinValue, dtToDate = DateTime.MinValue;
                //Validate'fromdate','todate'
                if (!string.IsNullOrEmpty(fFromDate.Text))
                {
                    FromDate = fFromDate.Text;
                    if (!DateTime.TryParse(FromDate, out dtFromDate))
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Date format must be by [yyyy-MM-dd].";
                        return;
                    }
                }
                else
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please choose Date to filter.";
                    return;
                }
                if (!string.IsNullOrEmpty(fToDate.Text))
                {
                    ToDate = fToDate.Text;
                    if (!DateTime.TryParse(ToDate, out dtToDate))
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "Date format must be by [yyyy-MM-dd].";
                        return;
                    }
                }
                else
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Please choose Date to filter.";
                    return;
                }
                if (dtToDate < dtFromDate)
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "[From date] must be less than [To date].";
                    return;
                }

                if (cbLearder.Value != null)
                {
                    intIdLeader = cbLearder.Value.ToString();
                }
                if (cbEmployee.Value != null)
                {
                    intIdEmployee = cbEmployee.Value.ToString();
                }

                // These parameter names must match the select method's argument names on the data
                // source. A null id means no restriction on that field.
                odsAttendant.SelectParameters["username"].DefaultValue = userInfo.UserName;
                odsAttendant.SelectParameters["empId"].DefaultValue = intIdEmployee;
                odsAttendant.SelectParameters["parentId"].DefaultValue = intIdLeader;
                odsAttendant.SelectParameters["from"].DefaultValue = FromDate;
                odsAttendant.SelectParameters["to"].DefaultValue = ToDate;
                // The data source is bound before the grid so the grid reads rows with the new
                // parameters.
                odsAttendant.DataBind();
                grWPlan.DataBind();
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }

        protected void gvDetail_Load(object sender, EventArgs e)
        {
            Repeater rep = sender as Repeater;
            // The Repeater sits directly in the grid's detail row template, so its naming
            // container gives the grid and the master row's visible index.
            GridViewDetailRowTemplateContainer cont = rep.NamingContainer as GridViewDetailRowTemplateContainer;
            ASPxGridView gridView = cont.Grid;
            object objKey = gridView.GetRowValues(cont.VisibleIndex, gridView.KeyFieldName);
            gridView.JSProperties["cpDetail"] = "";

            if (objKey != null)
            {
                String[] arrayKey = objKey.ToString().Split('|');
                // odsDetails is shared by every detail row. It must be given this row's id and
                // bound right away, before another row's Repeater changes the parameter.
                odsDetails.SelectParameters["Id"].DefaultValue = arrayKey[0];
                odsDetails.DataBind();
                rep.DataBind();
            }

        }

        protected void btUpdate_Init(object sender, EventArgs e)
        {
            ASPxButton btUpdate = (ASPxButton)sender;
            // The button is found by walking up from the Repeater item to the Repeater and then to
            // the detail container, which gives the item index and the master row index.
            RepeaterItem item = btUpdate.NamingContainer as RepeaterItem;
            Repeater rep = item.NamingContainer as Repeater;
            GridViewDetailRowTemplateContainer cont = rep.NamingContainer as GridViewDetailRowTemplateContainer;

            // Doubled braces are literal braces in String.Format. The script sends
            // "Update;rowIndex;itemIndex" to grWPlan_CustomCallback.
            btUpdate.ClientSideEvents.Click = String.Format("function (s, e) {{ grWPlan.PerformCallback('{0};{1};{2}'); }}", "Update", cont.VisibleIndex, item.ItemIndex);
        }

        protected void btDelete_Init(object sender, EventArgs e)
        {
            ASPxButton btDelete = (ASPxButton)sender;
            RepeaterItem item = btDelete.NamingContainer as RepeaterItem;
            Repeater rep = item.NamingContainer as Repeater;
            GridViewDetailRowTemplateContainer cont = rep.NamingContainer as GridViewDetailRowTemplateContainer;

            // The callback is sent only if the client-side comfirmDel function returns true, so
            // the user must confirm before anything is deleted.
            btDelete.ClientSideEvents.Click = String.Format("function (s, e) {{if (comfirmDel()) grWPlan.PerformCallback('{0};{1};{2}'); }}", "Delete", cont.VisibleIndex, item.ItemIndex);
        }

        protected void btDuplicate_Init(object sender, EventArgs e)
        {
            ASPxButton btDuplicate = (ASPxButton)sender;
            RepeaterItem item = btDuplicate.NamingContainer as RepeaterItem;
            Repeater rep = item.NamingContainer as Repeater;
            GridViewDetailRowTemplateContainer cont = rep.NamingContainer as GridViewDetailRowTemplateContainer;

            // The item index is sent even though Duplicate uses only the master row key, because
            // the callback checks for exactly three parts.
            btDuplicate.ClientSideEvents.Click = String.Format("function (s, e) {{grWPlan.PerformCallback('{0};{1};{2}'); }}", "Duplicate", cont.VisibleIndex, item.ItemIndex);
        }

        protected void BinaryImg_Init(object sender, EventArgs e)
        {
            ASPxBinaryImage BinaryImg = (ASPxBinaryImage)sender;
            RepeaterItem item = BinaryImg.NamingContainer as RepeaterItem;
            Repeater rep = item.NamingContainer as Repeater;
            GridViewDetailRowTemplateContainer cont = rep.NamingContainer as GridViewDetailRowTemplateContainer;

            // The handler runs on ValueChanged, so choosing a new picture saves it right away with
            // the "UpdatePic" command.
            BinaryImg.ClientSideEvents.ValueChanged = String.Format("function (s, e) {{grWPlan.PerformCallback('{0};{1};{2}'); }}", "UpdatePic", cont.VisibleIndex, item.ItemIndex);

        }

        protected void cbLearder_Init(object sender, EventArgs e)
        {
            // On Init the leader list is limited by position "Sup" and account only. parentId is
            // not set here, unlike in cbLearder_Callback.
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.DataBind();
        }

        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter != null)
            {
                String intIdLeader = null;
                // The client sends the text "null" when no leader is chosen; that becomes a null
                // parentId, so employees are not limited to one leader.
                if (e.Parameter.ToString() != "null")
                {
                    intIdLeader = e.Parameter.ToString();
                }
                // Employees are limited to position "PC" and the current account, under the chosen
                // leader when there is one.
                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["parentId"].DefaultValue = intIdLeader;
                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }

        protected void grWPlan_HtmlRowPrepared(object sender, ASPxGridViewTableRowEventArgs e)
        {
            // Header, footer, group and detail rows are skipped; only data rows are checked for
            // late check-in.
            if (e.RowType != GridViewRowType.Data)
            {
                return;
            }

            // ShiftType picks the shift whose start time the check-in is compared against.
            String shiftType = (String)e.GetValue("ShiftType");
            Object checkIn = e.GetValue("CheckIn");
            if (checkIn != null)
            {
                try
                {
                    TimeSpan tsCutTime = Convert.ToDateTime(checkIn).TimeOfDay;
                    // The shift is looked up once for every data row rendered, with the current
                    // user's account.
                    TimeShiftInfo timeShift = new TimeShiftBL().getByType(shiftType, userInfo.AccountId);
                    // Hours are compared first, then minutes only when the hours are equal, and
                    // seconds are ignored. With a shift starting at 08:00, a check-in at 08:05 is
                    // red and one at 08:00:59 is not.
                    if (tsCutTime.Hours > Convert.ToDateTime(timeShift.FromTime).Hour)
                    {
                        e.Row.ForeColor = System.Drawing.Color.Red;
                    }
                    else if (tsCutTime.Hours == Convert.ToDateTime(timeShift.FromTime).Hour && tsCutTime.Minutes > Convert.ToDateTime(timeShift.FromTime).Minute)
                    {
                        e.Row.ForeColor = System.Drawing.Color.Red;
                    }
                }
                catch
                {
                }
            }
        }

        protected void cbLearder_Callback(object sender, CallbackEventArgsBase e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            // Unlike cbLearder_Init, the callback also limits leaders to those whose parent is the
            // current user's EmployeeId.
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            cbLearder.DataBind();
        }
    }
}
