/*
 * Shows in a grid the exams of the event in the Id query value, labelled with the first exam's
 * course name; a missing Id converts to 0. A null or empty result clears the grid and shows a
 * not-found text. The 'filter' callback rebinds with the same query value.
 */
using System;
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;

namespace WebApplication.Pages
{
    public partial class TestingCourse : WebApplication.Code.Permission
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
            var list = new TrainingExamBL().getDynamic(IdEvent: Convert.ToInt32(Request.QueryString["Id"]));
            if (list != null && list.Count > 0)
            {
                lbname.Text = list[0].CourseName;
                gvExam.DataSource = list;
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
            ASPxCallbackPanel2.JSProperties["cpAlert"] = "";
            if (e.Parameter == "filter")
            {
                bind();
            }
        }
    }
}
