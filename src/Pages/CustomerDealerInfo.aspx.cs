/*
 * Shows a dealer report page with four grids for one chosen month: that month, the month before,
 * the gap between them, and a fourth table. On first load, Page_Load fills the term and month
 * combo boxes, picks a default month and calls bind. Later refreshes come through the callback
 * panel, which calls bind again. bind turns the selected month into a first-to-last-day range,
 * fetches a four-table DataSet from ReportBL.DealerInfomation, binds one table to each grid, sets
 * column widths and then updates the labels.
 */
using DevExpress.Web;
using DevExpress.Web.Data;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WebApplication.Pages
{
    public partial class CustomerDealerInfo : WebApplication.Code.Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // One specific account name is swapped for another before it is stored in the
                // hidden field; every other user keeps their own name.
                string userName = userInfo.UserName == "QUARIZA" ? "Draviria" : userInfo.UserName;
                hdfKey.Set("userName", userName);
                hdfKey.Set("gfk", "");
                odsTerm.DataBind();
                cbTerm.DataBind();
                // Select runs the data source again to read its rows, and the first row's
                // IdSelected becomes the default term.
                List<TermInfo> tempList = odsTerm.Select().Cast<TermInfo>().ToList<TermInfo>();

                if (tempList != null && tempList.Count > 0)
                {
                    cbTerm.Value = tempList[0].IdSelected;
                }
                odsMonth.DataBind();
                cbMonth.DataBind();
                List<TermInfo> monthList = odsMonth.Select().Cast<TermInfo>().ToList<TermInfo>();

                if (monthList != null && monthList.Count > 0)
                {
                    for (int i = 0; i < monthList.Count; i++)
                    {
                        // From day 16 on, the current month's entry is selected; before the 16th,
                        // the entry just before it is. For example, on the 10th with the current
                        // month at index 4, index 3 is chosen. The loop does not break, so if
                        // several entries match, the last one wins.
                        if (monthList[i].Month == DateTime.Now.Month && monthList[i].Month.HasValue)
                        {
                            if (DateTime.Now.Day >= 16)
                            {
                                cbMonth.SelectedIndex = i;
                            }
                            else
                            {
                                cbMonth.SelectedIndex = i - 1;
                            }
                        }
                    }
                }

                bind();
            }
        }

        private void bind()
        {
            int month = 0;
            int year = 0;
            // The combo's selected index is used directly as a position in the rows from
            // odsMonth.Select, so both must keep the same order.
            int monthIndex = cbMonth.SelectedIndex;
            if (monthIndex > -1)
            {
                List<TermInfo> monthList = odsMonth.Select().Cast<TermInfo>().ToList<TermInfo>();
                if (monthList != null && monthList.Count > 0)
                {
                    month = monthList[monthIndex].Month.Value;
                    year = monthList[monthIndex].Year.Value;
                }
            }

            string dateFrom = null;
            string dateTo = null;

            // The range covers the whole month: for month 2 of a leap year, it runs from the 1st
            // to the 29th, since it is the first of the next month minus one day.
            dateFrom = new DateTime(year, month, 1).ToString(m_Dateformat);

            dateTo = new DateTime(year, month, 1).AddMonths(1).AddDays(-1).ToString(m_Dateformat);
            using (System.Data.DataSet ds = ReportBL.DealerInfomation(dateFrom, dateTo, userInfo.EmployeeId, null, null))
            {
                // Only a DataSet with exactly four tables is bound. Null or any other shape clears
                // all four grids, and the labels are still refreshed afterwards.
                if (ds != null && ds.Tables.Count == 4)
                {
                    gvMonth.DataSource = ds.Tables[0];
                    gvMonth.DataBind();

                    gvLastMonth.DataSource = ds.Tables[1];
                    gvLastMonth.DataBind();

                    gvGap.DataSource = ds.Tables[2];
                    gvGap.DataBind();

                    gvALM.DataSource = ds.Tables[3];
                    gvALM.DataBind();

                    settup(gvMonth);
                    settup(gvLastMonth);
                    settup(gvGap);
                    settup(gvALM);
                }
                else
                {
                    gvMonth.DataSource = null;
                    gvMonth.DataBind();

                    gvLastMonth.DataSource = null;
                    gvLastMonth.DataBind();

                    gvGap.DataSource = null;
                    gvGap.DataBind();

                    gvALM.DataSource = null;
                    gvALM.DataBind();
                }
            }

            settupTitle();
        }

        /// <summary>
        /// The first column is 100 pixels wide, the last is 52 and every column between is 37. With
        /// a single column, only the first-column rule applies.
        /// </summary>
        private void settup(ASPxGridView gridView)
        {
            for (int i = 0; i < gridView.Columns.Count; i++)
            {
                if (i == 0)
                {
                    gridView.Columns[i].Width = 100;
                }
                else if (i == gridView.Columns.Count - 1)
                {
                    gridView.Columns[i].Width = 52;
                }
                else
                {
                    gridView.Columns[i].Width = 37;
                }
            }
        }

        private void settupTitle()
        {
            lblMonth.Text = "Update at " + cbMonth.Text;

            int month = 0;
            int year = 0;
            int monthIndex = cbMonth.SelectedIndex;
            if (monthIndex > -1)
            {
                List<TermInfo> monthList = odsMonth.Select().Cast<TermInfo>().ToList<TermInfo>();
                if (monthList != null && monthList.Count > 0)
                {
                    month = monthList[monthIndex].Month.Value;
                    year = monthList[monthIndex].Year.Value;
                }
            }
            // January wraps to December of the year before, so month 1 of year Y gives month 12 of
            // year Y-1.
            if (month == 1)
            {
                month = 12;
                year -= 1;
            }
            else
            {
                month -= 1;
            }

            // The culture field supplies the month abbreviation used in both labels.
            lblLastMonth.Text = "Update at " + new DateTime(year, month, 1).ToString("MMM yyyy", culture);
            lblGap.Text = "Gap Against " + cbMonth.Text + " vs " + new DateTime(year, month, 1).ToString("MMM yyyy", culture);
        }

        protected void aspCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // Only the selected month drives the rebind; bind never reads the term combo.
            bind();
        }

        protected void gvMonth_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
        {
            // The first visible column keeps its text. Other cells are formatted as N0, so 12345.6
            // becomes "12,346" in an en-US culture. Formatting errors are swallowed and leave the
            // default text.
            if (e.DataColumn.VisibleIndex == 0)
                return;

            try
            {
                e.Cell.Text = string.Format("{0:N0}", e.CellValue);
            }
            catch (Exception) { }
        }

        protected void gvALM_HtmlDataCellPrepared(object sender, ASPxGridViewTableDataCellEventArgs e)
        {
            if (e.DataColumn.VisibleIndex == 0)
                return;

            try
            {
                // Null or empty values are skipped so a lone "%" never appears; 45.2 becomes
                // "45%".
                if (!String.IsNullOrEmpty(Convert.ToString(e.CellValue)))
                    e.Cell.Text = string.Format("{0:N0}", e.CellValue) + "%";
            }
            catch (Exception) { }
        }
    }
}
