/*
 * Course lesson page. It loads the exam rows for the course id in the query string into gvExam and
 * shows the course name taken from the first row. A "filter" callback reloads the same data.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication.Code;
using DevExpress.Web;
using LogicTier.Controllers;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls.WebParts;
using LogicTier.Models;

namespace WebApplication.Pages
{
    public partial class LessonCourse : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                bind();
            }
        }

        private void bind()
        {
            // The id comes from the query string; when it is missing, Convert.ToInt32 of a null
            // string yields 0, so the lookup runs with 0.
            var ld = new TrainingExamBL().getDynamic(null, Convert.ToInt32(Request.QueryString["Id"]));
            // The label takes CourseName from the first row only. A null or empty result clears
            // the grid and shows a not-found text instead.
            if (ld != null && ld.Count > 0)
            {
                lbname.Text = ld[0].CourseName;
                gvExam.DataSource = ld;
                gvExam.DataBind();
            }
            else
            {
                gvExam.DataSource = null;
                gvExam.DataBind();
                lbname.Text = "Data not found.";
            }
        }

        protected void aspxCallback_Callback(object sender, CallbackEventArgsBase e)
        {
            // cpAlert is reset on every callback so no earlier alert reaches the client; only the
            // "filter" parameter triggers a reload.
            ASPxCallbackPanel2.JSProperties["cpAlert"] = "";
            string par = e.Parameter;
            if (par == "filter")
            {
                bind();
            }
        }
    }
}
