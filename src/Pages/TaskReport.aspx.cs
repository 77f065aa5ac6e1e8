/*
 * Builds a survey report: a combo box lists tasks, and for the chosen task each question (rows
 * grouped by BankId) becomes an HTML list item with a result table plus a Highcharts call.
 * Questions whose first row has ControllType 'radio' get a pie chart of answer shares; all others
 * get a percent-stacked column chart of Yes/No shares per answer. All markup goes into one
 * literal, and all chart calls are wrapped in a registered client function named svchart, so
 * charts draw only when that function is invoked. The first task is reported on first load; the
 * filter button reports the selected task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;

namespace WebApplication.Pages
{
    public partial class TaskReport : WebApplication.Code.Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                loadSurvey();
            }
        }
        private void loadSurvey()
        {
            // With tasks present, the first is selected and reported; with none, the combo is
            // cleared and bind is not called, so no chart script is registered.
            List<TaskInfo> listTask = TaskBL.getTask();
            if (listTask.Count > 0)
            {
                cbSurvey.DataSource = listTask;
                cbSurvey.DataBind();
                cbSurvey.SelectedIndex = 0;
                bind(listTask[0].Id);
            }
            else
            {
                cbSurvey.DataSource = null;
                cbSurvey.DataBind();
            }
        }
        private void bind(int? TaskId)
        {
            string html = "";
            string htmlscript = "";
            DataTable dtReport = TaskBL.Report(TaskId);
            if (dtReport != null && dtReport.Rows.Count > 0)
            {
               
                DataView dv = new DataView(dtReport);
                // Distinct BankId values define the questions; i is a question's position and
                // drives its numbering, the chart{i+1} element id and the pl-0 class on even
                // positions.
                DataTable dtGroup = dv.ToTable(true, new[] { "BankId" });
                for (int i = 0; i < dtGroup.Rows.Count; i++)
                {
                    // The value is inserted unquoted into the filter expression, so BankId must be
                    // numeric.
                    dv.RowFilter = "BankId=" + dtGroup.Rows[i]["BankId"]?.ToString();
                    DataTable dtBank = dv.ToTable();
                    // The first row of a question decides the chart type for all its rows.
                    if (Convert.ToString(dtBank.Rows[0]["ControllType"]) == "radio")
                    {
                        string sereisdata = "";
                        // Colors are picked by answer position j from these ten entries, covering
                        // positions 0 through 9.
                        string color = "#e67224,#8085e9,#7cb5ec,#e67224,#8085e9,#e67224,#8085e9,#7cb5ec,#e67224,#8085e9";
                        
                        html += "<li style='width:50%'>";
                        html += "<div class='col-md-12 " + (i % 2 == 0 ? "pl-0" : "") + "'>";
                        html += "<div id='chart" + (i+1) + "' style='height:300px'></div>";
                        html += "</div>";
                        html += "<div class='col-md-12 " + (i % 2 == 0 ? "pl-0" : "") + "'>";
                        html += "<table class='table table-bordered'>";
                        html += "<thead><tr><th>Câu " + (i + 1) + "</th><th>SL đáp án</th><th>%</th></tr></thead>";
                        for (int j=0;j< dtBank.Rows.Count;j++)
                        {

                            // Share of this answer within the question: Number over the sum of the
                            // fourth column read as int, times 100, rounded to one decimal; e.g.
                            // counts 3 and 1 give 75.0 and 25.0.
                            decimal? fNumber = Math.Round(Convert.ToDecimal(dtBank.Rows[j]["Number"])/ Convert.ToDecimal(dtBank.AsEnumerable().Sum(x => x.Field<int>(3)))*100,1);
                            html += "<tr>";
                            html += "<td>" + HttpUtility.HtmlEncode(dtBank.Rows[j]["AnsContent"]?.ToString()) + "</td>";
                            html += "<td>" + dtBank.Rows[j]["Number"]?.ToString() + "</td>";
                            html += "<td>" + fNumber + "%</td>";
                            html += "</tr>";
                            // Each point is one JavaScript object; the answer text is escaped for
                            // a single-quoted JS string, and a culture decimal comma is turned
                            // into a point so the number parses, e.g. 75,0 becomes 75.0.
                            sereisdata +="{ name: '"+ HttpUtility.JavaScriptStringEncode(dtBank.Rows[j]["AnsContent"]?.ToString()) + "', y: "+ fNumber.ToString().Replace(",",".") + ", color: '"+ color.Split(',')[j] + "' },";
                        }
                        html += "</table>";
                        html += "</div>";
                        html += "</li>";
                        // This call targets the chart{i+1} div emitted above, so both must use the
                        // same index.
                        htmlscript += "Highcharts.chart('chart" + (i + 1) + "', {";
                        htmlscript += "chart: {";
                        htmlscript += "plotBackgroundColor: null,";
                        htmlscript += "plotBorderWidth: null,";
                        htmlscript += "plotShadow: false,";
                        htmlscript += "type: 'pie'";
                        htmlscript += "},";
                        htmlscript += "title: {";
                        htmlscript += "text: 'Câu " + (i + 1) + ": " + HttpUtility.JavaScriptStringEncode(dtBank.Rows[0]["BankContent"]?.ToString()) + "'";
                        htmlscript += "},";
                        htmlscript += "tooltip: {";
                        htmlscript += "pointFormat: '{series.name}: <b>{point.percentage:.1f}%</b>'";
                        htmlscript += "},";
                        htmlscript += "plotOptions: {";
                        htmlscript += "pie: {";
                        htmlscript += "allowPointSelect: true,";
                        htmlscript += "cursor: 'pointer',";
                        htmlscript += "dataLabels: {";
                        htmlscript += "enabled: true,";
                        htmlscript += "format: '<b>{point.name}</b><br>{point.percentage:.1f} %',";
                        // A negative distance puts labels inside the slices, and the filter shows
                        // labels only for slices above 4 percent.
                        htmlscript += "distance: -50,";
                        htmlscript += "filter: {";
                        htmlscript += "property: 'percentage',";
                        htmlscript += "operator: '>',";
                        htmlscript += "value: 4";
                        htmlscript += "}";
                        htmlscript += "}";
                        htmlscript += "}";
                        htmlscript += "},";
                        htmlscript += "series: [{";
                        htmlscript += "name: 'Câu " + (i + 1) + "',";
                        htmlscript += "data: [";
                        // The comma appended after each point is trimmed before the array closes.
                        htmlscript += sereisdata.TrimEnd(',');
                        htmlscript += "]";
                        htmlscript += "}]";
                        htmlscript += "});";

                    }
                    else
                    {
                        // Non-radio questions draw one category per answer, each with a Yes and a
                        // No series value.
                        string sereisYes = "";
                        string sereisNo = "";
                        string scategories = "";
                        html += "<li style='width:100%'>";
                        html += "<div class='col-md-12 " + (i % 2 == 0 ? "pl-0" : "") + "'>";
                        html += "<div id='chart" + (i+1) + "' style='height:300px'></div>";
                        html += "</div>";
                        html += "<div class='col-md-12 " + (i % 2 == 0 ? "pl-0" : "") + "'>";
                        html += "<table class='table table-bordered'>";
                        html += "<thead>";
                        // The header starts with the question label, then each answer spans two
                        // columns for its count and percentage; the same loop collects the quoted
                        // category names.
                        for (int j = 0; j < dtBank.Rows.Count; j++)
                        {
                            if (j == 0) { html += "<th>Câu " + (i + 1) + "</th>"; }
                            html += "<th colspan='2' style='text-align:center'>"+ HttpUtility.HtmlEncode(dtBank.Rows[j]["AnsContent"]?.ToString()) + "</th>";
                            scategories += "'"+ HttpUtility.JavaScriptStringEncode(dtBank.Rows[j]["AnsContent"]?.ToString()) + "'" +","; 
                        }
                        html += "</thead>";
                        html += "<tbody>";
                        html += "<tr>";
                        for (int j = 0; j < dtBank.Rows.Count; j++)
                        {
                            // Yes share is Number over NumOfEmp, times 100, rounded to one
                            // decimal; e.g. 6 of 8 gives 75.0.
                            decimal? Yes = Math.Round(Convert.ToDecimal(dtBank.Rows[j]["Number"]) / Convert.ToDecimal(dtBank.Rows[j]["NumOfEmp"])*100,1);
                            
                            if (j == 0) { html += "<td>Yes</td>"; }
                            html += "<td>" + dtBank.Rows[j]["Number"]?.ToString() + "</td>";
                            html += "<td>" + Yes + "%</td>";
                            sereisYes +=  Yes.ToString().Replace(",", ".") +",";
                        }
                        html += "</tr>";
                        html += "<tr>";
                        for (int j = 0; j < dtBank.Rows.Count; j++)
                        {
                            // No is the remainder NumOfEmp minus Number, over NumOfEmp; for 6 of 8
                            // that is a count of 2 and 25.0 percent, so here Yes and No add to
                            // 100.
                            decimal? No = Math.Round(Convert.ToDecimal(Convert.ToInt32(dtBank.Rows[j]["NumOfEmp"]) - Convert.ToInt32(dtBank.Rows[j]["Number"])) / Convert.ToDecimal(dtBank.Rows[j]["NumOfEmp"]) * 100,1);
                            if (j == 0) { html += "<td>No</td>"; }
                            html += "<td>" + (Convert.ToInt32(dtBank.Rows[j]["NumOfEmp"]) - Convert.ToInt32(dtBank.Rows[j]["Number"])) + "</td>";
                            html += "<td>" + No + "%</td>";
                            sereisNo += No.ToString().Replace(",", ".") + ",";
                        }
                        html += "</tr>";
                        html += "</tbody>";
                        html += "</table>";
                        html += "</div>";
                        html += "</li>";

                        htmlscript += "Highcharts.chart('chart" + (i + 1) + "', {";
                        htmlscript += "chart: {";
                        htmlscript += "type: 'column'";
                        htmlscript += "},";
                        htmlscript += "title: {";
                        htmlscript += "text: 'Câu " + (i + 1) + ": " + HttpUtility.JavaScriptStringEncode(dtBank.Rows[0]["BankContent"]?.ToString()) + "'";
                        htmlscript += "},";
                        htmlscript += "xAxis: {";
                        htmlscript += "categories: ["+ scategories.TrimEnd(',') + "]";
                        htmlscript += "},";
                        htmlscript += "yAxis: {";
                        htmlscript += "min: 0,";
                        htmlscript += "title: {";
                        htmlscript += "text: ' '";
                        htmlscript += "}";
                        htmlscript += "},";
                        htmlscript += "tooltip: {";
                        htmlscript += "pointFormat: '<span style=\"color:{series.color}\">{series.name}</span>: <b>{point.y}</b> ({point.percentage:.1f}%)<br/>',";
                        htmlscript += "shared: true";
                        htmlscript += "},";
                        htmlscript += "plotOptions: {";
                        htmlscript += "column: {";
                        // Percent stacking draws each answer's Yes and No as parts of one
                        // full-height column.
                        htmlscript += "stacking: 'percent',";
                        htmlscript += "dataLabels: {";
                        htmlscript += "enabled: true,";
                        htmlscript += "format: '<b>{point.name}</b><br>{point.percentage:.1f} %',";
                        htmlscript += "distance: -50,";
                        htmlscript += "}";
                        htmlscript += "}";
                        htmlscript += "},";
                        htmlscript += "series: [";
                        htmlscript += "{name: 'Yes',";
                        htmlscript += "data: [" + sereisYes.TrimEnd(',') + "],";
                        htmlscript += "color: '#e67224'},";
                        htmlscript += "{name: 'No',";
                        htmlscript += "data: [" + sereisNo.TrimEnd(',') + "],";
                        htmlscript += "color: '#4472c4'}";
                        htmlscript += "]";
                        htmlscript += "});";
                        
                    }
                }
                // Only the HTML goes into the literal; chart calls go into the script registered
                // below.
                ltrSurvey.Text = html;
            }
            else { ltrSurvey.Text = "No data return"; }
            // This runs even when no data was found, in which case svchart gets an empty body.
            string strScript = string.Empty;
            strScript += "<script type='text/javascript'>";
            strScript += "function svchart() {";
            strScript += htmlscript;
            strScript += "}";
            strScript += "</script>";
            // Registering through ScriptManager lets the block reach the browser on UpdatePanel
            // partial postbacks too; false means the script tags are written by hand above, and
            // the fixed key AsyncScript with this page type identifies the block.
            ScriptManager.RegisterClientScriptBlock(this.Page, this.GetType(), "AsyncScript", strScript.ToString(), false);
        }

        protected void FilterButton_Click(object sender, EventArgs e)
        {
            // The report is built from the current combo value before the task list is rebound
            // into the combo.
            bind(Convert.ToInt32(cbSurvey.Value));
            List<TaskInfo> listTask = TaskBL.getTask();
            if (listTask.Count > 0)
            {
                cbSurvey.DataSource = listTask;
                cbSurvey.DataBind();
            }
        }

        protected void ExportButton_Click(object sender, EventArgs e)
        {
            // Loads the report for the selected task and splits it per BankId the same way bind
            // does.
            DataTable dtReport = TaskBL.Report(Convert.ToInt32(cbSurvey.Value));
            if (dtReport != null && dtReport.Rows.Count > 0)
            {
                DataView dv = new DataView(dtReport);
                DataTable dtGroup = dv.ToTable(true, new[] { "BankId" });
                for (int i = 0; i < dtGroup.Rows.Count; i++)
                {
                    dv.RowFilter = "BankId=" + dtGroup.Rows[i]["BankId"]?.ToString();
                    DataTable dtBank = dv.ToTable();
                }
            }
        }
    }
}
