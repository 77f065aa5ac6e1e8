using System;
using System.Data;
using System.Linq;
using LogicTier.Controllers;
using LogicTier.Helper;
using Xunit;

namespace Tests
{
    /// <summary>The rules the testing pages rest on, on a fresh database: attempts, results, places, assessments and the
    /// customers' reports.</summary>
    public class TestingRulesTests
    {
        /// <summary>
        /// Every helper returns the new row's id, so later inserts and assertions can refer to it.
        /// </summary>
        static int Insert(string sql, params object[] args) => (int)SqlHelper.Insert(sql, args);

        /// <summary>
        /// The user name is the code in lower case, which is why the reports below are called with
        /// "cus" for the employee coded "CUS". Account 3 is the default for every row in this file.
        /// </summary>
        static int Employee(string code, string position, int? parentId = null, int accountId = 3, int? shopId = null) =>
            Insert("INSERT INTO Employee (EmployeeCode, EmployeeName, Position, ParentId, UserName, AccountId, ShopId) VALUES (@p0, @p0, @p1, @p2, lower(@p0), @p3, @p4)",
                code, position, parentId, accountId, shopId);

        /// <summary>A course with a question per right answer given, an exam of it in the days from..to of 2025-03 and its id.</summary>
        static int Exam(string rightAnswers, int from = 1, int to = 5, int questions = 3, string courseType = "Manner")
        {
            // The course name "Course " plus the answers is what the attempt rows and the
            // evaluation detail are checked against.
            int course = Insert("INSERT INTO Lessons (CourseType, AccountId, CourseName) VALUES (@p0, 3, @p1)", courseType, "Course " + rightAnswers);
            // One question per character, whose right answer is that character. For example,
            // "ABCDA" gives five questions.
            foreach (char right in rightAnswers)
                Insert("INSERT INTO TrainingQuestions (CourseId, QuestionName, ansA, ansB, ansTrue) VALUES (@p0, 'Q', 'a', 'b', @p1)", course, right.ToString());
            // The exam ends at 23:00 of its last day, so that day is inside it. Timer 10 is
            // checked in the attempt rows.
            return Insert("INSERT INTO TrainingExam (CourseId, FromDate, ToDate, NoQuestion, Timer) VALUES (@p0, @p1, @p2, @p3, 10)",
                course, new DateTime(2025, 3, from), new DateTime(2025, 3, to, 23, 0, 0), questions);
        }

        /// <summary>
        /// The placement row's id. This row later holds Finish, NoCorrect, Percent and the
        /// assessments.
        /// </summary>
        static int Place(int exam, int employee) => Insert("INSERT INTO TrainingCourses (ExamId, EmployeeId) VALUES (@p0, @p1)", exam, employee);

        static int CourseOf(int exam) => Convert.ToInt32(SqlHelper.Scalar("SELECT CourseId FROM TrainingExam WHERE Id = @p0", exam));

        /// <summary>Logs the attempt's questions as OnlineTesting does; their LogIds.</summary>
        static int[] Log(DataTable questions, int employee) =>
            questions.Rows.Cast<DataRow>().Select(r => new TrainingCoursesBL().TrainingLogSave(-1, employee, Convert.ToInt32(r["Id"]), Convert.ToInt32(r["Finish"]),
                Convert.ToInt32(r["QuestionId"]), null, Convert.ToString(r["ansKey"]), DateTime.Now)).ToArray();

        [Fact]
        public void AnAttemptDrawsTheExamsNumberOfQuestionsAndTheNextAttemptFollowsTheLog()
        {
            // A fresh database keeps ids predictable. The april exam below depends on the first
            // course getting id 1.
            LogicTierBaseTests.FreshDatabase();
            // The course has five questions but the exam asks three, so the draw is a subset.
            int pc = Employee("PC1", "PC"), other = Employee("PC2", "PC"), exam = Exam("ABCDA", questions: 3);
            var bl = new TrainingCoursesBL();
            DataTable first = bl.getTbQuestion(exam, pc, null);
            Assert.Equal(3, first.Rows.Count);
            // Every row says attempt 1, and its Id column holds the course id, not the exam id.
            Assert.All(first.Rows.Cast<DataRow>(), r => Assert.Equal("1|" + CourseOf(exam) + "|Course ABCDA|10", r["Finish"] + "|" + r["Id"] + "|" + r["CourseName"] + "|" + r["Timer"]));
            // No question is drawn twice.
            Assert.Equal(3, first.Rows.Cast<DataRow>().Select(r => r["QuestionId"]).Distinct().Count());
            // ansKey carries the right answer of each drawn question.
            Assert.All(first.Rows.Cast<DataRow>(), r => Assert.Equal(SqlHelper.Scalar("SELECT ansTrue FROM TrainingQuestions WHERE QuestionId = @p0", r["QuestionId"]), r["ansKey"]));

            int[] logs = Log(first, pc);
            // The log of attempt 1 comes back in logging order, with the same questions as the
            // draw.
            DataTable logged = bl.getLogQuestion(exam, pc, 1);
            Assert.Equal(logs.Select(l => (long)l), logged.Rows.Cast<DataRow>().Select(r => (long)r["LogId"]));
            Assert.Equal(first.Rows.Cast<DataRow>().Select(r => r["QuestionId"]), logged.Rows.Cast<DataRow>().Select(r => r["QuestionId"]));
            // Once attempt 1 is logged, the next draw for that employee is attempt 2.
            Assert.Equal(2L, bl.getTbQuestion(exam, pc, null).Rows[0]["Finish"]);
            // Attempts are counted per employee, so another employee still starts at 1.
            Assert.Equal(1L, bl.getTbQuestion(exam, other, null).Rows[0]["Finish"]);
            Assert.Empty(bl.getLogQuestion(exam, pc, 2).Rows);
            // A course with fewer questions than the exam asks yields all it has: 2, not 5.
            Assert.Equal(2, bl.getTbQuestion(Exam("AB", questions: 5), pc, null).Rows.Count);
        }

