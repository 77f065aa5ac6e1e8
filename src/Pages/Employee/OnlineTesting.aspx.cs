/*
 * Runs a timed multiple-choice practice test. On the first load it pulls the course's questions,
 * writes one answer-log row per question and caches the built question list in session. Later
 * loads rebuild the questions from those logs and shorten the timer by the time already spent.
 * Session keys "reload", "Finish", "timefirstload" and "questionList" carry this state between
 * requests. Callbacks record single answers against existing log ids, or score the attempt and
 * save the result.
 */
using DevExpress.Web;
using LogicTier.Controllers;
using LogicTier.Models;
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using WebApplication.Code;
namespace WebApplication.Pages.Employee
{

    public partial class OnlineTesting : Permission
    {
        /// <summary>
        /// The countdown length in seconds. load() overwrites it from the course timer, reduces it
        /// on reload, or sets it to 0.
        /// </summary>
        public int timeInterval = 600;
        /// <summary>
        /// Xử lý bài luyện tập
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Cleared on every request, so a cpAlert from an earlier callback is not shown again.
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            if (!IsPostBack)
            {

                load();
            }
        }
        /// <summary>
        /// Holds the moment the questions were first loaded. It is stored in session so that
        /// reloads can work out the elapsed time.
        /// </summary>
        private DateTime timefirstload { get { return Convert.ToDateTime(Session["timefirstload"]); } set { Session["timefirstload"] = value; } }
        private void load()
        {

            DataTable dt;
            // With no "reload" flag the test starts fresh, and an empty LogId column is added so
            // that log ids can be filled in below; otherwise the saved logs for the attempt number
            // in Session["Finish"] are read back.
            if (Session["reload"] == null)
            {
                dt = new TrainingCoursesBL().getTbQuestion(Convert.ToInt32(Request.QueryString["ECId"]), userInfo.EmployeeId, null);
                dt.Columns.Add("LogId", typeof(Int32));
            }
            else
            {
                dt = new TrainingCoursesBL().getLogQuestion(Convert.ToInt32(Request.QueryString["ECId"]), userInfo.EmployeeId, Convert.ToInt32(Session["Finish"]));
            }

            
            List<questions> items = new List<questions>();

            // The generator is seeded from the current millisecond, so only 1000 distinct seeds
            // are possible.
            var newRandom = new Random(DateTime.Now.Millisecond);
            if (dt.Rows.Count > 0)
            {
                lbtotal.Text = Convert.ToString(dt.Rows.Count);
                ltrname.Text = Server.HtmlEncode(Convert.ToString(dt.Rows[0]["CourseName"]));
                // The course timer is in minutes: a Timer of 10 gives 600 seconds.
                timeInterval = Convert.ToInt32(dt.Rows[0]["Timer"]) * 60;
                lbfinish.Text = Convert.ToString(dt.Rows[0]["Finish"]);
                if (Session["FinishTest"] == null)
                {
                    if (Convert.ToString(Session["reload"]) == "1")
                    {
                        // On reload the elapsed hours, minutes and seconds are subtracted. With a
                        // 600-second timer and 2 min 30 s already spent, 600 − 150 leaves 450
                        // seconds.
                        TimeSpan timereload = DateTime.Now - timefirstload;
                        int temp = timereload.Hours * 60 * 60 + timereload.Minutes * 60 + timereload.Seconds;
                        timeInterval -= temp;
                    }
                }
                else
                {
                    timeInterval = 0;
                }

                foreach (DataRow item in dt.Rows)
                {
                    // Only on a fresh start is a log row saved per question. Its new id goes into
                    // the row so that every answer built below carries it.
                    if (Session["reload"] == null)
                    {
                        var LogId = new TrainingCoursesBL().TrainingLogSave(-1, userInfo.EmployeeId, Convert.ToInt32(item["Id"]), Convert.ToInt32(lbfinish.Text), Convert.ToInt32(item["QuestionId"]), null, Convert.ToString(item["ansKey"]), DateTime.Now);
                        item["LogId"] = LogId;
                    }
                    // Six options, A to F, are built per question. Each gets a random order value
                    // of 0 to 8 (a 7-digit number mod 9) and is marked correct when its letter
                    // equals ansKey.
                    var temp = new List<answer>() {
                    new answer() { ansName = Convert.ToString(item["ansA"]), isAns = Convert.ToString(item["ansKey"]) == "A" ? "true": "false", ansKey="A", order= newRandom.Next(1000000, 9999999) % 9, LogId= Convert.ToInt32(item["LogId"]) },
                     new answer() { ansName = Convert.ToString(item["ansB"]), isAns = Convert.ToString(item["ansKey"]) == "B" ? "true": "false",ansKey="B", order= newRandom.Next(1000000, 9999999) % 9, LogId= Convert.ToInt32(item["LogId"]) },
                    new answer() { ansName = Convert.ToString(item["ansC"]), isAns = Convert.ToString(item["ansKey"]) == "C" ? "true": "false",ansKey="C", order= newRandom.Next(1000000, 9999999) % 9, LogId= Convert.ToInt32(item["LogId"]) },
                    new answer() { ansName = Convert.ToString(item["ansD"]), isAns = Convert.ToString(item["ansKey"]) == "D" ? "true": "false",ansKey="D", order= newRandom.Next(1000000, 9999999) % 9, LogId= Convert.ToInt32(item["LogId"]) },
                     new answer() { ansName = Convert.ToString(item["ansE"]), isAns = Convert.ToString(item["ansKey"]) == "E" ? "true": "false",ansKey="E", order= newRandom.Next(1000000, 9999999) % 9, LogId= Convert.ToInt32(item["LogId"]) },
                    new answer() { ansName = Convert.ToString(item["ansF"]), isAns = Convert.ToString(item["ansKey"]) == "F" ? "true": "false",ansKey="F", order= newRandom.Next(1000000, 9999999) % 9, LogId= Convert.ToInt32(item["LogId"]) }
                    };

                    items.Add(new questions()
                    {
                        QuestionId = Convert.ToInt32(item["QuestionId"]),
                        QuestionName = Convert.ToString(item["QuestionName"]),
                        AnsTL = Convert.ToString(item["AnsKey"]),
                        numHeight = Convert.ToInt32(item["numHeight"]),
                        answers = temp

                    });

                }


                if (items != null && items.Count > 0)
                {
                    // The question list is cached for LoadTraLoi and for checking log ids in
                    // updateAns callbacks.
                    Session["questionList"] = items;
                    rptQuestion.DataSource = items;
                    rptQuestion.DataBind();
                    rpNumber.DataSource = items;
                    rpNumber.DataBind();
                }
                // Set only once per session, so later loads take the reload path and keep the
                // original start time and attempt number.
                if (Session["reload"] == null)
                {
                    Session["reload"] = 1;
                    Session["Finish"] = lbfinish.Text;
                    timefirstload = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Returns the answer options for one cached question. Options with an empty name are
        /// dropped, and the rest carry the key, question id and log id. The result is empty when no
        /// list is cached or the id does not match.
        /// </summary>
        public List<_answer> LoadTraLoi(string _questionId)
        {
            List<_answer> _result = new List<_answer>();


            if (Session["questionList"] != null)
            {
                List<questions> item = (List<questions>)Session["questionList"];

                List<questions> _temp = new List<questions>();

                // A non-numeric question id makes Convert.ToInt32 throw here.
                _temp = item.AsEnumerable().Where(o => o.QuestionId == Convert.ToInt32(_questionId)).ToList();

                if (_temp != null && _temp.Count > 0)
                {
                    for (int i = 0; i < _temp[0].answers.Count; i++)
                    {
                        var temp = new _answer()
                        {
                            ansName = _temp[0].answers[i].ansName

                        };
                        if (!string.IsNullOrEmpty(_temp[0].answers[i].ansName))
                        {
                            temp.ansKey = _temp[0].answers[i].ansKey;
                            temp.QuestionId = _temp[0].QuestionId;
                            if (_temp[0].answers[i].LogId != null)
                            {
                                temp.LogId = _temp[0].answers[i].LogId;
                            }
                            _result.Add(temp);
                        }
                    }
                }
            }

            return _result.OrderBy(l => l.ansOrder).ToList();
        }

        protected void ASPxCallbackPanel1_Callback(object sender, CallbackEventArgsBase e)
        {
            ASPxCallbackPanel1.JSProperties["cpAlert"] = "";
            try
            {
                if (e.Parameter != null)
                {
                    // The parameter is split on ';' and its first part picks the action:
                    // "finishtest" or "updateAns;logId;key".
                    string[] _items = e.Parameter.Split(';');
                    if (_items != null)
                    {
                        if (_items[0] == "finishtest")
                        {
                            // The count is looked up with the "Id" query value, while the update
                            // below and load() use "ECId".
                            var count = new TrainingCoursesBL().CountAnsTrue(userInfo.EmployeeId, Convert.ToInt32(Request.QueryString["Id"]), Convert.ToInt32(lbfinish.Text));
                            // The score in percent, e.g. 7 correct out of 10 questions gives 70.
                            var percent = (Convert.ToDouble(count.countTrue) / Convert.ToDouble(lbtotal.Text)) * 100;

                            if (new TrainingCoursesBL().UpdateTraining(Convert.ToInt32(Request.QueryString["ECId"]), userInfo.EmployeeId, Convert.ToInt32(lbfinish.Text), count.countTrue, percent) != null)
                            {
                                // On success the client receives "total;correct", e.g. "10;7".
                                ASPxCallbackPanel1.JSProperties["cpAlert"] =string.Format("{0};{1}",lbtotal.Text, count.countTrue);
                            }
                            else
                            {
                                ASPxCallbackPanel1.JSProperties["cpAlert"] = "Bạn chưa làm bài hoặc các câu trả lời đều sai.";
                            }

                        }
                        else if (_items[0] == "updateAns")
                        {
                            
                            var logId = Convert.ToInt32(_items[1]);
                            var _ansKey = Convert.ToString(_items[2]);
                            var questionList = Session["questionList"] as List<questions>;
                            // The answer is saved only when the log id belongs to a question
                            // cached in this session.
                            if (questionList != null && questionList.Any(q => q.answers != null && q.answers.Any(a => a.LogId == logId)))
                            {
                                new TrainingCoursesBL().UpdateAnsKey(0, logId, _ansKey);
                            }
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
                // Any failure while parsing or saving is returned to the client through cpAlert.
                ASPxCallbackPanel1.JSProperties["cpAlert"] = ex.Message;
            }

        }

    }
}
