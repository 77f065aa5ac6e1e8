using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Helper;
using OfficeOpenXml;
using Xunit;
using static Tests.Site;

namespace Tests
{
    /// <summary>The testing courses, their questions and exams, the online tests of the PCs, the supervisors' assessment and the
    /// customers' reports on the started site.</summary>
    public class TestingPageTests
    {
        /// <summary>A "Manner" course of account 3 with questions whose right answers are the letters given.</summary>
        internal static int Course(string name, string rightAnswers = "")
        {
            // Courses are always made under account 3.
            int id = Insert("INSERT INTO Lessons (CourseType, AccountId, AccountName, CourseName) VALUES ('Manner', 3, 'Draviria', @p0)", name);
            // Each letter adds one question with that right answer, and an empty string adds none.
            for (int i = 0; i < rightAnswers.Length; i++)
                Insert("INSERT INTO TrainingQuestions (CourseId, QuestionName, ansA, ansB, ansC, ansTrue) VALUES (@p0, @p1, 'a', 'b', 'c', @p2)",
                    id, "Câu " + (i + 1), rightAnswers[i].ToString());
            return id;
        }

        /// <summary>An exam of the course from..to days from now.</summary>
        internal static int Exam(int course, double from, double to, int questions = 3, int timer = 10) =>
            Insert("INSERT INTO TrainingExam (CourseId, FromDate, ToDate, NoQuestion, Timer) VALUES (@p0, @p1, @p2, @p3, @p4)",
                course, DateTime.Now.AddDays(from), DateTime.Now.AddDays(to), questions, timer);

        /// <summary>
        /// Percent is NoCorrect * 25, so it assumes four questions: 2 right gives 50. A null
        /// NoCorrect leaves Percent null as well, which marks a place that has not been tested.
        /// </summary>
        internal static int Place(int exam, int employee, int? noCorrect = null) =>
            Insert("INSERT INTO TrainingCourses (ExamId, EmployeeId, NoCorrect, Percent) VALUES (@p0, @p1, @p2, @p2 * 25.0)", exam, employee, noCorrect);

