using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LogicTier.Controllers;
using LogicTier.Helper;
using LogicTier.Models;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>The survey pages on the started site (Task, TaskDetail, TaskFinish, TaskReport as admin; Tasks, TaskResult,
    /// TaskSurvey as a PC), then the rules they rest on.</summary>
    public class TaskPagesTests
    {
        /// <summary>A survey workbook: the header cells, then one row a question from row 12 (type, required, text, answers...).</summary>
        static byte[] Book(string name, string[] header, params string[][] questions)
        {
            using (var p = new ExcelPackage())
            {
                var ws = p.Workbook.Worksheets.Add("Survey");
                // These cells take Header's values in order: the first text, the survey name, the
                // from and to dates, the "ALL" value and the position.
                string[] cells = { "C2", "C3", "C4", "E4", "C5", "F5" };
                for (int i = 0; i < cells.Length; i++) ws.Cells[cells[i]].Value = header[i];
                for (int r = 0; r < questions.Length; r++)
                    for (int c = 0; c < questions[r].Length; c++) ws.Cells[12 + r, c + 2].Value = questions[r][c];
                return p.GetAsByteArray();
            }
        }

        static string[] Header(string name)
        {
            // The dates run from yesterday to ten days ahead, so the survey is open today.
            return new[] { "TALRAVO", name, DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"), "ALL", "PC" };
        }

        /// <summary>Imports a survey through Task.aspx: question 1 one choice and required (Đỏ, Xanh, Vàng), question 2 several
        /// choices and optional (Phở, Bún); returns the page's message.</summary>
        static string Import(Site site, string name, byte[] book = null, string file = "survey.xlsx")
        {
            site.Get("/Pages/Task.aspx");
            return site.Upload("upQuestion", file, book ?? Book(name, Header(name),
                new[] { "1", "1", "Màu nào?", "Đỏ", "Xanh", "Vàng" }, new[] { "2", "0", "Món nào?", "Phở", "Bún" }));
        }

        static Site Admin() { return Site.As("admin", "Admin@123"); }

        /// <summary>A new survey of the admin's account; returns its id, its question ids and their answer ids.</summary>
        static int NewSurvey(out int[] banks, out int[][] answers)
        {
            string name = "Khảo sát " + Site.Uid();
            using (var site = Admin()) Assert.Equal("Import thành công!", Import(site, name));
            int id = Convert.ToInt32(Site.Scalar("SELECT Id FROM Task WHERE TaskName = @p0", name));
            banks = TaskBL.getTaskBanks(id).Select(b => b.Id.Value).ToArray();
            answers = banks.Select(b => TaskBL.getAnsContent(b).Select(a => a.AnsId.Value).ToArray()).ToArray();
            return id;
        }

        static string NewPC(out int pcId)
        {
            int sup, shop;
            return IssuePagesTests.NewPC(out pcId, out sup, out shop);
        }

        [Fact]
        public void ImportSurveyListItAndDeleteIt()
        {
            string name = "Khảo sát " + Site.Uid();
            using (var site = Admin())
            {
                // The .xls extension alone is refused; the two bytes are not a workbook either
                // way.
                Assert.Equal("Định dạng file phải là .xlsx", Import(site, name, new byte[] { 1, 2 }, "survey.xls"));
                Assert.Equal("Import thành công!", Import(site, name));
                site.Post(Site.D(), "ASPxCallbackPanel3", "filter");
                Assert.Contains(IssuePagesTests.Cells(site, "gvTasks"), r => r.StartsWith(name + "|TALRAVO|ALL|PC|"));
                int id = Convert.ToInt32(Site.Scalar("SELECT Id FROM Task WHERE TaskName = @p0", name));
                // Type 1 imports as cklist and type 2 as ckbox, numbered 1 and 2 in file order.
                Assert.Equal("Màu nào?|cklist|1|1;Món nào?|ckbox|0|2", string.Join(";", TaskBL.getTaskBanks(id).Select(b => b.BankContent + "|" + b.ControllType + "|" + b.Required + "|" + b.BankIndex)));
                Assert.Equal("Đỏ,Xanh,Vàng", string.Join(",", TaskBL.getAnsContent(TaskBL.getTaskBanks(id)[0].Id).Select(a => a.AnsContent)));

                site.Post(Site.D(), "ASPxCallbackPanel3", "delete;" + id);
                Assert.Equal("Thành công", site.Message("cpAlert"));
                // Deleting a survey removes its questions too.
                Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM TaskBank WHERE TaskId = @p0", id));
            }
        }

        [Fact]
        public void ImportRefusesAMissingHeaderCellOrAnswer()
        {
            string name = "Khảo sát " + Site.Uid();
            string[] header = Header(name), numberDate = Header(name);
            // An empty position cell F5 is refused.
            header[5] = null;
            // A plain number in the from-date cell is refused as well.
            numberDate[2] = "45000";
            using (var site = Admin())
            {
                Assert.Equal("Import KHÔNG thành công. Vui lòng xem lại hướng dẫn trên template", Import(site, name, Book(name, header, new[] { "1", "1", "Q", "A", "B" })));
                Assert.Equal("Import KHÔNG thành công. Vui lòng xem lại hướng dẫn trên template", Import(site, name, Book(name, numberDate, new[] { "1", "1", "Q", "A", "B" })));
                // A question with a single answer is refused.
                Assert.Equal("Import KHÔNG thành công [dòng 13]. Vui lòng xem lại hướng dẫn trên template",
                    Import(site, name, Book(name, Header(name), new[] { "1", "1", "Q", "A", "B" }, new[] { "1", "1", "Q2", "A" })));
                // A required flag that is not a number is refused.
                Assert.Equal("Import KHÔNG thành công [dòng 13]. Vui lòng xem lại hướng dẫn trên template",
                    Import(site, name, Book(name, Header(name), new[] { "1", "1", "Q", "A", "B" }, new[] { "1", "có", "Q2", "A", "B" })));
                // No failed import leaves a Task row behind.
                Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM Task WHERE TaskName = @p0", name));
            }
        }

        [Fact]
        public void EditQuestionKeepsItOnReopening()
        {
            int[] banks; int[][] answers;
            int id = NewSurvey(out banks, out answers);
            // These are the image bytes that are uploaded; the stored file must equal them.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgAAACAAFUok9dAAAAAElFTkSuQmCC");
            using (var site = Admin())
            {
                site.Get("/Pages/TaskDetail.aspx?id=" + id);
                site.Post(Site.D(), "ASPxCallbackPanel2", "editTask_" + banks[0]);
                Assert.Contains("value=\"Màu nào?\" name=\"txtname\"", site.Html);
                // An empty question text is refused before anything is saved.
                site.Post(Site.D("txtname", ""), "ASPxCallbackPanel2", "save_" + banks[0]);
                Assert.Equal("Nhập nội dung câu hỏi", site.Message("cpAlert"));

                site.PostFile("ImageControl", "Anh 1.png", png, Site.D("txtname", "Màu nào đẹp?", "rdck", "ckbox", "rdforce", "0",
                    "gvTaskAnswer$c0_1$txans", "Xanh lá", "__EVENTARGUMENT", "save_" + banks[0]), "ASPxCallbackPanel2");
                Assert.Equal("Thành công", site.Message("cpAlert"));

                site.Get("/Pages/TaskDetail.aspx?id=" + id);
                site.Post(Site.D(), "ASPxCallbackPanel2", "editTask_" + banks[0]);
                Assert.Contains("value=\"Màu nào đẹp?\" name=\"txtname\"", site.Html);
                Assert.Contains("value=\"ckbox\" checked", site.Html);
                Assert.Contains("value=\"Xanh lá\" name=\"gvTaskAnswer$c0_1$txans\"", site.Html);
                Assert.Contains("data:image/png;base64,", site.Html);
            }
            string path = Convert.ToString(Site.Scalar("SELECT BankPath FROM TaskBank WHERE Id = @p0", banks[0]));
            // The space in the uploaded file name becomes an underscore, under a folder named by
            // the question id.
            Assert.Equal("/UploadFiles/Tasks/" + banks[0] + "/Anh_1.png", path);
            Assert.Equal(png, File.ReadAllBytes(Path.Combine(Site.Root, "src") + path));
        }

        [Fact]
        public void AnswerOneByOneThenFinishAndSeeItCounted()
        {
            int[] banks; int[][] answers;
            int id = NewSurvey(out banks, out answers);
            int pcId;
            using (var pc = Site.As(NewPC(out pcId), "secret1"))
            {
                pc.Get("/Pages/Employee/Tasks.aspx");
                Assert.Contains("<a href='TaskResult.aspx?Id=" + id + "'>", pc.Html);
                pc.Get("/Pages/Employee/TaskResult.aspx?Id=" + id);
                // Only the optional question is answered, so finishing must fail on the required
                // one.
                pc.Post(Site.D(), "aspxCallback", "updateAns;" + id + ";" + banks[1] + ";" + answers[1][0]);
                pc.Post(Site.D(), "aspxCallback", "finish");
                Assert.Equal("Bạn chưa nhập đầy đủ câu trả lời bắt buộc!", pc.Message("cpAlert"));
                pc.Get("/Pages/Employee/Tasks.aspx");
                // Going back to the list after an unfinished attempt leaves no stored answers for
                // the PC.
                Assert.Equal(0L, Site.Scalar("SELECT COUNT(*) FROM TaskResult WHERE EmployeeId = @p0", pcId));

                pc.Get("/Pages/Employee/TaskResult.aspx?Id=" + id);
                Func<int, int, string> click = (b, a) => { pc.Post(Site.D(), "aspxCallback", "updateAns;" + id + ";" + banks[b] + ";" + answers[b][a]);
                    // The ids of checked answers are read in page order after each click.
                    return string.Join(",", Regex.Matches(pc.Html, ";(\\d+)'\\);\" checked").Cast<Match>().Select(m => m.Groups[1].Value)); };
                Assert.Equal(answers[0][0] + "", click(0, 0));
                Assert.Equal(answers[0][0] + "," + answers[1][0], click(1, 0));
                // Question 1 takes one choice, so this click replaces its first answer.
                click(0, 2);
                Assert.Equal(answers[0][2] + "," + answers[1][0] + "," + answers[1][1], click(1, 1));
                // Clicking a checked ckbox answer again unchecks it, leaving one answer per
                // question and two rows in all.
                Assert.Equal(answers[0][2] + "," + answers[1][1], click(1, 0));
                pc.Post(Site.D(), "aspxCallback", "finish");
                // "1" is the success message of finish.
                Assert.Equal("1", pc.Message("cpAlert"));
                pc.Get("/Pages/Employee/Tasks.aspx");
                Assert.Equal(2L, Site.Scalar("SELECT COUNT(*) FROM TaskResult WHERE EmployeeId = @p0", pcId));
            }
            NewPC(out pcId);
            TaskBL.updateAns(id, banks[1], answers[1][0], pcId); // part-way: not counted
            using (var site = Admin())
            {
                site.Get("/Pages/TaskReport.aspx");
                site.Post(Site.D("cbSurvey", id.ToString(), "FilterButton", "Lọc"));
                Assert.Contains("<td>Yes</td><td>0</td><td>0%</td><td>0</td><td>0%</td><td>1</td><td>100%</td>", site.Html);
                // The chart lists question 2's answers as its categories.
                Assert.Contains("categories: ['Phở','Bún']", site.Html);
            }
        }

        [Fact]
        public void NoSurveyForAPCOfAnotherAccount()
        {
            string user = SignInTests.CreateUser("PC", "secret1");
            SqlHelper.Execute("UPDATE Employee SET AccountId = 77 WHERE UserName = @p0", user);
            using (var pc = Site.As(user, "secret1"))
            {
                pc.Get("/Pages/Employee/Tasks.aspx");
                Assert.Contains("Hiện tại không có khảo sát nào.", pc.Html);
                // Opening a survey id directly still shows nothing to a PC of another account.
                pc.Get("/Pages/Employee/TaskResult.aspx?Id=1");
                Assert.Contains("Hiện tại không có khảo sát nào.", pc.Html);
            }
        }

        [Fact]
        public void SurveyPageSubmitsEveryAnswerAtOnce()
        {
            int[] banks; int[][] answers;
            int id = NewSurvey(out banks, out answers);
            int pcId;
            using (var guest = new Site())
            {
                guest.Get("/Pages/Employee/TaskSurvey.aspx?Id=" + id);
                Assert.Equal("/Pages/Account/Login.aspx", guest.Location);
            }
            using (var pc = Site.As(NewPC(out pcId), "secret1"))
            {
                pc.Get("/Pages/Employee/TaskSurvey.aspx?Id=" + id);
                Assert.Contains("href=\"/Pages/Employee/Tasks.aspx\"", pc.Html);
                // Repeater item ctl01 is question 2; question 1 is left unanswered, so the submit
                // is refused.
                pc.Post(Site.D("rpTask$ctl01$cboxAnser", answers[1][1].ToString()), "aspxCallback", "submit");
                Assert.Equal("Bạn chưa nhập đầy đủ câu trả lời bắt buộc!", pc.Message("cpAlert"));
                pc.Post(Site.D("rpTask$ctl00$radioAnswer", answers[0][1].ToString(), "rpTask$ctl01$cboxAnser", answers[1][1].ToString()), "aspxCallback", "submit");
                Assert.Equal("1", pc.Message("cpAlert"));
                Assert.Equal(answers[0][1] + "," + answers[1][1], string.Join(",", TaskBL.getAnsPC(id, pcId).Select(a => a.AnsId)));
                // Column 3 of Report is an int count; Xanh is answers[0][1].
                Assert.Equal(1, TaskBL.Report(id).AsEnumerable().Single(r => r.Field<string>("AnsContent") == "Xanh").Field<int>(3));
                pc.Post(Site.D("btLogOut", "x"), "btLogOut");
                Assert.Equal("/Pages/Account/Login.aspx", pc.Location);
            }
        }

        [Fact]
        public void FinishListFiltersAndExports()
        {
            int[] banks; int[][] answers;
            int id = NewSurvey(out banks, out answers);
            int done, notDone;
            NewPC(out done);
            NewPC(out notDone);
            // A position of their own makes these two PCs the survey's only audience.
            string position = "P" + Site.Uid(); // the survey is for these two alone
            SqlHelper.Execute("UPDATE Task SET Position = @p0 WHERE Id = @p1; UPDATE Employee SET Position = @p0 WHERE EmployeeId IN (@p2, @p3)", position, id, done, notDone);
            TaskBL.updateAns(id, banks[0], answers[0][0], done);
            string code = Convert.ToString(Site.Scalar("SELECT EmployeeCode FROM Employee WHERE EmployeeId = @p0", done));
            string other = Convert.ToString(Site.Scalar("SELECT EmployeeCode FROM Employee WHERE EmployeeId = @p0", notDone));
            using (var site = Admin())
            {
                site.Get("/Pages/TaskFinish.aspx?Id=" + id);
                // The finished PC's row ends in 1.
                Assert.Contains(IssuePagesTests.Cells(site, "gvTaskFinish"), r => r.Contains("|" + code + "|") && r.EndsWith("|1"));
                // Status 0 lists only those who have not finished.
                site.Post(Site.D("rbStatusF", "0"), "ASPxCallbackPanel3", "filter");
                Assert.Contains(IssuePagesTests.Cells(site, "gvTaskFinish"), r => r.Contains("|" + other + "|"));
                Assert.DoesNotContain(IssuePagesTests.Cells(site, "gvTaskFinish"), r => r.Contains("|" + code + "|"));

                site.Post(Site.D("rbStatusF", "1"), "ImageExcelCallbackPanel", "export");
                Assert.Equal("Export succsess!.", site.Message("cpAlert"));
                // Backslashes in the link are turned into slashes so it can be fetched as a URL.
                string href = Regex.Match(site.Html, "id=\"hplexcel\" href=\"([^\"]+)\"").Groups[1].Value.Replace('\\', '/');
                var response = site.Get(href);
                using (var p = new ExcelPackage(new MemoryStream(response.Content.ReadAsByteArrayAsync().Result)))
                {
                    var ws = p.Workbook.Worksheets[1];
                    Assert.StartsWith(TaskBL.getTask(id, null, null, null, null, null)[0].TaskName + ". Từ ", ws.Cells["A1"].Text);
                    Assert.Equal(code, ws.Cells[6, 5].Text);
                    // Row 7 is empty, so only the finished PC was exported.
                    Assert.Equal("", ws.Cells[7, 5].Text);
                }
                // Survey 0 has no rows, so the export reports empty.
                site.Get("/Pages/TaskFinish.aspx?Id=0");
                site.Post(Site.D(), "ImageExcelCallbackPanel", "export");
                Assert.Equal("Export empty!.", site.Message("cpAlert"));
            }
        }

        [Fact]
        public void ReportShowsTheTextsAsTyped()
        {
            string name = "Khảo sát " + Site.Uid();
            using (var site = Admin())
            {
                Assert.Equal("Import thành công!", Import(site, name, Book(name, Header(name), new[] { "2", "1", "Món 'nào'?", "<b>Phở</b>", "Bún" })));
                int id = Convert.ToInt32(Site.Scalar("SELECT Id FROM Task WHERE TaskName = @p0", name)), pcId;
                var bank = TaskBL.getTaskBanks(id)[0];
                int ans = TaskBL.getAnsContent(bank.Id)[0].AnsId.Value;
                NewPC(out pcId);
                TaskBL.updateAns(id, bank.Id.Value, ans, pcId);
                var table = new DataTable { Columns = { { "TaskId", typeof(string) }, { "BankId", typeof(int) }, { "AnsId", typeof(int) }, { "ResultTime", typeof(int) } } };
                table.Rows.Add(id.ToString(), bank.Id, ans, 1);
                TaskBL.InsertReport(table);
                site.Get("/Pages/TaskReport.aspx");
                site.Post(Site.D("cbSurvey", id.ToString(), "FilterButton", "Lọc"));
                Assert.Contains("text-align:center'>&lt;b&gt;Phở&lt;/b&gt;</th>", site.Html);
                Assert.Contains("text: 'Câu 1: Món \\u0027nào\\u0027?'", site.Html);
                Assert.Contains("categories: ['\\u003cb\\u003ePhở\\u003c/b\\u003e','Bún']", site.Html);
            }
        }

        [Fact]
        public void ReportHasNoDataUntilSomeoneFinishes()
        {
            int[] banks; int[][] answers;
            int id = NewSurvey(out banks, out answers), pcId;
            using (var site = Admin())
            {
                site.Get("/Pages/TaskReport.aspx");
                site.Post(Site.D("cbSurvey", id.ToString(), "FilterButton", "Lọc"));
                Assert.Contains("No data return", site.Html);

                // His answers cover only question 1, so once question 2 is required there is still
                // no data.
                NewPC(out pcId); // he finished, then question 2 became required
                TaskBL.updateAns(id, banks[0], answers[0][0], pcId);
                var table = new DataTable { Columns = { { "TaskId", typeof(string) }, { "BankId", typeof(int) }, { "AnsId", typeof(int) }, { "ResultTime", typeof(int) } } };
                table.Rows.Add(id.ToString(), banks[0], answers[0][0], 1);
                TaskBL.InsertReport(table);
                SqlHelper.Execute("UPDATE TaskBank SET Required = 1 WHERE Id = @p0", banks[1]);
                site.Post(Site.D("cbSurvey", id.ToString(), "FilterButton", "Lọc"));
                Assert.Contains("No data return", site.Html);
            }
        }

        // ---- rules, on a fresh database ----

        static int Survey(string position = "PC", int days = 5, int active = 1)
        {
            int id = new TaskBL().Save(new TaskInfo { Id = -1, AccountId = 1, TaskName = "T", Position = position, Active = active,
                FromDate = DateTime.Today.AddDays(-1), ToDate = DateTime.Today.AddDays(days) }).Value;
            return id;
        }

        static int Bank(int task, string type, int required, params string[] answers)
        {
            int bank = new TaskBL().SaveTaskBank(new TaskInfo { TaskId = task, BankContent = "Q", ControllType = type, Required = required }).Value;
            foreach (string a in answers) TaskBL.InsertTaskAnswer(new TaskInfo { BankId = bank, AnsContent = a, AnsMark = 1 });
            return bank;
        }

        static int Employee(string position, int account = 1)
        {
            return new EmployeeBL().Insert(new Employee { EmployeeCode = "E" + Site.Uid(), EmployeeName = "E", Position = position, AccountId = account });
        }

        [Fact]
        public void SurveysOfAnEmployeeAreActiveOfHisAccountPositionAndDates()
        {
            LogicTierBaseTests.FreshDatabase();
            // A PC matches his own position, a "Sup; PC" list and "ALL". Sup only, expired and
            // inactive surveys are left out.
            int open = Survey(), many = Survey("Sup; PC"), all = Survey("ALL");
            Survey("Sup"); Survey(days: -1); Survey(active: 0);
            int pc = Employee("PC"), stranger = Employee("PC", 2);
            // Surveys are returned newest id first.
            Assert.Equal(new[] { all, many, open }, TaskBL.getTask(null, pc, null, null, null, null).Select(t => t.Id.Value));
            Assert.Empty(TaskBL.getTask(null, stranger, null, null, null, null));
            // By account, all six are returned whatever their dates or Active flag.
            Assert.Equal(6, TaskBL.getTask(null, null, 1, null, null, null).Count);
            Assert.Empty(TaskBL.getByEmployee(stranger, open));
        }

        [Fact]
        public void QuestionImageNullKeepsEmptyClears()
        {
            LogicTierBaseTests.FreshDatabase();
            int bank = new TaskBL().SaveTaskBank(new TaskInfo { TaskId = Survey(), BankContent = "Q", ControllType = "cklist", Required = 1, BankPath = "/a.png" }).Value;
            // A null BankPath keeps the stored image, while an empty BankPath clears it to NULL.
            new TaskBL().SaveTaskBank(new TaskInfo { Id = bank, BankContent = "Q2", ControllType = "ckbox", Required = 0, BankPath = null });
            Assert.Equal("Q2|ckbox|0|/a.png", SqlHelper.Scalar("SELECT BankContent || '|' || ControllType || '|' || Required || '|' || BankPath FROM TaskBank WHERE Id = @p0", bank));
            new TaskBL().SaveTaskBank(new TaskInfo { Id = bank, BankPath = "" });
            Assert.Null(SqlHelper.Scalar("SELECT BankPath FROM TaskBank WHERE Id = @p0", bank));
            // An unknown id returns 0.
            Assert.Equal((int?)0, new TaskBL().SaveTaskBank(new TaskInfo { Id = 999, BankContent = "x" }));
        }

        [Fact]
        public void AnswerImageEmptyKeepsTheStoredOne()
        {
            LogicTierBaseTests.FreshDatabase();
            int bank = Bank(Survey(), "cklist", 1);
            int ans = TaskBL.InsertTaskAnswer(new TaskInfo { BankId = bank, AnsContent = "A", AnsMark = 1, AnsPath = "/a.png" });
            var table = new DataTable { Columns = { { "Id", typeof(int) }, { "BankId", typeof(int) }, { "AnsContent", typeof(string) }, { "AnsMark", typeof(int) }, { "AnsPath", typeof(string) } } };
            // For answers an empty AnsPath keeps the stored path, unlike the question image.
            table.Rows.Add(ans, bank, "B", 1, "");
            Assert.Equal(1, TaskBL.SaveTaskAnswer(table));
            Assert.Equal("B|/a.png", SqlHelper.Scalar("SELECT AnsContent || '|' || AnsPath FROM TaskAnswer WHERE Id = @p0", ans));
        }

        [Fact]
        public void CountAnsAndTheFinishRule()
        {
            LogicTierBaseTests.FreshDatabase();
            int task = Survey(), one = Bank(task, "cklist", 1, "A", "B"), many = Bank(task, "ckbox", 1, "X", "Y"), free = Bank(task, "ckbox", 0, "Z");
            int[] a = TaskBL.getAnsContent(one).Select(x => x.AnsId.Value).ToArray(), x2 = TaskBL.getAnsContent(many).Select(x => x.AnsId.Value).ToArray();
            int pc = Employee("PC"), other = Employee("PC");
            TaskBL.updateAns(task, one, a[0], pc);
            // On a cklist question the second answer replaces the first.
            TaskBL.updateAns(task, one, a[1], pc);
            Assert.Equal(a[1] + "", string.Join(",", TaskBL.getAnsPC(task, pc).Select(r => r.AnsId)));
            TaskBL.updateAns(task, many, x2[0], pc);
            // The same ckbox answer given twice is unchecked, so of 2 required questions only 1 is
            // answered.
            TaskBL.updateAns(task, many, x2[0], pc);
            var count = TaskBL.CountAns(task, pc);
            Assert.Equal("2|1", count.Total + "|" + count.TotalFinish);
            // Status -1 lists both PCs, neither finished.
            Assert.Equal(new[] { 0, 0 }, TaskBL.ReportFinish(task, 1, -1).Select(r => r.Finish.Value));

            TaskBL.updateAns(task, many, x2[1], pc);
            Assert.Equal(2, TaskBL.CountAns(task, pc).TotalFinish);
            Assert.Equal(pc, TaskBL.ReportFinish(task, 1, 1).Single().EmployeeId);
            Assert.Equal(other, TaskBL.ReportFinish(task, 1, 0).Single().EmployeeId);
            Assert.Equal(2, TaskBL.ReportFinish(task, 1, null).Count);
            // An account with no employees gives null, not an empty list.
            Assert.Null(TaskBL.ReportFinish(task, 2, null));

            TaskBL.DeleteNoFish(task, pc);
            // After DeleteNoFish for pc, no one is finished and the result is null.
            Assert.Null(TaskBL.ReportFinish(task, 1, 1));
        }

        [Fact]
        public void ReportCountsTheFinishedAnswers()
        {
            LogicTierBaseTests.FreshDatabase();
            int task = Survey(), bank = Bank(task, "radio", 1, "A", "B"), free = Bank(task, "ckbox", 0, "C");
            int[] a = TaskBL.getAnsContent(bank).Select(x => x.AnsId.Value).ToArray();
            Assert.Equal(0, TaskBL.Report(task).Rows.Count);
            var table = new DataTable { Columns = { { "TaskId", typeof(string) }, { "BankId", typeof(int) }, { "AnsId", typeof(int) }, { "ResultTime", typeof(int) } } };
            table.Rows.Add(task.ToString(), bank, a[1], 1);
            // The two report rows for B give its count of 2, while NumOfEmp counts the one
            // finished employee.
            table.Rows.Add(task.ToString(), bank, a[1], 1);
            TaskBL.InsertReport(table);
            TaskBL.updateAns(task, bank, a[1], Employee("PC"));
            // This employee skipped the required question, so he is not counted.
            TaskBL.updateAns(task, free, TaskBL.getAnsContent(free)[0].AnsId.Value, Employee("PC")); // part-way: not counted
            DataTable report = TaskBL.Report(task);
            Assert.Equal(typeof(int), report.Columns[3].DataType);
            // Answers with no count still appear, with 0.
            Assert.Equal("A:0:1,B:2:1,C:0:1", string.Join(",", report.AsEnumerable().Select(r => r["AnsContent"] + ":" + r.Field<int>(3) + ":" + r["NumOfEmp"])));
        }
    }
}
