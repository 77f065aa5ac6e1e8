/*
 * Pages through the content of one lesson, one row per page, for the current employee. The lesson
 * id and starting page come from the query string. The current page number is kept in a hidden
 * field so the Prev and Next callbacks can move from it. Each page is shown either as an embedded
 * iframe, when the row has a link, or as a repeater with a "page / total" label.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using WebApplication.Code;


namespace WebApplication.Pages.Employee
{
    public partial class LessonOnline : Permission
    {
        /// <summary>
        /// Passed as the page size on each fetch, so each page holds one row.
        /// </summary>
        private int PageSize = 1;     
        private int? LessionId
        {
            get
            {
                // A non-numeric Id makes Convert.ToInt32 throw a FormatException; a missing Id
                // yields -1.
                if (Request.QueryString["Id"] != null)
                    return Convert.ToInt32(Request.QueryString["Id"]);
                return -1;
            }
        }
        private int? PageIndex
        {
            get
            {
                if (Request.QueryString["Page"] != null)
                    return Convert.ToInt32(Request.QueryString["Page"]);
                // This defaults to page 1 when the Page parameter is absent.
                return 1;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                // Seeds the hidden field that the Prev/Next callbacks read and update on every
                // later request.
                hfSelected.Value = PageIndex.ToString();
                GetLessionIdPageWise(LessionId, PageIndex);
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            this.ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            if(e.Parameter == "Prev")
            {
                int selected = 0;
                // An empty hidden field counts as 0, so Prev would then load page -1.
                if (hfSelected.Value != null && hfSelected.Value != "")
                    selected = Convert.ToInt32(hfSelected.Value);
                selected--;
                hfSelected.Value = selected.ToString();
                GetLessionIdPageWise(LessionId, selected);
                // The Prev button is hidden only on page 1, so from page 3 a Prev press lands on 2
                // and the button stays visible.
                if (selected == 1)
                {
                    btPrev.Visible = false;
                }
                else
                {
                    btPrev.Visible = true;
                }
            }
            else if (e.Parameter == "Next")
            {
                int selected = 0;
                if (hfSelected.Value != null && hfSelected.Value != "")
                    selected = Convert.ToInt32(hfSelected.Value);
                selected++;
                hfSelected.Value = selected.ToString();
                GetLessionIdPageWise(LessionId, selected);
                // Every Next press gives a page of at least 2 when the field started at 1 or more,
                // so Prev is shown again.
                if (selected > 1)
                {
                    btPrev.Visible = true;
                }

                
            }
        }

        private void GetLessionIdPageWise(int? lesId, int? pageIndex)
        {
            try
            {
              // The lookup uses the employee code together with the lesson id, page index and
              // PageSize.
              var  result = new Lesson_bankBL().getBylessonIdPageWise(lesId, userInfo.EmployeeCode, pageIndex, PageSize);
                if (result != null && result.Count > 0)
                {
                    int? tolPage = 0;
                    
                        // Only the first row's link is checked: a non-empty link replaces the
                        // repeater and pager with an iframe whose src is HTML-encoded.
                        if (!string.IsNullOrEmpty(result[0].link))
                        {
                            this.rptLessions.Visible = false;
                            this.pages.Visible = false;
                            this.ltrDocs.Text = " <iframe src=\"" + Server.HtmlEncode(result[0].link) + "\" frameborder=\"0\" width=\"1140\" height=\"680\" allowfullscreen=\"true\" mozallowfullscreen=\"true\" webkitallowfullscreen=\"true\"></iframe>";
                        }
                        else
                        {
                            this.ltrDocs.Text = "";
                            this.rptLessions.Visible = true;
                            this.pages.Visible = true;
                            this.rptLessions.DataSource = result;
                            this.rptLessions.DataBind();


                            // The total comes from the first row's TotalRows.
                            tolPage = result[0].TotalRows;
                            if (tolPage != null)
                            {
                                // hfTotal is written only while it is still empty, so later pages
                                // keep the first total seen.
                                if (hfTotal.Value == "")
                                {
                                    hfTotal.Value = tolPage.ToString();
                                }
                                // For example, page 2 with TotalRows 5 gives "Trang: 2 / 5 trang".
                                this.lbTotalPage.Text = string.Format("Trang: {0} / {1} trang", pageIndex, tolPage);
                            }
                            
                        }
                        
                    
                    
                }

            }
            catch(Exception ex)
            {
                // Any failure in the lookup or binding is reported to the client through cpAlert
                // instead of being rethrown.
                this.ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }
    }
}