        [Fact]
        public void TheRightAnswersOfAnAttemptMakeItsResultAndNoneSavesNothing()
        {
            LogicTierBaseTests.FreshDatabase();
            int pc = Employee("PC1", "PC"), exam = Exam("ABCA", questions: 4), course = CourseOf(exam);
            // Without a placement, UpdateTraining finds no row, as the last assertion shows.
            Place(exam, pc);
            var bl = new TrainingCoursesBL();
            DataTable questions = bl.getTbQuestion(exam, pc, null);
            int[] logs = Log(questions, pc);
            Assert.Equal(0, bl.CountAnsTrue(pc, course, 1).countTrue);
            // A result with no right answers saves nothing, so Finish keeps its starting 0.
            Assert.Null(bl.UpdateTraining(exam, pc, 1, 0, 0));
            Assert.Equal(0L, SqlHelper.Scalar("SELECT Finish FROM TrainingCourses WHERE ExamId = @p0", exam));

            for (int i = 0; i < logs.Length; i++)
            {
                string right = Convert.ToString(questions.Rows[i]["ansKey"]);
                // A wrong answer, the right one in lower case with a leading space, then exact
                // answers. The count of 3 shows the space and case are ignored.
                Assert.Equal(1, bl.UpdateAnsKey(0, logs[i], i == 0 ? "F" : i == 1 ? " " + right.ToLower() : right));
            }
            // A first argument of -1 matches no row and updates nothing.
            Assert.Equal(0, bl.UpdateAnsKey(-1, logs[0], "A"));
            Assert.Equal(3, bl.CountAnsTrue(pc, course, 1).countTrue);
            // Answers count only for the attempt they were logged under.
            Assert.Equal(0, bl.CountAnsTrue(pc, course, 2).countTrue);
            // Three right of four gives 3 / 4.0 * 100 = 75, stored as "75.0".
            Assert.Equal(1, bl.UpdateTraining(exam, pc, 1, 3, 3 / 4.0 * 100));
            Assert.Equal("1|3|75.0", SqlHelper.Scalar("SELECT Finish || '|' || NoCorrect || '|' || Percent FROM TrainingCourses WHERE ExamId = @p0", exam));
            Assert.Null(bl.UpdateTraining(exam, Employee("PC2", "PC"), 1, 2, 50));
        }

        [Fact]
        public void PlacesByEmployeeAndTypeOrBySupervisorAndTheirAssessmentByType()
        {
            LogicTierBaseTests.FreshDatabase();
            // Each PC has a different supervisor, so a supervisor sees only their own PC's
            // placements.
            int sup = Employee("SUP1", "Sup"), pc = Employee("PC1", "PC", sup), other = Employee("PC2", "PC", Employee("SUP2", "Sup"));
            int manner = Exam("A", 1, 2), later = Exam("B", 10, 12), lesson = Exam("C", 3, 4, courseType: "Other");
            int p1 = Place(manner, pc), p2 = Place(later, pc), p3 = Place(lesson, pc); Place(manner, other);
            var bl = new TrainingCoursesBL();
            // Only Manner exams are listed, with the later start first.
            Assert.Equal(new[] { later, manner }, bl.getSchedule(pc, null, null, "Manner").Select(p => p.ExamId.Value));
            Assert.Equal(3, bl.getSchedule(pc, null, null, null).Count);
            // Ordered by exam start, latest first: days 10, 3, 1. The other supervisor's PC is
            // left out.
            Assert.Equal(new[] { p2, p3, p1 }, bl.getByParent(sup, null, null).Select(p => p.Id));
            Assert.Equal(new[] { p1 }, bl.getByParent(sup, manner, null).Select(p => p.Id));

            Assert.Equal(1, bl.Assessment(p1, 4, sup, "Knowledge"));
            Assert.Equal(1, bl.Assessment(p1, 2, sup, "Manner"));
            // A type other than Knowledge or Manner changes nothing.
            Assert.Equal(0, bl.Assessment(p2, 5, sup, "Other"));
            Assert.Equal(0, bl.Assessment(-1, 5, sup, "Manner"));
            var place = bl.getByParent(sup, manner, null).Single();
            // Each assessment stores its own score and assessor, side by side.
            Assert.Equal("4 " + sup + " 2 " + sup, place.Knowledge + " " + place.KnowledgeBy + " " + place.Manner + " " + place.MannerBy);
            Assert.Null(bl.getByParent(sup, later, null).Single().Knowledge);
        }

