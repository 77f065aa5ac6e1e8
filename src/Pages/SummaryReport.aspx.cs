/*
 * Serves a report page with two jobs: it fills Excel workbooks from templates for download, and it
 * binds a filtered sales summary pivot grid. Client callbacks refill cascading filter combo boxes
 * by setting ObjectDataSource select parameters and rebinding. An export callback calls Export,
 * which picks a template by report type, opens it with EPPlus and has a Get* method query the
 * business layer. A matching Write* method then lays the data onto fixed template rows and columns
 * before the package is saved and its file name becomes a download link. Every Get* method and
 * SummarySaleBind read the same filter controls and date boxes, and report bad dates through the
 * cpAlert client property. The summary grid stays filtered across later loads through a session
 * flag.
 */
using DevExpress.Web;
using DevExpress.Web.ASPxPivotGrid;
using LogicTier.Controllers;
using LogicTier.Models;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
using OfficeOpenXml.DataValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;
using DevExpress.Web.Data;

namespace WebApplication.Pages
{

    public partial class SummaryReport : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request, so callback postbacks keep the user's filter
            // choices and dates.
            if (!IsPostBack)
            {
                Permission();
                // The select parameters are scoped to the signed-in user, so the outlet and
                // employee lists are limited by that user's account and id.
                obsgetOutlet.SelectParameters["EmployeeId"].DefaultValue = userInfo.EmployeeId.ToString();
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();
                cbEmployee.DataBind();

                // The client properties start empty so client script can tell a real message from
                // no message after each callback.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                SummaryCallbackPanel.JSProperties["cpAlert"] = "";
                gvSummarySale.JSProperties["cpSale"] = "";

                // The default range runs from yesterday to the last day of the current month. On
                // the 15th, for example, From is the 14th and To is the 30th or 31st. On the 1st
                // of a month, From falls on the last day of the previous month.
                DateTime toDate = DateTime.Now;
                DateTime fDate = new DateTime(toDate.Year, toDate.Month, 1);
                fFromDate.Text = toDate.AddDays(-1).ToString(m_Dateformat);
                fToDate.Text = fDate.AddMonths(1).AddDays(-1).ToString(m_Dateformat);


            }
        }



        protected void Permission()
        {

            // The comparison ignores case, so "Admin" and "PM" both match. Any other position,
            // including an empty one, disables the leader filter.
            switch (userInfo.Position.ToLower())
            {
                case "admin":
                case "pm":
                    cbLearder.Enabled = true;
                    break;
                default:
                    cbLearder.Enabled = false;
                    break;
            }
        }
        protected void ASPxCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            // The returned file name is discarded here; only ExportASPxCallbackPanel_Callback
            // turns it into a download link.
            Export();
        }


        protected void cbLearder_Init(object sender, EventArgs e)
        {
            // The leader list is built from positions "Sup" within the user's account. Here the
            // user id is passed as userId, while cbLearder_Callback passes it as parentId.
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            odsLeader.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();

            odsLeader.DataBind();
            cbLearder.DataBind();
        }

        protected void cbEmployee_Callback(object sender, CallbackEventArgsBase e)
        {
            // The client sends the literal text "null" when no leader is chosen. That text becomes
            // a real null parentId, which removes the leader filter from the PC employee list.
            if (e.Parameter != null)
            {
                String passindata = null;
                if (e.Parameter != "null")
                {
                    passindata = e.Parameter;
                }
                odsEmployee.SelectParameters["pos"].DefaultValue = "PC";
                odsEmployee.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
                odsEmployee.SelectParameters["parentId"].DefaultValue = passindata;
                odsEmployee.SelectParameters["userId"].DefaultValue = userInfo.EmployeeId.ToString();

                odsEmployee.DataBind();
                cbEmployee.DataBind();
            }
        }

        protected void cbOutlet_Callback(object sender, CallbackEventArgsBase e)
        {
            // No parameters change here. The outlet list is rebound with the EmployeeId already
            // set on its data source.
            if (e.Parameter != null)
            {
                obsgetOutlet.DataBind();
                cbOutlet.DataBind();
            }
        }

        protected void cbCapacity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox ddl = sender as ASPxComboBox;
            // The range list is filtered by the selected product, which arrives as the callback
            // parameter. Capacity filters on Range, Range on Product, Type on Capacity and City on
            // Region, so each combo cascades from its parent.
            odsCapacity.SelectParameters["fieldName"].DefaultValue = "Range";
            odsCapacity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCapacity.SelectParameters["fieldDisplay"].DefaultValue = "Capacity";

            ddl.DataBind();
        }
        protected void cbRange_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox ddl = sender as ASPxComboBox;
            odsRange.SelectParameters["fieldName"].DefaultValue = "Product";
            odsRange.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsRange.SelectParameters["fieldDisplay"].DefaultValue = "Range";

            ddl.DataBind();
        }

        protected void cbType_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox ddl = sender as ASPxComboBox;
            odsType.SelectParameters["fieldName"].DefaultValue = "Capacity";
            odsType.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsType.SelectParameters["fieldDisplay"].DefaultValue = "Type";

            ddl.DataBind();
        }

        protected void cbModel_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox ddl = sender as ASPxComboBox;
            string product = null;
            string Range = null;
            string capacity = null;
            string type = null;

            if (e.Parameter != null)
            {
                // The parameter is expected as "product;range;capacity;type", with the literal
                // "null" for an empty slot. For example, "A;null;C;null" sets product A and
                // capacity C and leaves range and type null. A string that does not split into
                // exactly four parts leaves all four filters null, so the model list is bound
                // unfiltered.
                var arrPram = e.Parameter.Split(';');
                if (arrPram.Length == 4)
                {
                    product = arrPram[0] != "null" ? arrPram[0] : null;
                    Range = arrPram[1] != "null" ? arrPram[1] : null;
                    capacity = arrPram[2] != "null" ? arrPram[2] : null;
                    type = arrPram[3] != "null" ? arrPram[3] : null;

                }
                odsModel.SelectParameters["product"].DefaultValue = product;
                odsModel.SelectParameters["range"].DefaultValue = Range;
                odsModel.SelectParameters["capacity"].DefaultValue = capacity;
                odsModel.SelectParameters["type"].DefaultValue = type;

                ddl.DataBind();
            }
        }

        protected void cbCity_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxComboBox ddl = sender as ASPxComboBox;
            odsCity.SelectParameters["fieldName"].DefaultValue = "Region";
            odsCity.SelectParameters["fieldValue"].DefaultValue = e.Parameter;
            odsCity.SelectParameters["fieldDisplay"].DefaultValue = "City";

            ddl.DataBind();
        }

        #region Export Excel

        /// <summary>
        ///  lấy dữ liệu excel sale out
        /// </summary>
        /// <param name="file">file tạo</param>
        protected string Issue(FileInfo file)
        {
            // Opening the ExcelPackage on the template file and calling Save writes the filled
            // workbook back to the same FileInfo, and its name is returned for the link.
            using (ExcelPackage pkg = new ExcelPackage(file))
            {

                // The worksheet at index 1 receives the raw sale-out rows, and the worksheet at
                // index 2 receives the actual-versus-target table.
                ExcelWorksheet sheetData = pkg.Workbook.Worksheets[1];
                var sale = GetSaleout();
                WrireRawSaleOut(sheetData, sale);
                ExcelWorksheet sheetActualSale = pkg.Workbook.Worksheets[2];
                DataTable tableSale = GetActualSale();
                WriteActualSale(sheetActualSale, tableSale);
                pkg.Save();
            }
            return file.Name;
        }
        /// <summary>
        ///  Lấy dữ liệu excel sale in
        /// </summary>
        /// <param name="file">file tạo</param>
        protected string Sale(FileInfo file)
        {
            // Runs the same two steps as Issue on whichever file it is given; Export reaches this
            // method for report type 1 with ActualSale.xlsx.
            using (ExcelPackage pkg = new ExcelPackage(file))
            {

                ExcelWorksheet sheetData = pkg.Workbook.Worksheets[1];
                var sale = GetSaleout();
                WrireRawSaleOut(sheetData, sale);
                ExcelWorksheet sheetActualSale = pkg.Workbook.Worksheets[2];
                DataTable tableSale = GetActualSale();
                WriteActualSale(sheetActualSale, tableSale);
                pkg.Save();
            }
            return file.Name;
        }

        /// <summary>
        ///     lấy dữ liệu Broken Report
        /// </summary>
        /// <param name="file">file tạo</param>
        protected string Broken(FileInfo file)
        {
            using (ExcelPackage pkg = new ExcelPackage(file))
            {
                ExcelWorksheet sheetData = pkg.Workbook.Worksheets[1];
                // Calls the parameterless Broken overload, which queries the data; this overload
                // only writes it. The table is cleared after writing because nothing reads it
                // afterwards.
                DataTable table = Broken();
                WriteBroken(sheetData, table);
                table.Clear();
                pkg.Save();
            }
            return file.Name;
        }



        /// <summary>
		/// Template Broken
		/// </summary>
        protected void WriteBroken(ExcelWorksheet ws, DataTable dt)
        {
            // The column names pick the DataRow fields in order, and they land in columns B
            // through K of each sheet row.
            var columns = new string[] { "City", "ObjectName", "ShopName", "100", "1", "2", "3", "4", "5", "6" };

            // Template row 5 is the styled sample row. Inserting the needed rows at 6 with row 5's
            // style lets data run from row 5 down without overwriting whatever sits below the
            // table in the template.
            if (dt.Rows.Count > 0) ws.InsertRow(6, dt.Rows.Count, 5); // chèn thêm dòng

            var column = 5;
            var rowTemplete = 5;
            foreach (DataRow row in dt.Rows)
            {
                // The serial number counts from 1 because data starts at sheet row 5 (5 - 4 = 1).
                ws.Cells[rowTemplete, 1].Value = rowTemplete - 4;


                column = 2;
                foreach (string value in columns)
                {
                    ws.Cells[rowTemplete, column].Value = row[value];
                    column++;
                }
                rowTemplete++;
            }
            // kẽ border
            if (rowTemplete > 6)
                this.BorderAll(ws, "A5", ws.Cells[rowTemplete - 1, column].Address);
        }

        /// <summary>
        /// Template Working Plan
        /// </summary>
        /// <param name="file">file name</param>
        protected string WorkingPlan(FileInfo file)
        {
            using (ExcelPackage pkg = new ExcelPackage(file))
            {

                // The worksheet at index 1 receives the planned schedule (option 0), and the
                // worksheet at index 2 receives the actual attendance (option 1) with a per-row
                // total.
                ExcelWorksheet sheetData = pkg.Workbook.Worksheets[1];
                DataTable table = GetWorkingPlan();
                WriteWorkingPlan(sheetData, table);
                table.Clear();

                sheetData = pkg.Workbook.Worksheets[2];
                table = GetWorkingPlan(1);
                ActualWriteWorkingPlan(sheetData, table);
                table.Clear();
                pkg.Save();
            }
            return file.Name;
        }

        /// <summary>
        /// Competitor data
        /// </summary>
        /// <param name="file">filename</param>
        protected string Compertitordata(FileInfo file)
        {
            using (ExcelPackage pkg = new ExcelPackage(file))
            {
                // Sheets are looked up by name. DATA receives the overall competitor table, and
                // each product sheet (REF, WM, RAC, VC, RC, AP) receives that product's region
                // blocks.
                ExcelWorksheet sheetData = pkg.Workbook.Worksheets["DATA"];
                DataTable table = GetCompertitordata();
                WriteCompetitorData(sheetData, table);

                ExcelWorksheet sheetRef = pkg.Workbook.Worksheets["REF"];
                DataTable tableRef = GetCompertitorProduct("REF");
                WriteCompetitorProduct(sheetRef, tableRef,"REF");

                ExcelWorksheet sheetWM = pkg.Workbook.Worksheets["WM"];
                DataTable tableWM = GetCompertitorProduct("WM");
                WriteCompetitorProduct(sheetWM, tableWM, "WM");

                ExcelWorksheet sheetRAC = pkg.Workbook.Worksheets["RAC"];
                DataTable tableRAC = GetCompertitorProduct("RAC");
                WriteCompetitorProduct(sheetRAC, tableRAC, "RAC");

                ExcelWorksheet sheetVC = pkg.Workbook.Worksheets["VC"];
                DataTable tableVC = GetCompertitorProduct("VC");
                WriteCompetitorProduct(sheetVC, tableVC, "VC");

                ExcelWorksheet sheetRC = pkg.Workbook.Worksheets["RC"];
                DataTable tableRC = GetCompertitorProduct("RC");
                WriteCompetitorProduct(sheetRC, tableRC, "RC");

                ExcelWorksheet sheetAP = pkg.Workbook.Worksheets["AP"];
                DataTable tableAP = GetCompertitorProduct("AP");
                WriteCompetitorProduct(sheetAP, tableAP, "AP");

                table.Clear();
                tableRef.Clear();
                pkg.Save();
            }
            return file.Name;
        }
        
        protected string Export()
        {
            // Only report types 1, 5, 6 and 7 are handled; any other value leaves filename empty.
            int exportReport = ToInt(cbreporttype.Value);
            string filename = "";
            switch (exportReport)
            {
                case 1:
                    filename = Sale(GetFileExcel("ActualSale.xlsx"));
                    break;
                case 5:
                    filename = Broken(GetFileExcel("BrokenReport.xlsx"));
                    break;
                case 6:
                    filename = Compertitordata(GetFileExcel("template_competitor.xlsx"));
                    break;
                case 7:
                    filename = this.WorkingPlan(GetFileExcel("WorkingPlan.xlsx"));
                    break;
            }

            return filename;
        }

        /// <summary>
        /// Content of excel total market share
        /// </summary>
        protected void WriteCompetitorData(ExcelWorksheet ws, DataTable dt)
        {
            // The header row goes to row 1, so table row i lands on sheet row i + 2.
            ws.Cells[1, 1].LoadFromDataTable(dt, true);
           

            WebApplication.Code.Permission.FormatCell(ws.Cells[1, 1, 1, dt.Columns.Count], "#92d050", true, ExcelHorizontalAlignment.Center);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Rows whose "Nhãn" value is "total", in any letter case, get a lighter green band
                // across all columns.
                if (Convert.ToString(dt.Rows[i]["Nhãn"]).ToLower() == "total")
                {
                    WebApplication.Code.Permission.FormatCell(ws.Cells[i+2, 1, i + 2, dt.Columns.Count], "#c6e0b4", true);
                }
            }
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Columns whose name contains "%" are shown as whole percents in red from the
                // first data row through the last.
                if (dt.Columns[i].ColumnName.Contains("%"))
                {
                    ws.Cells[2, i + 1, dt.Rows.Count + 1, i + 1].Style.Numberformat.Format = "0%";
                    ws.Cells[2, i + 1, dt.Rows.Count + 1, i + 1].Style.Font.Color.SetColor(Color.Red);
                }
            }
            
            WebApplication.Code.Permission.Border(ws, 1, 1, dt.Rows.Count+1, dt.Columns.Count);
        }

        /// <summary>
        /// Content of excel total product
        /// </summary>
        protected void WriteCompetitorProduct(ExcelWorksheet ws, DataTable dt,string Product)
        {
            // startData is the first header row of the current region block, and startPercent is
            // the first data row of that block. They start at 2 and 4, and both move after each
            // region.
            int startData = 2;
            int startPercent = 4;
            //tao distinct vung
            var viewRegion = new DataView(dt);
            // Passing true to ToTable gives one row per distinct Region value, and each region
            // then gets its own block on the sheet.
            DataTable dtRegion = viewRegion.ToTable(true, "Region");

            for (int j = 0; j < dtRegion.Rows.Count; j++)
            {
                // Single quotes in the region name are doubled so the RowFilter expression stays a
                // valid string literal.
                viewRegion.RowFilter = "Region='" + dtRegion.Rows[j][0]?.ToString()?.Replace("'", "''") + "'";
                DataTable dtReg = viewRegion.ToTable();
                if (dtReg != null && dtReg.Rows.Count > 0)
                {
                    //tạo title
                    WebApplication.Code.Permission.FormatCell(ws.Cells[startData, 1, startData + 1, 3 + (dtReg.Columns.Count - 6) * 2], "#92d050", true, ExcelHorizontalAlignment.Center);
                    WebApplication.Code.Permission.Border(ws, startData, 1, dtReg.Rows.Count + startData + 2, 3 + (dtReg.Columns.Count - 6) * 2);
                    ws.Cells[startData, 1].Value = "Hệ Thống";
                    ws.Cells[startData, 2].Value = "Tên shop";
                    ws.Cells[startData, 1, startData + 1, 1].Merge = true;
                    ws.Cells[startData, 2, startData + 1, 2].Merge = true;
                    string groupWmEreg = "";
                    int columnEre = startData + 2;
                    for (int i = 0; i < dtReg.Rows.Count; i++)
                    {
                        int columnData = 3;
                        // Each row is written at startData + 2, and startData grows by one per
                        // row. The block's data therefore fills rows startData+2 through
                        // startData+1+n for n rows.
                        ws.Cells[startData + 2, 1].Value = dtReg.Rows[i]["ObjectName"];
                        ws.Cells[startData + 2, 2].Value = dtReg.Rows[i]["ShopName"];

                        for (int j1 = 5; j1 < dtReg.Columns.Count; j1++)
                        {
                            // Header cells are written only while the first row is processed: the
                            // column name goes in the top row, the product in the second row, and
                            // "%" goes beside each non-Total column, whose top cell is merged over
                            // both columns.
                            if (i==0)
                            {
                                ws.Cells[startData, columnData].Value = dt.Columns[j1].ColumnName;
                                ws.Cells[startData + 1, columnData].Value = Product;
                                if (dt.Columns[j1].ColumnName != "Total")
                                {
                                    ws.Cells[startData + 1, columnData+1].Value = "%";
                                    ws.Cells[startData + 2, columnData+1, dtReg.Columns.Count + startData + 2, columnData+1].Style.Numberformat.Format = "0%";
                                    ws.Cells[startData, columnData, startData, columnData+1].Merge = true;
                                }
                            }

                            ws.Cells[startData + 2, columnData].Value = dtReg.Rows[i][j1];
                            if (dt.Columns[j1].ColumnName != "Total")
                            {
                                try
                                {
                                    // Each share is the row's value divided by that row's Total.
                                    // Any exception here, such as DBNull reaching
                                    // Convert.ToDecimal or a zero Total making decimal division
                                    // throw, is swallowed and leaves the % cell empty.
                                    ws.Cells[startData + 2, columnData + 1].Value = Convert.ToDecimal(dtReg.Rows[i][j1]) / Convert.ToDecimal(dtReg.Rows[i]["Total"]);
                                }
                                catch { }
                            }
                            // On the last row, startData + 3 is the row just below the data, which
                            // is also the row that later gets the region name. Each value column
                            // there gets a SUM over the block's data rows.
                            if (i == dtReg.Rows.Count-1)
                            {
                                //tong % Total
                                ws.Cells[startData + 3, columnData].Formula = "SUM(" + ws.Cells[startPercent, columnData].Address + ":" + ws.Cells[startData + 2, columnData].Address + ")";
                                ws.Cells[startPercent, columnData+1, startData + 3, columnData+1].Style.Font.Color.SetColor(Color.Red);
                            }
                            
                            columnData += 2;
                        }
                        // merge hệ thống
                        if (i > 0)
                        {
                            // columnEre is the first sheet row of the current ObjectName group.
                            // When the name changes, the rows from columnEre down to the previous
                            // row (startData + 1) are merged in column A, and the new group starts
                            // at the current row.
                            if (Convert.ToString(dtReg.Rows[i]["ObjectName"]) != groupWmEreg)
                            {
                                ws.Cells[columnEre, 1, startData + 1, 1].Merge = true;
                                columnEre = startData + 2;
                            }
                            // The last row closes whatever group is still open, down to the
                            // current row at startData + 2.
                            if (i == dtReg.Rows.Count-1)
                            {
                                ws.Cells[columnEre, 1, startData + 2, 1].Merge = true;
                                columnEre = startData + 2;
                            }
                        }
                        groupWmEreg = Convert.ToString(dtReg.Rows[i]["ObjectName"]);
                        startData += 1;
                    }
                    //Tên vùng
                    ws.Cells[startData + 2, 1].Value = dtReg.Rows[0]["Region"];
                    ws.Cells[startData + 2, 1, startData + 2, 2].Merge = true;
                    WebApplication.Code.Permission.FormatCell(ws.Cells[startData + 2, 1, startData + 2, 3 + (dtReg.Columns.Count - 6) * 2], "#aaa", true, ExcelHorizontalAlignment.Center);
                    // Jumping by 5 puts the next block's header three rows under the region row.
                    // Resetting startPercent to startData + 2 points the next SUM at that block's
                    // first data row.
                    startData += 5;
                    startPercent = startData + 2;
                }
            }

        }

        protected void WriteWorkingPlan(ExcelWorksheet ws, DataTable dt)
        {
            var columns = new string[] { "Region", "EmployeeName", "Position" };
            // Template row 10 is the styled sample row. Rows are inserted at 11 with its style,
            // and data fills from row 10 down.
            if (dt.Rows.Count > 0) ws.InsertRow(11, dt.Rows.Count, 10); // chèn thêm dòng

            // Tháng năm
            DateTime fdate = Convert.ToDateTime(GetFormatdate(fFromDate.Date.Year, fFromDate.Date.Month, 1));
            DateTime monthDays = fdate.AddMonths(1).AddDays(-1);
            ws.Cells[5, 1].Value = string.Format("BẢNG CHẤM CÔNG NHÂN VIÊN THÁNG {0}", fdate.ToString("MM/yyyy"));
            ws.Cells[7, 5].Value = string.Format("{0}", fdate.ToString("MM/yyyy"));
            // insert ngày tháng
            // tìm cột cần chèn
            var columthang = 5;
            var rowTemplete = 10;

            // One column per calendar day starts at column E. Row 8 gets the day number and row 9
            // the first three characters of the weekday text. A 30-day month fills E through AH.
            while (fdate <= monthDays)
            {
                ws.Cells[9, columthang].Value = ToString(fdate.DayOfWeek).Substring(0, 3);
                ws.Cells[8, columthang].Value = fdate.Day;
                using (ExcelRange r = ws.Cells[9, columthang, 9, columthang])
                {
                    r.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    r.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(180, 198, 231));
                    r.Style.Font.Color.SetColor(Color.Black);
                    r.Style.Font.Bold = true;
                    r.Style.Font.Size = 11;
                    r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                }
                fdate = fdate.AddDays(1);
                columthang++;
            }

            foreach (DataRow row in dt.Rows)
            {
                // The serial number starts at 1 because data begins at sheet row 10.
                ws.Cells[rowTemplete, 1].Value = rowTemplete - 9;
                columthang = 2;
                foreach (string value in columns)
                {
                    ws.Cells[rowTemplete, columthang].Value = row[value];
                    columthang++;
                }
                // The table is read through columns "1" to "31" for every employee, whatever the
                // month's length. Each value is written from column E on, and setColorWorkingPlan
                // colors the cell from its text.
                for (int i = 1; i <= 31; i++)
                {
                    var strValue = ToString(row[ToString(i)]);
                    ws.Cells[rowTemplete, columthang].Value = strValue;

                    setColorWorkingPlan(ws, strValue, rowTemplete, columthang);
                    columthang++;
                }
                rowTemplete++;
            }
            this.BorderAll(ws, "A7", ws.Cells[rowTemplete - 1, columthang].Address);
        }

        protected void ActualWriteWorkingPlan(ExcelWorksheet ws, DataTable dt)
        {
            var columns = new string[] { "Region", "EmployeeName", "Position" };
            // Same layout as WriteWorkingPlan, used for the actual attendance sheet.
            if (dt.Rows.Count > 0) ws.InsertRow(11, dt.Rows.Count, 10); // chèn thêm dòng

            // Tháng năm
            DateTime fdate = Convert.ToDateTime(GetFormatdate(fFromDate.Date.Year, fFromDate.Date.Month, 1));
            var monthDays = fdate.AddMonths(1).AddDays(-1);
            ws.Cells[5, 1].Value = string.Format("BẢNG CHẤM CÔNG NHÂN VIÊN THÁNG {0}", fdate.ToString("MM/yyyy"));
            ws.Cells[7, 5].Value = string.Format("{0}", fdate.ToString("MM/yyyy"));
            // insert ngày tháng
            // tìm cột cần chèn
            var columthang = 5;
            var rowTemplete = 10;

            while (fdate <= monthDays)
            {
                ws.Cells[9, columthang].Value = ToString(fdate.DayOfWeek).Substring(0, 3);
                ws.Cells[8, columthang].Value = fdate.Day;
                using (ExcelRange r = ws.Cells[9, columthang, 9, columthang])
                {
                    r.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    r.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(180, 198, 231));
                    r.Style.Font.Color.SetColor(Color.Black);
                    r.Style.Font.Bold = true;
                    r.Style.Font.Size = 11;
                    r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                }
                fdate = fdate.AddDays(1);
                columthang++;
            }

            foreach (DataRow row in dt.Rows)
            {
                ws.Cells[rowTemplete, 1].Value = rowTemplete - 9;
                columthang = 2;
                foreach (string value in columns)
                {
                    ws.Cells[rowTemplete, columthang].Value = row[value];
                    columthang++;
                }
                for (int i = 1; i <= 31; i++)
                {
                    var strValue = ToString(row[ToString(i)]);
                    // This method writes no day value itself; setColorActualWorkingPlan receives
                    // the text and the target cell.
                    setColorActualWorkingPlan(ws, strValue, rowTemplete, columthang);
                    columthang++;
                }
                // After the 31 day columns, columthang is 36 (AJ). Row 10, for example, gets
                // SUM(E10:AI10) there.
                ws.Cells[rowTemplete, columthang].Formula = string.Format("SUM(E{0}:{1})", rowTemplete, ws.Cells[rowTemplete, columthang - 1].Address);
                rowTemplete++;
            }
            this.BorderAll(ws, "A7", ws.Cells[rowTemplete - 1, columthang].Address);
        }

        /// <summary>
        /// Xuất template 
        /// </summary>
        /// <param name="ws">respone excel</param>
        /// <param name="List">data</param>
        protected void WrireRawSaleOut(ExcelWorksheet ws, List<SaleOut> List)
        {
            // Data starts at sheet row 3 under the template header, and the serial number is row -
            // 2, so it counts from 1.
            var row = 3;
            foreach (var item in List)
            {
                ws.Cells[row, 1].Value = row-2; 
                ws.Cells[row, 2].Value = item.Region;
                ws.Cells[row, 3].Value = item.ShopName;
                ws.Cells[row, 4].Value = item.Product;
                ws.Cells[row, 5].Value = Convert.ToDateTime(item.SaleDate).ToString("dd/MM/yyyy"); ;
                ws.Cells[row, 6].Value = item.CusName;
                ws.Cells[row, 7].Value = item.CussAdd;
                ws.Cells[row, 8].Value = item.CusPhone;
                ws.Cells[row, 9].Value = item.Range;
                ws.Cells[row, 10].Value = item.Model;
                ws.Cells[row, 11].Value = item.Color;
                ws.Cells[row, 12].Value = item.Capacity;
                ws.Cells[row, 13].Value = item.Type;
                ws.Cells[row, 14].Value = item.Quantity;
                ws.Cells[row, 14].Style.Numberformat.Format = m_Numberformat;
                ws.Cells[row, 15].Value = item.Price;
                ws.Cells[row, 15].Style.Numberformat.Format = m_Numberformat;
                ws.Cells[row, 16].Value = item.ListedPrice;
                ws.Cells[row, 16].Style.Numberformat.Format = m_Numberformat;
                // The line amount is computed in C# as Quantity times Price rather than as a sheet
                // formula.
                ws.Cells[row, 17].Value = item.Quantity * item.Price;
                ws.Cells[row, 17].Style.Numberformat.Format = m_Numberformat;
                row++;
            }
            // tổ hợp
            if (List.Count > 1)
            {
                // When there are two or more items, row is one past the last data row and becomes
                // a totals row. It sums quantity (N) and amount (Q) from row 3.
                ws.Cells[row, 14].Formula = string.Format("SUM(N3:{0})", ws.Cells[row - 1, 14].Address);

                ws.Cells[row, 17].Formula = string.Format("SUM(Q3:{0})", ws.Cells[row - 1, 17].Address);

                using (ExcelRange r = ws.Cells[row, 14, row, 17])
                {
                    r.Style.Numberformat.Format = m_Numberformat;
                }
            }
            // This clears the caller's list, so the list passed in is empty once the method
            // returns.
            List.Clear();
            // The border runs from the header at A2 through column Q of row, which is the totals
            // row or, with at most one item, the empty row below the data.
            this.BorderAll(ws, "A2", ws.Cells[row, 17].Address);

        }

        /// <summary>
        /// Merge lại title
        /// </summary>
        /// <param name="sheetData">sheet</param>
        /// <param name="rawIdex">dòng cần chạy</param>
        /// <param name="statCol">cột bắt đầu</param>
        /// <param name="endCol">cột kết thúc</param>
        protected void MergeRaw(ExcelWorksheet sheetData, int rawIdex, int statCol, int endCol, Color rgb)
        {
            var listRangeMerge = sheetData.Cells[rawIdex, statCol].Address + ":" + sheetData.Cells[rawIdex, endCol].Address;

            // Counts how many cells in the row share each displayed text, keyed in
            // first-appearance order. For example, A, A, B, X, X, X gives A:2, B:1, X:3.
            var ss = sheetData.Cells[listRangeMerge].Select(cell => ToString(cell.Value)).ToList().GroupBy(g => g).ToDictionary(g => g.Key, g => g.Count());

            int columnStart = statCol;//Bat dau
            foreach (var item in ss)
            {
                statCol = columnStart + (item.Value) - 1; //cell ket thuc
                using (ExcelRange r = sheetData.Cells[rawIdex, columnStart, rawIdex, statCol])
                {

                    r.Merge = true;
                    r.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                    r.Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                    r.Style.Font.Bold = true;
                    r.Style.Fill.PatternType = ExcelFillStyle.Solid;
                    r.Style.Fill.BackgroundColor.SetColor(rgb);
                }
                columnStart = statCol + 1; // Bắt đầu cell tiếp theo
            }
        }

        private void WriteActualSale(ExcelWorksheet ws, DataTable dt)
        {
            int rowIndex = 15;  // tu dong thu 2 phan ew ngan cach boi ti log
            int columIndex = 7;
            int year = fFromDate.Date.Year;
            int month = fFromDate.Date.Month;
            // With no rows the method returns before writing any header, so the template's header
            // area stays as it was.
            if (dt.Rows.Count == 0) return;
            // Each item of the target list makes one dynamic column starting at G. Row 12 holds
            // the product, row 13 the range, and row 14 the target amount. The range text is also
            // the DataTable column read for each shop row below.
            var modelList = new PriceTargetForOutletBL().getList(year, month);
            foreach (var it in modelList)
            {
                ws.Cells[11, columIndex].Value = "Actual";
                ws.Cells[12, columIndex].Value = it.Product;
                ws.Cells[13, columIndex].Value = it.Range;
                ws.Cells[13, columIndex].Style.WrapText = true;
                ws.Cells[13, columIndex].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                ws.Cells[13, columIndex].Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;
                ws.Cells[14, columIndex].Value = it.targetamount;
                ws.Cells[14, columIndex].Style.Numberformat.Format = m_Numberformat;
                columIndex++;
            }
            // Three summary columns follow the dynamic ones: Amount, Target and Ratio. Afterwards
            // columIndex points at Ratio.
            ws.Cells[11, columIndex].Value = "Actual";
            ws.Cells[12, columIndex].Value = "Achieve";
            ws.Cells[13, columIndex].Value = "Amount";
            columIndex++;

            // lệch 1 ô
            ws.Cells[11, columIndex].Value = "Actual";
            ws.Cells[12, columIndex].Value = "Achieve";
            ws.Cells[13, columIndex].Value = "Target";
            columIndex++;

            ws.Cells[11, columIndex].Value = "Actual";
            ws.Cells[12, columIndex].Value = "Achieve";
            ws.Cells[13, columIndex].Value = "Ratio";
            using (ExcelRange r = ws.Cells[13, columIndex - 2, 13, columIndex])
            {
                r.Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                r.Style.VerticalAlignment = OfficeOpenXml.Style.ExcelVerticalAlignment.Center;

            }
            // Merge 2 dòng
            MergeRaw(ws, 11, 7, columIndex, Color.FromArgb(0, 176, 240));   //Row 11
            MergeRaw(ws, 12, 7, columIndex, Color.FromArgb(255, 255, 0));   // Row 12

            // kẽ border
            this.BorderAll(ws, "G12", ws.Cells[14, columIndex].Address);

            foreach (DataRow row in dt.Rows)
            {
                ws.Cells[rowIndex, 2].Value = row["Region"];
                ws.Cells[rowIndex, 3].Value = row["ShopName"];
                ws.Cells[rowIndex, 4].Value = row["Category"];
                ws.Cells[rowIndex, 5].Value = row["NumberofPG"];
                ws.Cells[rowIndex, 6].Value = row["TotalQTY"];

                columIndex = 7;
                foreach (var it in modelList)
                {
                    // This reads the shop row's value from the column named by the target item's
                    // Range, so the DataTable must have a column for every range in modelList.
                    ws.Cells[rowIndex, columIndex].Value = row[it.Range];
                    ws.Cells[rowIndex, columIndex].Style.Numberformat.Format = m_Numberformat;
                    columIndex++;
                }
                // With three target items in G, H and I, row 15 gets J15 = SUM(G15:I15), K15 = the
                // target amount and L15 = J15/K15 as a percent.
                ws.Cells[rowIndex, columIndex].Formula = string.Format("SUM(G{0}:{1})", rowIndex, ws.Cells[rowIndex, columIndex - 1].Address);// Formula SUM
                ws.Cells[rowIndex, columIndex].Style.Numberformat.Format = m_Numberformat;
                columIndex++;
                ws.Cells[rowIndex, columIndex].Value = row["targetamount"];
                ws.Cells[rowIndex, columIndex].Style.Numberformat.Format = m_Numberformat;
                columIndex++;
                ws.Cells[rowIndex, columIndex].Formula = string.Format("{0}/{1}", ws.Cells[rowIndex, columIndex - 2].Address, ws.Cells[rowIndex, columIndex - 1].Address);
                ws.Cells[rowIndex, columIndex].Style.Numberformat.Format = m_PerCentformat;
                rowIndex++;
            }
            // tổ hợp
            if (dt.Rows.Count > 1)
            {
                // The totals row sums every column from G through Ratio. The Ratio cell is then
                // overwritten so that it holds total amount divided by total target instead of a
                // sum of ratios.
                for (int i = 7; i < columIndex + 1; i++)
                {
                    ws.Cells[rowIndex, i].Formula = string.Format("SUM({0}:{1})", ws.Cells[15, i].Address, ws.Cells[rowIndex - 1, i].Address);// Formula SUM
                    ws.Cells[rowIndex, i].Style.Numberformat.Format = m_Numberformat;
                    ws.Cells[rowIndex, i].Style.Font.Bold = true;
                }
                ws.Cells[rowIndex, columIndex].Formula = string.Format("{0}/{1}", ws.Cells[rowIndex, columIndex - 2].Address, ws.Cells[rowIndex, columIndex - 1].Address);
                ws.Cells[rowIndex, columIndex].Style.Numberformat.Format = m_PerCentformat;
            }
            // rowIndex is the totals row here, or the row just below a single data row.
            this.BorderAll(ws, "B15", ws.Cells[rowIndex, columIndex].Address);

        }


        /// <summary>
        /// Bảng chấm công
        /// </summary>
        /// <param name="option">option 0 working plan | option 1 actual working plan</param>
        /// <returns>Datatable</returns>
        private DataTable GetWorkingPlan(int option = 0)
        {
            DateTime From_Date = DateTime.MinValue, To_Date = DateTime.MinValue;
            // A bad date only sets the client alert; the query below still runs.
            if (!string.IsNullOrEmpty(fFromDate.Text) && !DateTime.TryParse(fFromDate.Text, out From_Date))
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
            }
            if (!string.IsNullOrEmpty(fToDate.Text) && !DateTime.TryParse(fToDate.Text, out To_Date))
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
            }
            // Only the month and year of fFromDate reach the business layer; fToDate does not
            // affect this report.
            int? Month = fFromDate.Date.Month;
            int Year = fFromDate.Date.Year;
            if (option == 1)
            {
                // Option 1 asks for actual attendance with position "PC", and any other value asks
                // for the plan.
                return new ReportBL().ActualWorkingPlan(userInfo.UserName, null, null, Month, Year, "PC");
            }
            return new ReportBL().WorkingPlan(userInfo.UserName, null, null, Month, Year);
        }

        private DataTable GetActualSale()
        {

            string FromDate = null, ToDate = null, Capacity = null, Type = null, Product = null, Range = null;
            DateTime SDate = DateTime.MinValue, EDate = DateTime.MinValue;
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                // The date texts are passed through as entered; the parse here only decides
                // whether to raise the alert.
                FromDate = fFromDate.Text;
                if (!DateTime.TryParse(FromDate, out SDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out EDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }

            if (cbProduct.Value != null)
            {
                Product = cbProduct.Value.ToString();
            }
            if (cbRange.Value != null)
            {
                Range = cbRange.Value.ToString();
            }
            if (cbCapacity.Value != null)
            {
                Capacity = cbCapacity.Value.ToString();
            }
            if (cbType.Value != null)
            {
                Type = cbType.Value.ToString();
            }

            // Only the product, range, capacity and type filters plus the date texts narrow this
            // query; region and outlet are passed as null.
            return new ReportBL().ActualSale(userInfo.UserName, null, null, null, Product, Range, Capacity, Type, null, FromDate, ToDate);


        }

        private List<SaleOut> GetSaleout()
        {
            string Region = null, City = null, FromDate = null, ToDate = null;
            DateTime SDate = DateTime.MinValue, EDate = DateTime.MinValue;

            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                if (!DateTime.TryParse(FromDate, out SDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out EDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }

            if (cbRegion.Value != null)
            {
                Region = cbRegion.Value.ToString();
            }


            if (cbCity.Value != null)
            {
                City = cbCity.Value.ToString();
            }

            // Region, city, the date texts, GetBlock and the user name are the only filters
            // passed, and every other argument is null.
            return new SaleOutBL().dataRaw(null, Region, null, null, null, null, City, FromDate, ToDate, null, null, null, null, null, null, null, null, null, GetBlock, userInfo.UserName);
        }

        private DataTable Broken()
        {
            string Region = null, FromDate = null, ToDate = null, OutletID = null;
            DateTime SDate = DateTime.MinValue, EDate = DateTime.MinValue;
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                if (!DateTime.TryParse(FromDate, out SDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out EDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }

            if (cbRegion.Value != null)
            {
                Region = cbRegion.Value.ToString();
            }

            if (cbOutlet.Value != null)
            {
                OutletID = cbOutlet.Value.ToString();
            }
            // With no outlet selected, OutletID is null and Convert.ToInt32 of a null string gives
            // 0. A non-numeric value would raise FormatException instead.
            return new ReportBL().Report_Broken(Region, null, Convert.ToInt32(OutletID), null, null, null, FromDate, ToDate, null, userInfo.UserName);
        }

        /// <summary>
        /// Nguon data Competitord
        /// </summary>
        private DataTable GetCompertitordata()
        {
            string Region = null, FromDate = null, ToDate = null, OutletID = null;
            DateTime SDate = DateTime.MinValue, EDate = DateTime.MinValue;
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                if (!DateTime.TryParse(FromDate, out SDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out EDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }

            if (cbRegion.Value != null)
            {
                Region = cbRegion.Value.ToString();
            }
            if (cbOutlet.Value != null)
            {
                OutletID = cbOutlet.Value.ToString();
            }
            // The same region, outlet and date filters as Broken, plus the user name and the mode
            // "Display".
            return new ReportBL().Report_Compertitordata(Region, null, Convert.ToInt32(OutletID), null, null, null, FromDate, ToDate, userInfo.UserName, "Display");
        }

        private DataTable GetCompertitorProduct(string product)
        {
            string Region = null, FromDate = null, ToDate = null, OutletID = null;
            DateTime SDate = DateTime.MinValue, EDate = DateTime.MinValue;
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                if (!DateTime.TryParse(FromDate, out SDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out EDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                }
            }

            if (cbRegion.Value != null)
            {
                Region = cbRegion.Value.ToString();
            }
            if (cbOutlet.Value != null)
            {
                OutletID = cbOutlet.Value.ToString();
            }
            // An explicit product argument takes priority. The product combo is used only when the
            // caller passes null.
            if (cbProduct.Value != null && product == null)
            {
                product = cbProduct.Value.ToString();
            }
            return new ReportBL().Report_CompertitorProduct(Region, null, Convert.ToInt32(OutletID), null, null, null, FromDate, ToDate, product, userInfo.UserName, "Display");
        }


        #endregion

        #region Summary Report

        protected void ExportASPxCallbackPanel_Callback(object sender, DevExpress.Web.CallbackEventArgsBase e)
        {
            // The link points at the user's folder under Uploads plus the file name from Export.
            // When the report type is unhandled, that name is empty.
            hpExport.NavigateUrl = string.Format("../Uploads/{0}/{1}", userInfo.EmployeeId, Export());
            hpExport.ForeColor = System.Drawing.Color.MidnightBlue;
            hpExport.Text = "Download";
            hpExport.Visible = true;
        }
        private void SummarySaleBind()
        {


            string Region = null, FromDate = null, ToDate = null, City = null;
            DateTime SDate = DateTime.MinValue, EDate = DateTime.MinValue;
            if (!string.IsNullOrEmpty(fFromDate.Text))
            {
                FromDate = fFromDate.Text;
                // Unlike the export queries, a bad date here stops the method before any binding,
                // so the grid keeps its previous data.
                if (!DateTime.TryParse(FromDate, out SDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            if (!string.IsNullOrEmpty(fToDate.Text))
            {
                ToDate = fToDate.Text;
                if (!DateTime.TryParse(ToDate, out EDate))
                {
                    ASPxCallbackPanel1.JSProperties["cpAlert"] = "Ngày không đúng định dạng! [vd: 2017-01-01].";
                    return;
                }
            }
            string Account_ID = null, OutletID = null, LearderID = null, EmployeeID = null;
            if (cbAccount.Value != null)
            {
                Account_ID = cbAccount.Value.ToString();

            }
            if (cbRegion.Value != null)
            {
                Region = cbRegion.Value.ToString();
            }
            if (cbCity.Value != null)
            {
                City = cbCity.Value.ToString();
            }

            if (cbOutlet.Value != null)
            {
                OutletID = cbOutlet.Value.ToString();
            }
            if (cbLearder.Value != null)
            {
                LearderID = cbLearder.Value.ToString();
            }

            if (cbEmployee.Value != null)
            {
                EmployeeID = cbEmployee.Value.ToString();
            }
            string blockStatus = null;
            // This match is case-sensitive: PC, Sup, PM and Admin map to block levels 0 to 3. Any
            // other position leaves BlockStatus null.
            switch (userInfo.Position)
            {
                case ("PC"):
                    blockStatus = "0";
                    break;
                case ("Sup"):
                    blockStatus = "1";
                    break;
                case ("PM"):
                    blockStatus = "2";
                    break;
                case ("Admin"):
                    blockStatus = "3";
                    break;

            }
            // Filters are passed through the ObjectDataSource's default values, so each later
            // DataBind of the grid repeats the same query.
            odsSale.SelectParameters["Region"].DefaultValue = Region;
            odsSale.SelectParameters["ObjectId"].DefaultValue = Account_ID;
            odsSale.SelectParameters["ShopId"].DefaultValue = OutletID;
            odsSale.SelectParameters["city"].DefaultValue = City;
            odsSale.SelectParameters["FromDate"].DefaultValue = FromDate;
            odsSale.SelectParameters["ToDate"].DefaultValue = ToDate;
            odsSale.SelectParameters["ParentId"].DefaultValue = LearderID;
            odsSale.SelectParameters["EmployeeId"].DefaultValue = EmployeeID;
            odsSale.SelectParameters["BlockStatus"].DefaultValue = blockStatus;
            odsSale.SelectParameters["userName"].DefaultValue = userInfo.UserName;

            odsSale.DataBind();
            this.gvSummarySale.DataBind();
        }
        protected void SummaryCallbackPanel_Callback(object sender, CallbackEventArgsBase e)
        {
            if (e.Parameter == "filter")
            {
                // The session flag makes gvSummarySale_Load rebind on later requests, so the
                // grid's own callbacks keep showing the filtered data.
                Session["needBind"] = true;
                SummarySaleBind();
            }
        }


        protected void gvSummarySale_Load(object sender, EventArgs e)
        {
            // cpSale is emptied on every grid load. While the session flag is true, each load
            // rebinds using the current filter controls.
            gvSummarySale.JSProperties["cpSale"] = "";
            if (Session["needBind"] != null && (bool)Session["needBind"])
            {
                SummarySaleBind();
            }
        }

        protected void gvSummarySale_CustomFieldSort(object sender, PivotGridCustomFieldSortEventArgs e)
        {
            string strValue1 = Convert.ToString(e.Value1);
            string strValue2 = Convert.ToString(e.Value2);
            // Values are ordered by their position in milestoneMonths rather than alphabetically.
            // A value not found gets -1 and sorts before every known one.
            e.Result = milestoneMonths.IndexOf(strValue1).CompareTo(milestoneMonths.IndexOf(strValue2));
            e.Handled = true;
        }





        protected void cbLearder_Callback(object sender, CallbackEventArgsBase e)
        {
            odsLeader.SelectParameters["pos"].DefaultValue = "Sup";
            odsLeader.SelectParameters["AccountId"].DefaultValue = userInfo.AccountId.ToString();
            // The leader list is rebuilt as the "Sup" positions under the current user.
            odsLeader.SelectParameters["parentId"].DefaultValue = userInfo.EmployeeId.ToString();
            odsLeader.DataBind();
            cbLearder.DataBind();
        }

        #endregion

    }
}
