/*
 * Price report page. On first load it preselects term and month combos and binds the price grid
 * for the month and year from session or today. The filter callback stores the chosen month in
 * Session["Month"] and Session["Year"]. The Excel export and detail callbacks read those back
 * through GetMonth and GetYear, so they follow the last filtered month. A separate section lists
 * price rows for a model, outlet and month, and lets admins delete one row by id. The export fills
 * a workbook template with per-account sheets, a raw sheet with merged multi-price rows and a
 * dealer summary.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using DevExpress.Web;
using WebApplication.Code;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing;
using System.IO;

namespace WebApplication.Pages
{
    public partial class PriceControl : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Both calls run only on the first request; Permission only ever makes
                // DeleteButton visible, so non-admins keep whatever the markup sets.
                PostBackPage();
                Permission();
            }
        }

        public void Permission()
        {
            // The position is compared to admin without regard to case.
            if (userInfo.Position.ToLower() == "admin")
                DeleteButton.Visible = true;
        }

        public void PostBackPage()
        {
            // One specific user name is replaced by another account name before being stored;
            // every other user is stored as their own name. The export repeats this mapping.
            string account = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;

            hdfKey.Set("userName", account);
            hdfKey.Set("account", "");

            odsTerm.DataBind();
            cbTerm.DataBind();

            odsTermDelete.DataBind();
            cbTermDelete.DataBind();

            // The first term from each source becomes the default selection; an empty list leaves
            // that combo unset.
            List<TermInfo> ldTerm = odsTermDelete.Select().Cast<TermInfo>().ToList();
            if (ldTerm != null && ldTerm.Count > 0)
            {
                cbTermDelete.Value = ldTerm[0].IdSelected;
            }

            List<TermInfo> ldMonthD = odsMonthDelete.Select().Cast<TermInfo>().ToList();
            if (ldMonthD != null && ldMonthD.Count > 0)
            {
                // Selects the entry whose Month equals the current month, ignoring the year. The
                // loop does not stop at a match, so if March of two years is listed, the later
                // index wins.
                for (int i = 0; i < ldMonthD.Count; i++)
                {
                    if (ldMonthD[i].Month == DateTime.Now.Month)
                    {
                        cbMonthDelete.SelectedIndex = i;
                    }
                }
            }


            List<TermInfo> ld = odsTerm.Select().Cast<TermInfo>().ToList();
            if (ld != null && ld.Count > 0)
            {
                cbTerm.Value = ld[0].IdSelected;
            }

            List<TermInfo> ldMonth = odsMonth.Select().Cast<TermInfo>().ToList();
            if (ldMonth != null && ldMonth.Count > 0)
            {
                for (int i = 0; i < ldMonth.Count; i++)
                {
                    if (ldMonth[i].Month == DateTime.Now.Month)
                    {
                        cbMonth.SelectedIndex = i;
                    }
                }
            }

            // The grid uses a month and year already stored in session by an earlier filter,
            // otherwise today's.
            odsReportPrice.SelectParameters["Month"].DefaultValue = GetMonth().ToString();
            odsReportPrice.SelectParameters["Year"].DefaultValue = GetYear().ToString();
            grReportPrice.DataBind();
        }

        public int GetMonth()
        {
            // Session values are written only by bind; until then the current month and year are
            // returned.
            if (Session["Month"] != null)
            {
                return Convert.ToInt32(Session["Month"]);
            }
            return DateTime.Now.Month;
        }

        public int GetYear()
        {
            if (Session["Year"] != null)
            {
                return Convert.ToInt32(Session["Year"]);
            }
            return DateTime.Now.Year;
        }

        private void bind()
        {
            // Without a selected month the callback only sends an alert and leaves the grid and
            // session unchanged.
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }
            int month = 0, year = 0;
            int selectedIndexMonth = cbMonth.SelectedIndex;
            if (selectedIndexMonth > -1)
            {
                // The list returned by odsMonth is indexed with cbMonth.SelectedIndex, so the
                // combo items must be in that list's order. If the list is empty, month and year
                // stay 0 and 0 is stored and passed to the grid.
                List<TermInfo> ldMonth = odsMonth.Select().Cast<TermInfo>().ToList();
                if (ldMonth != null && ldMonth.Count > 0)
                {
                    month = ldMonth[selectedIndexMonth].Month.Value;
                    year = ldMonth[selectedIndexMonth].Year.Value;
                }
            }

            // Storing the choice here is what lets the export and detail callbacks, which read
            // GetMonth/GetYear, use the month last filtered.
            Session["Month"] = month;
            Session["Year"] = year;
            odsReportPrice.SelectParameters["Month"].DefaultValue = month.ToString();
            odsReportPrice.SelectParameters["Year"].DefaultValue = year.ToString();
            grReportPrice.DataBind();
        }

        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // The alert is cleared first, so a successful rebind sends an empty alert.
            aspCallbackPanel.JSProperties["cpAlert"] = "";
            e.Parameter.Split(new[] { '|' });
            bind();
        }


        protected void ImageExcelCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // The download link is hidden at the start and shown only after the workbook is saved;
            // a failure before that leaves it hidden.
            hplexcel.Visible = false;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "";
            if (cbMonth.SelectedIndex <= -1)
            {
                ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }
            // The selection check above only requires some month to be chosen; the report itself
            // uses the session month and year, else today's.
            int month = GetMonth();
            int year = GetYear();
            string account = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;
            // Each account group gets a sheet copied from the "tmp" template sheet, but only when
            // its shop price table has rows.
            List<SaleOut> ldAccount = new SaleOutBL().getAccountGroup();
            // The same FileInfo is opened, saved over and later used for the download link's file
            // name.
            FileInfo fileInfo = GetFileExcel("template_price_report.xlsx");
            using (ExcelPackage ep = new ExcelPackage(fileInfo))
            {

                ExcelWorksheet wsTmp = ep.Workbook.Worksheets["tmp"];
                ExcelWorksheet wsRaw = ep.Workbook.Worksheets["raw"];
                ExcelWorksheet wsSummary = ep.Workbook.Worksheets["summary"];

                if (wsTmp != null)
                {

                    for (int i = 0; i < ldAccount.Count; i++)
                    {
                        DataTable dtsumAcc = new ReportPriceBL().customer_getPrice_Shop(account, year, month, ldAccount[i].ObjectId);

                        if (dtsumAcc != null && dtsumAcc.Rows.Count > 0)
                        {

                            // The sheet is named after the account text; EPPlus rejects a second
                            // sheet with an existing name, so account texts must differ.
                            // LoadFromDataTable at B3 with headers puts the header in row 3 and
                            // the data in rows 4 to Rows.Count + 3. The data spans columns 2 to
                            // Columns.Count + 1, which is the range passed to Border.
                            ep.Workbook.Worksheets.Add(ldAccount[i].Account, wsTmp);
                            var ws = ep.Workbook.Worksheets[ldAccount[i].Account];
                            ws.Cells["B3"].LoadFromDataTable(dtsumAcc, true);
                            Border(ws, 3, 2, dtsumAcc.Rows.Count + 3, dtsumAcc.Columns.Count + 1);
                        }
                    }

                }

                DataTable ds = new ReportPriceBL().customer_getPrice_Model(account, year, month, null);
                if (ds != null && ds.Rows.Count > 0)
                {

                    // The first eleven columns of the model price table go to raw sheet columns B
                    // to L, starting at row 4.
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        wsRaw.Cells[i + 4, 2].Value = ds.Rows[i][0];
                        wsRaw.Cells[i + 4, 3].Value = ds.Rows[i][1];
                        wsRaw.Cells[i + 4, 4].Value = ds.Rows[i][2];
                        wsRaw.Cells[i + 4, 5].Value = ds.Rows[i][3];
                        wsRaw.Cells[i + 4, 6].Value = ds.Rows[i][4];
                        wsRaw.Cells[i + 4, 7].Value = ds.Rows[i][5];
                        wsRaw.Cells[i + 4, 8].Value = ds.Rows[i][6];
                        wsRaw.Cells[i + 4, 9].Value = ds.Rows[i][7];
                        wsRaw.Cells[i + 4, 10].Value = ds.Rows[i][8];
                        wsRaw.Cells[i + 4, 11].Value = ds.Rows[i][9];
                        wsRaw.Cells[i + 4, 12].Value = ds.Rows[i][10];

                    }
                    // A row whose Mercell value exceeds 1 heads a group of that many consecutive
                    // rows. Columns A to L are merged over the group. The values at indexes 8, 9
                    // and 10 of each group row are joined with a trailing "|" into the merged J, K
                    // and L cells. For example, Mercell 3 at i = 0 merges sheet rows 4 to 6 and
                    // writes "p1|p2|p3|".
                    for (int i = 0; i < ds.Rows.Count; i++)
                    {
                        if (Convert.ToInt32(ds.Rows[i]["Mercell"]) > 1)
                        {
                            string priceShow = null, fromDateShow = null, toDateShow = null;
                            //FromRow, FromColumn, ToRow, ToColumn
                            wsRaw.Cells[i + 4, 1, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 1].Merge = true;
                            wsRaw.Cells[i + 4, 2, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 2].Merge = true;
                            wsRaw.Cells[i + 4, 3, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 3].Merge = true;
                            wsRaw.Cells[i + 4, 4, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 4].Merge = true;
                            wsRaw.Cells[i + 4, 5, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 5].Merge = true;
                            wsRaw.Cells[i + 4, 6, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 6].Merge = true;
                            wsRaw.Cells[i + 4, 7, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 7].Merge = true;
                            wsRaw.Cells[i + 4, 8, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 8].Merge = true;
                            wsRaw.Cells[i + 4, 9, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 9].Merge = true;
                            wsRaw.Cells[i + 4, 10, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 10].Merge = true;
                            wsRaw.Cells[i + 4, 11, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 11].Merge = true;
                            wsRaw.Cells[i + 4, 12, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 12].Merge = true;

                            // Reads table rows i to i + Mercell - 1, so a group must not run past
                            // the table's last row.
                            for (int j = 0; j < Convert.ToInt32(ds.Rows[i]["Mercell"]); j++)
                            {
                                priceShow = priceShow + ds.Rows[i + j][8] + "|";
                                fromDateShow = fromDateShow + ds.Rows[i + j][9] + "|";
                                toDateShow = toDateShow + ds.Rows[i + j][10] + "|";
                            }

                            wsRaw.Cells[i + 4, 10, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 10].Value = priceShow;
                            wsRaw.Cells[i + 4, 11, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 11].Value = fromDateShow;
                            wsRaw.Cells[i + 4, 12, i + 3 + Convert.ToInt32(ds.Rows[i]["Mercell"]), 12].Value = toDateShow;
                            // Skips the rest of the group: with Mercell 3 at i = 0, i becomes 2
                            // and the loop's increment resumes at row 3, the next possible group
                            // head.
                            i = i + Convert.ToInt32(ds.Rows[i]["Mercell"]) - 1;
                        }
                    }

                    // The border range is raw rows 4 to Rows.Count + 3 and columns 2 to
                    // Columns.Count.
                    Border(wsRaw, 4, 2, ds.Rows.Count + 3, ds.Columns.Count);
                }

                // The dealer summary is queried by month and year only, with no account, unlike
                // the per-account and model queries.
                DataTable dts = new ReportPriceBL().GetPriceReportByDealer(month, year, null);
                if (dts != null && dts.Rows.Count > 0)
                {
                    // Month and year go to D1 and D2. Data rows start at 5, with table columns 1
                    // to 12 in sheet columns C to N, so table column 0 is not written.
                    wsSummary.Cells[1, 4].Value = month;
                    wsSummary.Cells[2, 4].Value = year;

                    for (int i = 0; i < dts.Rows.Count; i++)
                    {
                        wsSummary.Cells[i + 5, 3].Value = dts.Rows[i][1];
                        wsSummary.Cells[i + 5, 4].Value = dts.Rows[i][2];
                        wsSummary.Cells[i + 5, 5].Value = dts.Rows[i][3];
                        wsSummary.Cells[i + 5, 6].Value = dts.Rows[i][4];
                        wsSummary.Cells[i + 5, 7].Value = dts.Rows[i][5];
                        wsSummary.Cells[i + 5, 8].Value = dts.Rows[i][6];
                        wsSummary.Cells[i + 5, 9].Value = dts.Rows[i][7];
                        wsSummary.Cells[i + 5, 10].Value = dts.Rows[i][8];
                        wsSummary.Cells[i + 5, 11].Value = dts.Rows[i][9];
                        wsSummary.Cells[i + 5, 12].Value = dts.Rows[i][10];
                        wsSummary.Cells[i + 5, 13].Value = dts.Rows[i][11];
                        wsSummary.Cells[i + 5, 14].Value = dts.Rows[i][12];
                        // Columns G to N get the "#,##" thousands-separated format, set cell by
                        // cell for each row.
                        for (int k = 7; k < 15; k++)
                        {
                            wsSummary.Cells[i + 5, k].Style.Numberformat.Format = "#,##";
                        }
                    }
                    // The border starts one row above the data, at row 4, and runs through
                    // Rows.Count + 4, columns 3 to Columns.Count + 1.
                    Border(wsSummary, 4, 3, dts.Rows.Count + 4, dts.Columns.Count + 1);


                }

                // The template sheet is removed only after every account sheet has been copied
                // from it, so it does not appear in the saved file.
                ep.Workbook.Worksheets.Delete(wsTmp);
                ep.Save();
                ep.Dispose();
            }
            // The link is relative, built from the user's employee id folder and the saved file's
            // name.
            hplexcel.NavigateUrl = string.Format("\\Uploads\\{0}\\{1}", userInfo.EmployeeId, fileInfo.Name);
            hplexcel.Text = "Download";
            hplexcel.Visible = true;
            ImageExcelCallbackPanel.JSProperties["cpAlert"] = "Export succsess!.";
        }

        protected void cpDetail_Callback(object sender, CallbackEventArgsBase e)
        {
            // The parameter has the form "<productId>_<objectName>", and each part is trimmed. An
            // object name containing '_' is cut at its first underscore.
            string[] par = e.Parameter.Split(new[] { '_' });
            int month = 0, year = 0;
            int selectedIndexMonth = cbMonth.SelectedIndex;
            if (selectedIndexMonth > -1)
            {
                List<TermInfo> ldMonth = odsMonth.Select().Cast<TermInfo>().ToList();
                if (ldMonth != null && ldMonth.Count > 0)
                {
                    month = ldMonth[selectedIndexMonth].Month.Value;
                    year = ldMonth[selectedIndexMonth].Year.Value;
                }
            }
            // The detail grid filters by the session month and year from GetMonth/GetYear.
            odsReportPriceDetail.SelectParameters["Month"].DefaultValue = GetMonth().ToString();
            odsReportPriceDetail.SelectParameters["Year"].DefaultValue = GetYear().ToString();
            odsReportPriceDetail.SelectParameters["ProductId"].DefaultValue = par[0].ToString().Trim();
            odsReportPriceDetail.SelectParameters["ObjectName"].DefaultValue = par[1].ToString().Trim();

            grReportPriceDetail.DataBind();
        }

        protected void grPriceReportDelete_Load(object sender, EventArgs e)
        {
            // The delete grid reloads on each Load of the grid, so its parameters follow the
            // current combo choices on every request.
            LoadGridPriceReport();
        }

        protected void cpPriceDelete_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // The parameter has the form "delete_<id>". Because result starts as the action word,
            // a successful delete sends that word itself as the alert.
            string[] par = e.Parameter.Split(new[] { '_' });
            string result = par[0];

            if (result.ToLower() == "delete")
            {
                try
                {
                    // Only an admin position, in any case, may delete; others get a refusal text
                    // and nothing is deleted. The full text of any exception becomes the alert.
                    if (userInfo.Position.ToLower() == "admin")
                        new ReportPriceBL().DeletePriceById(Convert.ToInt32(par[1]));
                    else
                        result = "Only admin can delete!.";
                }
                catch (Exception ex)
                {
                    result = ex.ToString();
                }
            }

            // The grid is reloaded after every attempt so a deleted row drops out of it.
            LoadGridPriceReport();
            cpPriceDelete.JSProperties["cpAlert"] = result;
        }

        public void LoadGridPriceReport()
        {
            int month = 0, year = 0;
            int? shopid = null;
            int? productid = null;
            // Month and year come from the delete section's own month combo and data source, not
            // from session; they stay 0 when no month is chosen.
            int selectedIndexMonth = cbMonthDelete.SelectedIndex;
            if (selectedIndexMonth > -1)
            {
                List<TermInfo> ldMonth = odsMonthDelete.Select().Cast<TermInfo>().ToList();
                if (ldMonth != null && ldMonth.Count > 0)
                {
                    month = ldMonth[selectedIndexMonth].Month.Value;
                    year = ldMonth[selectedIndexMonth].Year.Value;
                }
            }

            // Parameters are set and the grid bound only when both a model and an outlet are
            // chosen; otherwise this method binds nothing.
            if (cbModel.SelectedIndex > -1 && cbOutlet.SelectedIndex > -1)
            {
                productid = Convert.ToInt32(cbModel.Value);
                shopid = Convert.ToInt32(cbOutlet.Value);

                odsPriceReportDelete.SelectParameters["ProductId"].DefaultValue = productid.ToString();
                odsPriceReportDelete.SelectParameters["ShopId"].DefaultValue = shopid.ToString();
                odsPriceReportDelete.SelectParameters["Month"].DefaultValue = month.ToString();
                odsPriceReportDelete.SelectParameters["Year"].DefaultValue = year.ToString();

                odsPriceReportDelete.DataBind();
                grPriceReportDelete.DataBind();
            }

        }

    }
}