        [Fact]
        public void CustomerReportsHoldTheAccountsPCsOfTheMonthFilteredByAreaRegionsAndDealers()
        {
            LogicTierBaseTests.FreshDatabase();
            int dealer = Insert("INSERT INTO ObjectData (ObjectName, AccountId) VALUES ('D1', 3)");
            int north = Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Area, Region) VALUES ('S1', 'Shop 1', 3, @p0, 'A1', 'North')", dealer);
            // This shop has no dealer, so any dealer filter drops its PC.
            int south = Insert("INSERT INTO Outlet (ShopCode, ShopName, AccountId, ObjectId, Area, Region) VALUES ('S2', 'Shop 2', 3, NULL, 'A2', 'South')");
            Employee("CUS", "CUSTOMER");
            // The stranger works at a listed shop but in account 1, so the account 3 customer
            // never sees them.
            int pc1 = Employee("PC1", "PC", null, 3, north), pc2 = Employee("PC2", "PC", null, 3, south), stranger = Employee("PC3", "PC", null, 1, north);
            // The april exam reuses course 1, the course of the march exam.
            int march = Exam("AB", 25, 31), april = Insert("INSERT INTO TrainingExam (CourseId, FromDate, ToDate, NoQuestion, Timer) VALUES (1, '2025-04-02', '2025-04-03', 2, 5)");
            int p1 = Place(march, pc1); Place(march, pc2); Place(april, pc1); Place(march, stranger);
            SqlHelper.Execute("UPDATE TrainingCourses SET NoCorrect = 2, Percent = 100, Knowledge = 4, Manner = 3 WHERE Id = @p0", p1);
            var bl = new SaleOutBL();

            Func<DataTable, string> codes = t => string.Join(",", t.Rows.Cast<DataRow>().Select(r => r["EmployeeCode"]));
            // Both of the account's PCs placed in March appear. The stranger does not.
            Assert.Equal("PC1,PC2", codes(bl.customer_exportOnlinetest("cus", 2025, 3, null, null, null)));
            Assert.Equal("PC1", codes(bl.customer_exportOnlinetest("cus", 2025, 4, null, null, null)));
            Assert.Empty(bl.customer_exportOnlinetest("cus", 2025, 5, null, null, null).Rows);
            Assert.Equal("PC2", codes(bl.customer_exportOnlinetest("cus", 2025, 3, "A2", null, null)));
            Assert.Equal("PC1,PC2", codes(bl.customer_exportOnlinetest("cus", 2025, 3, null, "South,North", null)));
            // Dealer ids are a list; the unknown 99 matches nothing and does no harm.
            Assert.Equal("PC1", codes(bl.customer_exportOnlinetest("cus", 2025, 3, null, "North", dealer + ",99")));
            Assert.Empty(bl.customer_exportOnlinetest("cus", 2025, 3, null, "South", dealer.ToString()).Rows);

            DataTable evaluation = bl.customer_getEvaluation("cus", 2025, 3, null);
            Assert.Equal("EmployeeId,EmployeeCode", evaluation.Columns[0].ColumnName + "," + evaluation.Columns[1].ColumnName);
            // After the id, code, name, shop and region, the row ends with the NoCorrect, Percent,
            // Knowledge and Manner set by the update above.
            Assert.Equal(pc1 + "|PC1|PC1|Shop 1|North|1|1|2|100|4|3", string.Join("|", evaluation.Rows[0].ItemArray));
            Assert.Equal("PC2", codes(bl.customer_getEvaluation("cus", 2025, 3, "South")));

            DataTable detail = bl.customer_exportEvaluation("cus", pc1, 2025, 3, null, null, null);
            Assert.Equal("PC1|Course AB|2", detail.Rows.Cast<DataRow>().Select(r => r["EmployeeName"] + "|" + r["CourseName"] + "|" + r["NoCorrect"]).Single());
            Assert.Empty(bl.customer_exportEvaluation("cus", pc1, 2025, 3, null, "South", null).Rows);
            // An employee outside the customer's account gives no detail even when asked for by
            // id.
            Assert.Empty(bl.customer_exportEvaluation("cus", stranger, 2025, 3, null, null, null).Rows);
        }
    }
}