        [Fact]
        public void TestingKeepsTheMannerCoursesOfAccount3()
        {
            string u = Site.Uid();
            WorkingPlanPageTests.Employee("A" + u, "Admin", null, 3);
            using (var site = WorkingPlanPageTests.Open("A" + u, "/Pages/Testing.aspx"))
            {
                site.Post(Site.D(), "ASPxCallbackPanel1", "new;-1");
                // The new form saves with id -1, which stands for a new course.
                Assert.Contains("cp.PerformCallback('save;-1')", site.Html);
                site.Post(Site.D("txtnameedit", ""), "ASPxCallbackPanel1", "save;-1");
                Assert.Equal("Nhập tên bài học", site.Message("cpAlert"));
                site.Post(Site.D("txtnameedit", "Tác phong " + u), "ASPxCallbackPanel1", "save;-1");
                Assert.Equal("Thành công", site.Message("cpAlert"));
                string row = site.GridRows().Single(r => r.Contains(u));
                // The course id is read from the detail link of its row.
                string id = Regex.Match(row, "TestingDetail.aspx\\?id=(\\d+)").Groups[1].Value;
                Assert.Contains("TestingCourse.aspx?Id=" + id, row);

                site.Post(Site.D(), "ASPxCallbackPanel1", "edit;" + id);
                Assert.Equal("Tác phong " + u, site.Fields()["txtnameedit"]);
                site.Post(Site.D("txtnameedit", "Kiến thức " + u), "ASPxCallbackPanel1", "save;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                // Editing changes only the name. The type, account 3 and its name stay as Course
                // sets them.
                Assert.Equal("Kiến thức " + u + "|Manner|3|Draviria", Site.Scalar("SELECT CourseName || '|' || CourseType || '|' || AccountId || '|' || AccountName FROM Lessons WHERE Id = @p0", id));

                site.Post(Site.D(), "ASPxCallbackPanel1", "delete;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                // This refreshes the grid so that the deleted row is gone.
                site.Post(Site.D(), "ASPxCallbackPanel3", "");
                Assert.DoesNotContain(site.GridRows(), r => r.Contains(u));
                // A second delete of the same id finds nothing and fails.
                site.Post(Site.D(), "ASPxCallbackPanel1", "delete;" + id);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void TestingSavesCoursesUnderTheUsersAccountAndLeavesThoseOfOtherAccounts()
        {
            string u = Site.Uid();
            // The user works under a new account, while the other course is made under account 3.
            int account = Insert("INSERT INTO Account (AccountName) VALUES (@p0)", "Acc " + u), other = Course("Other " + u);
            WorkingPlanPageTests.Employee("A" + u, "Admin", null, account);
            using (var site = WorkingPlanPageTests.Open("A" + u, "/Pages/Testing.aspx"))
            {
                site.Post(Site.D("txtnameedit", "Mine " + u), "ASPxCallbackPanel1", "save;-1");
                Assert.Contains(site.GridRows(), r => r.Contains("Mine " + u));
                Assert.Equal(account + "|Acc " + u, Scalar("SELECT AccountId || '|' || AccountName FROM Lessons WHERE CourseName = @p0", "Mine " + u));
                // Saving or deleting another account's course must fail and leave it unchanged.
                site.Post(Site.D("txtnameedit", "Taken " + u), "ASPxCallbackPanel1", "save;" + other);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
                site.Post(Site.D(), "ASPxCallbackPanel1", "delete;" + other);
                Assert.Equal("KHÔNG thành công", site.Message("cpAlert"));
                Assert.Equal("Other " + u + "|3", Scalar("SELECT CourseName || '|' || AccountId FROM Lessons WHERE Id = @p0", other));
            }
        }

        static byte[] Workbook(params string[][] rows)
        {
            using (var package = new ExcelPackage())
            {
                var ws = package.Workbook.Worksheets.Add("Questions");
                ws.Cells[4, 2].Value = "Câu hỏi";
                for (int r = 0; r < rows.Length; r++)
                    for (int c = 0; c < rows[r].Length; c++)
                        if (rows[r][c] != "") ws.Cells[5 + r, 2 + c].Value = rows[r][c];
                return package.GetAsByteArray();
            }
        }

        [Fact]
        public void TestingDetailImportsTheQuestionsWorkbookOfACourse()
        {
            string u = Site.Uid();
            int course = Course("Q " + u);
            WorkingPlanPageTests.Employee("A" + u, "Admin", null, 3);
            using (var site = WorkingPlanPageTests.Open("A" + u, "/Pages/TestingDetail.aspx?id=" + course))
            {
                Assert.Contains("<span id=\"lbname\">Không tìm thấy dữ liệu</span>", site.Html);
                // The second row has an empty ansB and must be dropped. The third row has no ansC
                // and is still imported.
                byte[] book = Workbook(new[] { "Câu 1?", "B", "a1", "b1", "c1" }, new[] { "Thiếu B", "A", "a2", "" }, new[] { "Câu 3?", "A", "a3", "b3" });
                // The same bytes are rejected under a .xls name, so the extension alone decides.
                site.PostFile("upQuestion", "q.xls", book, null, "btOKQ");
                Assert.Equal("Định dạng file phải là .xlsx", site.Message("CallbackData"));
                site.PostFile("upQuestion", "q.xlsx", book, null, "btOKQ");
                Assert.Equal("Lưu thành công!", site.Message("CallbackData"));
                site.Get("/Pages/TestingDetail.aspx?id=" + course);
                Assert.Contains("<span id=\"lbname\">Q " + u + "</span>", site.Html);
                // Blank cells are removed before joining, so a row lists only its filled columns.
                Assert.Equal(new[] { "Câu 1?|B|a1|b1|c1", "Câu 3?|A|a3|b3" }, site.GridRows("gvQuestion").Select(r => string.Join("|", r.Cells.Where(c => c != ""))));
            }
        }

        [Fact]
        public void TestingCourseAndLessonCourseListTheExamsOfACourse()
        {
            string u = Site.Uid();
            int course = Course("E " + u);
            Exam(course, -1, 1, 3, 10); Exam(course, -10, -5, 5, 15);
            WorkingPlanPageTests.Employee("A" + u, "Admin", null, 3);
            using (var site = WorkingPlanPageTests.Open("A" + u, "/Pages/TestingCourse.aspx?Id=" + course))
            {
                foreach (string page in new[] { "/Pages/TestingCourse.aspx?Id=", "/Pages/LessonCourse.aspx?Id=" })
                {
                    site.Get(page + course);
                    Assert.Contains("<span id=\"lbname\">E " + u + "</span>", site.Html);
                    Assert.Equal(2, site.GridRows().Count);
                    // The older exam, with a timer of 15, lists second.
                    Assert.Contains("<td>15</td>", site.GridRows()[1]);
                    // An id this far past the new course is taken to exist nowhere.
                    site.Get(page + (course + 100000));
                    Assert.Contains("<span id=\"lbname\">Data not found.</span>", site.Html);
                }
            }
        }

        /// <summary>The cards of TestingList, each as its text.</summary>
        static List<string> Cards(Site site) =>
            Regex.Split(site.Html, "<div class='col-xs-12'").Skip(1).Select(c => Regex.Replace(c, "<[^>]+>", " ")).ToList();

        [Fact]
        public void TestingListShowsEachExamByItsDates()
        {
            string u = Site.Uid();
            int pc = WorkingPlanPageTests.Employee("P" + u, "PC", null, 3);
            int open = Exam(Course("Open " + u), -1, 1), past = Exam(Course("Past " + u), -5, -1), future = Exam(Course("Next " + u), 1, 5),
                done = Exam(Course("Done " + u), -1, 1);
            foreach (int exam in new[] { open, past, future }) Place(exam, pc);
            // A place with a count of right answers shows the result instead of the start button.
            Place(done, pc, 2);
            using (var site = WorkingPlanPageTests.Open("P" + u, "/Pages/Employee/TestingList.aspx"))
            {
                var cards = Cards(site);
                // Past and future exams are listed too, each with its own state.
                Assert.Equal(4, cards.Count);
                Assert.Contains("Số câu: 3", cards[0]);
                Assert.Contains("Thời gian: 10 phút", cards[0]);
                Assert.Contains("Bắt đầu thi", cards.Single(c => c.Contains("Open " + u)));
                Assert.Contains("href='/pg/online-testing/" + open + "/" + Site.Scalar("SELECT CourseId FROM TrainingExam WHERE Id = @p0", open) + ".html'", site.Html);
                Assert.Contains("Hết hạn", cards.Single(c => c.Contains("Past " + u)));
                Assert.Contains("Chưa mở", cards.Single(c => c.Contains("Next " + u)));
                Assert.Contains("Đúng: 2 câu", cards.Single(c => c.Contains("Done " + u)));
            }
        }

        [Fact]
        public void OnlineTestingSavesTheAnswersAndScoresTheAttempt()
        {
            string u = Site.Uid();
            int pc = WorkingPlanPageTests.Employee("P" + u, "PC", null, 3);
            int course = Course("T " + u, "ABCA"), exam = Exam(course, -1, 1, 3, 10);
            Place(exam, pc);
            using (var site = WorkingPlanPageTests.Open("P" + u, "/Pages/Employee/TestingList.aspx"))
            {
                site.Get("/pg/online-testing/" + exam + "/" + course + ".html");
                // A log id can occur more than once in the page, so it is deduplicated. The exam
                // draws 3 of the course's 4 questions.
                var logs = Regex.Matches(site.Html, "data-log=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).Distinct().ToList();
                Assert.Equal(3, logs.Count);
                Assert.Contains("<span id=\"lbfinish\">1</span>", site.Html);
                // 600 is the 10-minute timer in seconds.
                Assert.Contains("Date.now() + 600 * 1000", site.Html);
                site.Get("/pg/online-testing/" + exam + "/" + course + ".html");
                // Reopening the test must give back the same logs and draw no new questions.
                Assert.Equal(logs, Regex.Matches(site.Html, "data-log=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).Distinct());

                // With no answer saved yet, finishing is refused with this message.
                site.Post(Site.D(), "ASPxCallbackPanel1", "finishtest");
                Assert.Equal("Bạn chưa làm bài hoặc các câu trả lời đều sai.", site.Message("cpAlert"));
                foreach (string log in logs)
                {
                    string right = (string)Site.Scalar("SELECT AnsKey FROM TrainingLog WHERE LogId = @p0", log);
                    // Only the first log gets "F", which matches none of the answers a, b or c.
                    // Every other log gets its stored key, so exactly one answer is wrong.
                    site.Post(Site.D(), "ASPxCallbackPanel1", "updateAns;" + log + ";" + (log == logs[0] ? "F" : right));
                }
                Assert.Equal("F", Site.Scalar("SELECT AnsChoose FROM TrainingLog WHERE LogId = @p0", logs[0]));
                site.Post(Site.D(), "ASPxCallbackPanel1", "finishtest");
                // This is the number of questions and then the number right.
                Assert.Equal("3;2", site.Message("cpAlert"));
                // Two of the three drawn questions are right, so Percent is 2 / 3 * 100 = 66.67,
                // and Finish turns 1.
                Assert.Equal("1|2|66.67", Site.Scalar("SELECT Finish || '|' || NoCorrect || '|' || Percent FROM TrainingCourses WHERE ExamId = @p0", exam));
            }
        }

        [Fact]
        public void OnlineTestingCountsEachPCsTimeFromItsOwnStartAndCourseNamesShowAsText()
        {
            string u = Site.Uid();
            int course = Course("<b>T " + u, "AB"), exam = Exam(course, -1, 1, 2, 10);
            Place(exam, WorkingPlanPageTests.Employee("P" + u, "PC", null, 3)); Place(exam, WorkingPlanPageTests.Employee("Q" + u, "PC", null, 3));
            string url = "/pg/online-testing/" + exam + "/" + course + ".html";
            using (var first = WorkingPlanPageTests.Open("P" + u, "/Pages/Employee/TestingList.aspx"))
            using (var second = WorkingPlanPageTests.Open("Q" + u, "/Pages/Employee/TestingList.aspx"))
            {
                // Markup in the course name must come out encoded, both in the list and on the
                // test page.
                Assert.Contains("<h5>&lt;b&gt;T " + u + "</h5>", first.Html);
                first.Get(url);
                Assert.Contains("&lt;b&gt;T " + u, first.Html);
                // This is longer than 2 s so that at least two whole seconds are gone from the
                // first PC's 600 whatever the rounding.
                System.Threading.Thread.Sleep(2500);
                second.Get(url);
                first.Get(url);
                // The second PC opens the test 2.5 s after the first. If that reset a shared
                // start, the first PC would see about 600 seconds left again. Counting from its
                // own start leaves it at most 597.5, so the bound is 598.
                Assert.InRange(int.Parse(Regex.Match(first.Html, "Date.now\\(\\) \\+ (-?\\d+) \\* 1000").Groups[1].Value), 0, 598);
            }
        }

        [Fact]
        public void PGAssesmentSavesTheThreeScoresEachOnItsPlace()
        {
            string u = Site.Uid();
            int sup = WorkingPlanPageTests.Employee("S" + u, "Sup", null, 3);
            int pc1 = WorkingPlanPageTests.Employee("P" + u, "PC", sup, 3), pc2 = WorkingPlanPageTests.Employee("Q" + u, "PC", sup, 3);
            int course = Course("A " + u), first = Exam(course, -1, 1), second = Exam(course, -3, -2);
            Place(first, pc1, 3); Place(first, pc2); Place(second, pc1);
            using (var site = WorkingPlanPageTests.Open("S" + u, "/Pages/Suppervisor/PGAssesment.aspx"))
            {
                var ids = Regex.Matches(site.Html, "class=\"place\" data-id=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                // The two places of the first exam and the one of the second, all held by PCs
                // under this supervisor.
                Assert.Equal(3, ids.Count);
                Assert.Contains("NV Q" + u, site.Html);
                string save = "assessSave;a_" + ids[0] + ",b_" + ids[1] + ",c_" + ids[2];
                site.Post(Site.D(), "ASPxCallbackPanel1", save);
                // Saving before any radio is picked must fail.
                Assert.Equal("Lưu đánh giá KHÔNG thành công.", site.Message("cpAlert"));
                site.Post(Site.D(), "ASPxCallbackPanel1", "radio1;4");
                site.Post(Site.D(), "ASPxCallbackPanel1", "radio2;3");
                site.Post(Site.D(), "ASPxCallbackPanel1", "radio3;5");
                site.Post(Site.D(), "ASPxCallbackPanel1", save);
                Assert.Equal("Lưu đánh giá thành công", site.Message("cpAlert"));
                // The a_, b_ and c_ prefixes send radio1, radio2 and radio3 to their places. The
                // first two are Knowledge scores (4 and 3) and the third is a Manner score (5),
                // each with the supervisor as its By. COALESCE prints "-" because SQLite
                // concatenation with null yields null.
                Assert.Equal(string.Join(",", "4 " + sup + " -", "3 " + sup + " -", "- 5 " + sup), Site.Scalar(@"SELECT group_concat(s, ',') FROM (SELECT
                    COALESCE(Knowledge || ' ' || KnowledgeBy, '-') || ' ' || COALESCE(Manner || ' ' || MannerBy, '-') AS s
                    FROM TrainingCourses WHERE Id IN (@p0, @p1, @p2) ORDER BY CASE Id WHEN @p0 THEN 0 WHEN @p1 THEN 1 ELSE 2 END)", ids[0], ids[1], ids[2]));
            }
        }

        /// <summary>A customer of a new account and its two PCs, with their places in an exam of the month three months ago
        /// (the first PC has 2 right answers; the second one's shop, "S2" + u, is of another region and dealer, "D2" + u); the month's "yyyy-MM".</summary>
        static string CustomerWithResults(string u)
        {
            int account = Insert("INSERT INTO Account (AccountName) VALUES (@p0)", "Acc " + u);
            Func<string, string, int> shop = (code, region) => Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, Area, Region, ObjectId) VALUES (@p0, @p1, @p2, 'HCM', @p3, @p4)",
                "S" + code, "Shop " + code, account, region, Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES (@p0, @p1)", "D" + code, account));
            WorkingPlanPageTests.Employee("C" + u, "CUSTOMER", null, account);
            // Each PC gets its own shop and dealer. The first shop is in "Miền Nam" and the second
            // in "Miền Bắc".
            int pc1 = WorkingPlanPageTests.Employee("P" + u, "PC", null, account, null, shop(u, "Miền Nam")), pc2 = WorkingPlanPageTests.Employee("Q" + u, "PC", null, account, null, shop("2" + u, "Miền Bắc"));
            // This is the first day of the month three months back. The exam's days 2 to 5 keep
            // the whole exam inside that month.
            DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-3);
            int exam = Insert("INSERT INTO TrainingExam (CourseId, FromDate, ToDate, NoQuestion, Timer) VALUES (@p0, @p1, @p2, 4, 10)",
                Course("R " + u), month.AddDays(2), month.AddDays(5));
            Place(exam, pc1, 2); Place(exam, pc2);
            // The invariant culture keeps "yyyy-MM" the same as the value of the month option.
            return month.ToString("yyyy-MM", CultureInfo.InvariantCulture);
        }

        [Fact]
        public void PC_OnlinetestListsAndExportsTheResultsOfTheMonth()
        {
            string u = Site.Uid(), month = CustomerWithResults(u);
            using (var site = WorkingPlanPageTests.Open("C" + u, "/Pages/PC_Onlinetest.aspx"))
            {
                string last = DateTime.Today.AddMonths(-1).ToString("yyyy-MM", CultureInfo.InvariantCulture);
                // The page opens on last month, so the results month has to be posted explicitly.
                Assert.Contains("<option value=\"" + last + "\" selected=\"selected\">", site.Html);
                site.Post(Site.D("cbMonth", month), "aspCallbackPanel", "filter");
                Assert.Equal(2, site.GridRows().Count);
                Assert.Matches("<td>P" + u + "</td>.*<td>R " + u + "</td>.*<td>2</td><td>50</td>", site.GridRows()[0]);

                site.Post(Site.D("cbMonth", month), "ImageExcelCallbackPanel", "export");
                Assert.Equal("Export succsess!.", site.Message("cpAlert"));
                string link = Regex.Match(site.Html, "href=\"([^\"]*)\">Download</a>").Groups[1].Value.Replace('\\', '/');
                site.Get(link);
                using (var package = site.Excel())
                {
                    var ws = package.Workbook.Worksheets[1];
                    // Row 7 holds the header and rows 8 and 9 hold the two PCs. Row 10 must be
                    // empty.
                    Assert.Equal("EmployeeCode|P" + u + "|Q" + u, ws.Cells[7, 1].Text + "|" + ws.Cells[8, 1].Text + "|" + ws.Cells[9, 1].Text);
                    Assert.Equal("", ws.Cells[10, 1].Text);
                }
                site.Get("/Pages/PC_Onlinetest.aspx");
                // the region and dealer lists write their picks into hdfKey
                object dealer = Scalar("SELECT ObjectId FROM Outlet WHERE ShopCode = @p0", "S2" + u);
                Assert.Contains("<option value=\"" + dealer + "\">D2" + u + "</option>", site.Html);
                // Only the second PC's shop is in this region.
                site.Post(Site.D("cbMonth", month, "hdfKey", "{\"gfk\":\"Miền Bắc\"}"), "aspCallbackPanel", "filter");
                Assert.Contains("<td>Q" + u + "</td>", site.GridRows().Single());
                // Both regions are picked, but the dealer of shop "S2" + u still narrows the
                // export to one PC, so row 9 stays empty.
                site.Post(Site.D("hdfKey", "{\"gfk\":\"Miền Nam,Miền Bắc\",\"account\":\"" + dealer + "\"}"), "ImageExcelCallbackPanel", "export");
                site.Get(Regex.Match(site.Html, "href=\"([^\"]*)\">Download</a>").Groups[1].Value.Replace('\\', '/'));
                using (var package = site.Excel())
                    Assert.Equal("Q" + u + "|", package.Workbook.Worksheets[1].Cells[8, 1].Text + "|" + package.Workbook.Worksheets[1].Cells[9, 1].Text);
                site.Get("/Pages/PC_Onlinetest.aspx");
                // The month before has no exam.
                site.Post(Site.D("cbMonth", DateTime.Parse(month + "-01").AddMonths(-1).ToString("yyyy-MM")), "ImageExcelCallbackPanel", "export");
                Assert.Equal("No data!.", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void PC_OnlinetestShowsItsCellsAsTextAndTheIncentiveOfTheMonth()
        {
            string u = Site.Uid(), month = CustomerWithResults(u);
            // Scalar is used here to run the update.
            Scalar("UPDATE Lessons SET CourseName = @p0 WHERE CourseName = @p1", "<b>R " + u, "R " + u);
            using (var site = WorkingPlanPageTests.Open("C" + u, "/Pages/PC_Onlinetest.aspx"))
            {
                site.Post(Site.D("cbMonth", month), "aspCallbackPanel", "filter");
                Assert.Contains("<td>&lt;b&gt;R " + u + "</td>", site.GridRows()[0]);
                site.Post(Site.D("cbMonth", month), "aspCallbackPanel", "month|");
                Assert.Contains("<th>Basic incentive/PC</th>", site.Html);
            }
        }

        [Fact]
        public void PC_EvaluationShowsARowPerPCAndItsDetail()
        {
            string u = Site.Uid(), month = CustomerWithResults(u);
            using (var site = WorkingPlanPageTests.Open("C" + u, "/Pages/PC_Evaluation.aspx"))
            {
                site.Post(Site.D("cbMonth", month), "aspCallbackPanel", "filter");
                Assert.Equal(2, site.GridRows().Count);
                Assert.Matches("<td>NV P" + u + "</td><td>Shop " + u + "</td>.*<td>1</td><td>1</td><td>2</td><td>50</td>", site.GridRows()[0]);
                site.Post(Site.D("cbMonth", month), "grData", "DETAILROW|0");
                Assert.Contains("<h4 class=\"dxtcTab\">NV P" + u + "</h4>", site.Html);
                // The detail lists the course exactly once.
                Assert.Single(Regex.Matches(site.Html, "<tr class=\"evaluation\"><td>R " + u + "</td>"));
                site.Post(Site.D("hdfKey", "{\"gfk\":\"Miền Bắc\"}"), "aspCallbackPanel", "filter");
                Assert.Contains("<td>NV Q" + u + "</td>", site.GridRows().Single());
                // An empty month must be refused.
                site.Post(Site.D("cbMonth", ""), "aspCallbackPanel", "filter");
                Assert.Equal("Please select Month!.", site.Message("cpAlert"));
            }
        }
    }
}
