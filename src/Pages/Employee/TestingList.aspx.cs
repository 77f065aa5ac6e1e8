/*
 * Lists the signed-in employee's scheduled training tests as HTML cards written into one literal.
 * Page_Load first removes the FinishTest, reload and questionList session keys. Then load gets the
 * schedule from TrainingCoursesBL and builds one card per course, showing its name, question
 * count, time limit and a status badge.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using WebApplication.Code;

namespace WebApplication.Pages.Employee
{
    public partial class TestingList : Permission
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Session.Remove("FinishTest");
            Session.Remove("reload");
            Session.Remove("questionList");
            load();
        }
        private void load()
        {
            List<TrainingCoursesInfo> data = new TrainingCoursesBL().getSchedule(this.userInfo.EmployeeId, null, null, "Manner");
            if (data != null)
            {
                string test = "";
                // If data is null the literal is left untouched. An empty list sets it to an empty
                // string.
                for (var i = 0; i < data.Count; i++)
                {
                    test += "<div class='col-xs-12' style='margin: 10px 0px'>";
                    test += "<div style='float: left; position: relative; margin-top: 20px; width: 100%; border-radius: 5px; height: 90px;box-shadow:2px 2px 0px rgba(220, 220, 220, 0.5); border: 1px solid #d7d7d7'>";
                    // The first card gets a different accent colour from the rest.
                    test += "<div class='col-xs-1' style='border-radius:0 70px 70px 0; padding:0; height: 88px; width: 10px; background:#" + (i == 0 ? "f5627a" : "72a1fb") + "'>";
                    test += "</div>";
                    test += "<div class='col-xs-6 text-left' style='padding-top: 10px'>";
                    // Only the course name is HTML-encoded.
                    test += "<h5>" + Server.HtmlEncode(data[i].CourseName) + "</h5>";
                    test += "<a>Số câu: " + data[i].NoQuestion.ToString() + "</a>";
                    test += "</div>";
                    test += "<div class='col-xs-5 text-left' style='padding-top: 10px'>";
                    test += "<h5>Thời gian: " + data[i].Timer.ToString() + " phút</h5>";
                    test += "</div>";
                    // A non-null NoCorrect means a result exists, so the badge shows the correct
                    // count and has no link.
                    if (data[i].NoCorrect != null)
                    {
                        test += "<div style='position: absolute;bottom: -16px;width: 40%;left: 30%;background:#4eb3e4;height: 32px;border-radius: 16px;line-height: 32px;'>";
                        test += "<a style='color:#fff'>Đúng: " + Convert.ToInt32(data[i].NoCorrect).ToString() + " câu</a>";

                    }
                    else if (data[i].NoCorrect == null || DateTime.Now >= Convert.ToDateTime(data[i].FromDate))
                    {
                        // Both bounds are inclusive, and this test comes first, so the start link
                        // still shows at exactly ToDate. Convert.ToDateTime turns a null date into
                        // DateTime.MinValue. For example, with both dates null this test fails and
                        // the expired badge shows.
                        if (DateTime.Now >= Convert.ToDateTime(data[i].FromDate) && DateTime.Now <= Convert.ToDateTime(data[i].ToDate))
                        {
                            test += "<div style='position: absolute;bottom: -16px;width: 40%;left: 30%;background:#4eb3e4;height: 32px;border-radius: 16px;line-height: 32px;'>";
                            test += "<a href='/pg/online-testing/" + data[i].ExamId.ToString() + "/" + data[i].CourseId.ToString() + ".html' style='color:#fff'>Bắt đầu thi</a>";
                        }
                        else if (DateTime.Now >= Convert.ToDateTime(data[i].ToDate))
                        {
                            test += "<div style='position: absolute;bottom: -16px;width: 40%;left: 30%;background:#ffcc37;height: 32px;border-radius: 16px;line-height: 32px;'>";
                            test += "<a style='color:#fff'>Hết hạn</a>";
                        }
                        else
                        {
                            // The only case left here is Now before FromDate.
                            test += "<div style='position: absolute;bottom: -16px;width: 40%;left: 30%;background:#ffcc37;height: 32px;border-radius: 16px;line-height: 32px;'>";
                            test += "<a style='color:#fff'>Chưa mở</a>";
                        }

                    }


                    // These close the badge, the card box and the column. Each branch above opens
                    // exactly one badge div, which keeps the nesting balanced.
                    test += "</div>";
                    test += "</div>";
                    test += "</div>";
                }
                ltrTest.Text = test;
            }
        }
    }
}
