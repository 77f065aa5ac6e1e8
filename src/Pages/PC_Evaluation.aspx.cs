/*
 * Shows a monthly evaluation grid for the signed-in user, and inside each grid row's detail a
 * repeater with that row's export records. On first load the page picks the first term and a month
 * near today. Every later load of the grid calls bind, which turns the chosen month combo index
 * into a month and year, queries SaleOutBL with the optional key held in the hidden field, and
 * rebuilds the grid columns from the returned table. The detail repeater repeats the same month
 * lookup, also reads the area and region combos, and names the detail's first tab after the
 * employee in its first row.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DevExpress.Web;
using DevExpress.Web.Data;
using OfficeOpenXml;
using LogicTier.Models;
using LogicTier.Controllers;
using WebApplication.Code;


namespace WebApplication.Pages
{
    public class PC_Evaluation : Permission
    {
        protected ASPxCallbackPanel aspCallbackPanel;
        protected ASPxComboBox cbTerm;
        protected ObjectDataSource odsTerm;
        protected ASPxComboBox cbMonth;
        protected ObjectDataSource odsMonth;
        protected ASPxDropDownEdit checkRegion;
        protected ASPxComboBox cbArea;
        protected ObjectDataSource odsArea;
        protected ASPxComboBox cbRegion;
        protected ObjectDataSource odsregion;
        protected ASPxComboBox cbRank;
        protected ASPxButton FilterButton;
        protected ASPxButton ExportButton;
        protected HyperLink hplexcel;
        protected Literal ltrbody;
        protected ASPxGridView grData;
        /// <summary>
        /// Hidden field that carries "userName" and "gfk" between browser and server; "gfk" starts
        /// empty, and bind treats an empty value as no filter.
        /// </summary>
        protected ASPxHiddenField hdfKey;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                hdfKey.Set("userName", userInfo.UserName);
                hdfKey.Set("gfk", "");

                odsTerm.DataBind();
                cbTerm.DataBind();
                // The term data source is selected again here to read its items; the first item's
                // IdSelected becomes the combo value, and an empty list leaves the term
                // unselected.
                var termList = odsTerm.Select().Cast<TermInfo>().ToList();
                if (termList != null && termList.Count > 0)
                 {
                   cbTerm.Value = termList[0].IdSelected;

                }
                var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
                if (monthList != null && monthList.Count > 0)
                {
                    // Selects the entry just before the one whose month equals the current month,
                    // e.g. a match at index 4 selects index 3; a match at index 0 sets -1, which
                    // bind treats as no month chosen. The loop has no break, so a later match
                    // overrides an earlier one.
                    for (int i = 0; i < monthList.Count; i++)
                    {
                        if (monthList[i].Month == DateTime.Now.Month)
                            cbMonth.SelectedIndex = i - 1;
                       
                    }
                }
            }
            

        }

        void bind()
        {
            // Without a month there is nothing to query: the message goes to the client through
            // the callback panel's cpAlert property, and the grid is not rebound.
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return ;
            }


            int month = 0, year = 0;
            int indexValuecbMonth = cbMonth.SelectedIndex;

            if (indexValuecbMonth > -1)
            {
                // The combo index is used to index the data source's list, so both must list
                // months in the same order; an empty list leaves month and year at 0.
                var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
                if (monthList != null && monthList.Count > 0)
                {
                    month = monthList[indexValuecbMonth].Month.Value;
                    year = monthList[indexValuecbMonth].Year.Value;

                }
            }

            string gfk = hdfKey.Get("gfk").ToString();

            // An empty gfk is passed as null, so the query is not narrowed by it.
            DataTable dt = new SaleOutBL().customer_getEvaluation(userInfo.UserName, year, month, gfk != "" ? gfk : null);

           

            if (dt != null && dt.Rows.Count > 0)
            {
                // Columns and summaries are cleared before binding so that columns from an earlier
                // result do not remain; addColumns then adds columns for the new table.
                grData.Columns.Clear();
                grData.TotalSummary.Clear();
                grData.DataSource = dt;
                grData.DataBind();

                addColumns(grData, dt);

            }
            else
            {
               
                // With no rows the grid is bound to null and shows empty.
                grData.DataSource = null;
                grData.DataBind();
               

            }
        }

        /// <summary>
        /// Runs on every grid load, postbacks included; ASP.NET loads the page before its child
        /// controls, so the month set in Page_Load is already in place on the first request.
        /// </summary>
        protected void grData_Load(object sender, EventArgs e)
        {
            bind();
        }

        /// <summary>
        /// Adds a text column for each result column from index 2 on; columns 0 and 1 stay in the
        /// data but get no grid column. Columns 4 and 5 are 200 wide and every column after 5 is
        /// centred, so an 8-column table yields grid columns 2 to 7, with 6 and 7 centred.
        /// </summary>
        public static void addColumns(ASPxGridView gr, DataTable dt)
        {
            try {

                gr.Settings.ShowFooter = true;

                for (int i = 2; i < dt.Columns.Count; i++)
                {
                    GridViewDataTextColumn colText = new GridViewDataTextColumn();
                    colText.Caption = dt.Columns[i].ColumnName;
                    colText.FieldName = dt.Columns[i].ColumnName;

                    colText.HeaderStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                    colText.HeaderStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
                    colText.CellStyle.VerticalAlign = System.Web.UI.WebControls.VerticalAlign.Middle;
                    colText.CellStyle.Wrap = DevExpress.Utils.DefaultBoolean.True;
                    // Cell values are written as markup rather than encoded text, so HTML in the
                    // result is rendered.
                    colText.PropertiesEdit.EncodeHtml = false;

                    colText.Settings.AllowHeaderFilter = DevExpress.Utils.DefaultBoolean.False;

                    // VisibleIndex follows the table position, keeping the grid order equal to the
                    // result's column order.
                    colText.VisibleIndex = i;

                    
                        if (i == 4 || i == 5)
                        {
                            colText.Width = 200;
                        }
                        if (i > 5)
                        {
                            colText.CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
                        }
                  

                    gr.Columns.Add(colText);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        private void loadTextIncentip()
        {
            if (cbMonth.SelectedIndex > -1)
            {
                int month = 0, year = 0;
                int indexValuecbMonth = cbMonth.SelectedItem.Index;
                if (indexValuecbMonth > -1)
                {
                    var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
                    if (monthList != null && monthList.Count > 0)
                    {
                        month = monthList[indexValuecbMonth].Month.Value;
                        year = monthList[indexValuecbMonth].Year.Value;

                    }
                }
                var selectedDate = new DateTime(year, month, 1);
                string incent = @"
                        <p style='display:none'>From 01st {0} through {1}th {0} {2} </p>
                        <p>1. Target set up for each shop</p>
                        <p>2. Target for each kind of products (base on normally categories application)</p>
                        <p>3. Incentive: on conditions that</p>
                        <table class='table table-bordered'>
                            <thead> 
                                <tr> <th>Achievement</th> <th>Basic incentive/PC</th> <th>Extra Incentive</th> <th>Remarks</th>  </tr>
                            </thead>
                            <tbody>
                                <tr>  <td>&lt;80%   </td> <td>No  </td>  <td>No  </td>  <td  rowspan='5'>Extra Incentive decide base on Season </td> </tr>
                                <tr> <td>80%~89.9%  </td> <td>950,000 </td>   <td>No  </td>   </tr>
                                <tr><td>90%~99.9%  </td> <td>950,000  </td> <td>Yes </td> </tr>
                                <tr><td>100%~109.9% </td> <td>1,100,000 </td>  <td>Yes    </td> </tr>
                                <tr> <td>&gt;=110% </td><td>1,400,000 </td><td>Yes   </td> </tr>
                            </tbody>
                        </table>
                        <p>4. 3 months continouslly if PC cannot catch target --&gt; We'll change new PC </p>
                ";

                var monthFromText = monthArray[selectedDate.Month];
                // Last day of the selected month: the first of the next month minus one day, e.g.
                // month 4 gives 30.
                var endDateMonth = selectedDate.AddMonths(1).AddDays(-1);


                incent = String.Format(incent, monthFromText, endDateMonth.Day, selectedDate.Year);
            }
        }

        /// <summary>
        /// Fills the repeater in a grid row's detail template. The repeater sits two naming
        /// containers below the detail row container, whose KeyValue is the row's key and becomes
        /// PC_ID.
        /// </summary>
        protected void rptGallery_Init(object sender, EventArgs e)
        {

            Repeater _repeater = sender as Repeater;
            GridViewDetailRowTemplateContainer templateContainer = _repeater.NamingContainer.NamingContainer as GridViewDetailRowTemplateContainer;



            // Same month check as bind; without a month the repeater is left unbound.
            if (cbMonth.SelectedIndex <= -1)
            {
                aspCallbackPanel.JSProperties["cpAlert"] = "Please select Month!.";
                return;
            }


            int month = 0, year = 0;
            int indexValuecbMonth = cbMonth.SelectedItem.Index;

            if (indexValuecbMonth > -1)
            {
                var monthList = odsMonth.Select().Cast<TermInfo>().ToList();
                if (monthList != null && monthList.Count > 0)
                {
                    month = monthList[indexValuecbMonth].Month.Value;
                    year = monthList[indexValuecbMonth].Year.Value;

                }
            }


            int? PC_ID = Convert.ToInt32(templateContainer.KeyValue);

            var pageControl = templateContainer.FindControl("pageControl") as ASPxPageControl;
          

            if (PC_ID.HasValue)
            {

                // Area and region are passed only when their combo has a selection, otherwise
                // null; the last filter is always null here.
                DataTable dt = new SaleOutBL().customer_exportEvaluation(userInfo.UserName, PC_ID, year, month, cbArea.SelectedIndex > -1 ? cbArea.Value.ToString() : null, cbRegion.SelectedIndex > -1 ? cbRegion.Value.ToString() : null, null);



                if (dt != null && dt.Rows.Count > 0)
                {
                   
                    // The first tab of the detail's page control takes the EmployeeName of the
                    // first returned row.
                    pageControl.TabPages[0].Text = Convert.ToString(dt.Rows[0]["EmployeeName"]);
                    _repeater.DataSource = dt;
                    _repeater.DataBind();

                    
                }

            }
        }
    }
}
