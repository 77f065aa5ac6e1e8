/*
 * Lets a supervisor rate training courses listed in RpAssessment, which is bound on every request
 * from TrainingCoursesBL().getByParent. Callback parameters have the form "command;value". The
 * "radio1" to "radio3" commands store the chosen value in Session under r1 to r3. A later
 * "assessSave" reads those keys and calls Assessment once for each stored key, so the radio
 * callbacks must arrive before the save.
 */
using LogicTier.Models;
using DevExpress.Web;
using System;
using System.Collections.Generic;
using LogicTier.Controllers;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using WebApplication.Code;

namespace WebApplication.Pages.Suppervisor
{
    public partial class PGAssesment : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // load runs on every request, callbacks included, so the repeater is always rebound.
            load();

        }

        private void load()
        {
            List<TrainingCoursesInfo> lstTrainingCourse = new TrainingCoursesBL().getByParent(userInfo.EmployeeId, null, null);

            // A null list leaves the repeater without a data source.
            if (lstTrainingCourse != null)
            {
                RpAssessment.DataSource = lstTrainingCourse;
                RpAssessment.DataBind();
            }
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";

            // Any exception in parsing or saving, including a missing "value" part after the
            // semicolon, is caught and its message shown as the alert.
            try
            {
                if (e.Parameter != null)
                {
                    var param = e.Parameter.Split(';');
                    if (param != null)
                    {
                        if (param[0] == "assessSave")
                        {
                            // The value is a comma list of three entries; each entry's text after
                            // its first underscore is the integer passed to Assessment, so
                            // "a_12,b_34,c_56" gives 12, 34 and 56.
                            var lstParam = param[1].Split(',');

                            int? saveResult = null;
                            int? saveResult2 = null;
                            int? saveResult3 = null;
                            if (Session["r1"] != null)
                            {
                                // The first two entries are saved under "Knowledge" and the third
                                // under "Manner", each with the stored session choice converted to
                                // an integer.
                                saveResult = new TrainingCoursesBL().Assessment(Convert.ToInt32(lstParam[0].Split('_')[1]), Convert.ToInt32(Session["r1"]), userInfo.EmployeeId, "Knowledge");
                            }
                            if (Session["r2"] != null)
                            {
                                saveResult2 = new TrainingCoursesBL().Assessment(Convert.ToInt32(lstParam[1].Split('_')[1]), Convert.ToInt32(Session["r2"]), userInfo.EmployeeId, "Knowledge");
                            }
                            if (Session["r3"] != null)
                            {
                                saveResult3 = new TrainingCoursesBL().Assessment(Convert.ToInt32(lstParam[2].Split('_')[1]), Convert.ToInt32(Session["r3"]), userInfo.EmployeeId, "Manner");
                            }

                            // A skipped save stays null and null > 0 is false; one positive result
                            // is enough to clear all three keys and report success.
                            if (saveResult > 0 || saveResult2 > 0 || saveResult3 > 0)
                            {
                                Session.Remove("r1");
                                Session.Remove("r2");
                                Session.Remove("r3");
                                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Lưu đánh giá thành công";

                            }
                            else
                            {
                                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Lưu đánh giá KHÔNG thành công.";
                            }
                        }
                        else if (param[0] == "radio1")
                        {
                            // The raw string is stored; a newer radio callback overwrites the
                            // earlier choice.
                            Session["r1"] = param[1];
                        }
                        else if (param[0] == "radio2")
                        {
                            Session["r2"] = param[1];
                        }
                        else if (param[0] == "radio3")
                        {
                            Session["r3"] = param[1];
                        }
                    }
                    else
                    {
                        ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
                    }
                }
            }
            catch (Exception ex)
            {
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }
        }
    }
}
