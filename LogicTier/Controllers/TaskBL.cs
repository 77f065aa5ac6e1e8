using System;
using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>Surveys: their questions (banks) and answer choices, the employees' answers and the reports on them.</summary>
    public class TaskBL
    {
        /// <summary>The survey t is for the position of the employee e (Position "ALL", or one of its ';'-joined codes).</summary>
        private const string forPosition = @"(upper(replace(t.Position, ' ', '')) = 'ALL'
            OR ';' || upper(replace(t.Position, ' ', '')) || ';' LIKE '%;' || upper(e.Position) || ';%')";

        /// <summary>SQL true when the employee (column employee) has answered every required question of the survey (column task).</summary>
        private static string AnsweredRequired(string task, string employee)
        {
            // True when no required question of the survey lacks an answer by the employee. With
            // no required questions it is always true.
            return "NOT EXISTS (SELECT 1 FROM TaskBank q WHERE q.TaskId = " + task + " AND q.Required = 1 AND NOT EXISTS (SELECT 1 FROM TaskResult y WHERE y.BankId = q.Id AND y.EmployeeId = " + employee + "))";
        }

        /// <summary>The surveys assigned to the employee @p1: active, of his account and position, today within their dates.</summary>
        private const string assigned = @"EXISTS (SELECT 1 FROM Employee e WHERE e.EmployeeId = @p1 AND e.Deleted = 0 AND t.Active = 1
            AND t.AccountId = e.AccountId AND " + forPosition + @"
            AND date('now', 'localtime') BETWEEN date(t.FromDate) AND date(t.ToDate))";

        /// <summary>Every survey, latest first.</summary>
        public static List<TaskInfo> getTask()
        {
            // Every filter is null.
            return getTask(null, null, null, null, null, null);
        }

        /// <summary>Surveys; each null argument is no filter. employeeId: only the surveys assigned to that employee.</summary>
        public static List<TaskInfo> getTask(int? id, int? employeeId, int? accountId, string region, string position, string taskType)
        {
            // @p1 is read inside assigned, which matches positions with spaces removed and both
            // sides wrapped in ';'. An employee of position PC therefore gets a survey with
            // Position "SUP; PC" but not "PCX". "Today" is the database's local date. The position
            // filter here compares the whole stored text instead.
            return SqlHelper.Query<TaskInfo>(@"SELECT t.*, t.Id AS TaskId FROM Task t
                WHERE (@p0 IS NULL OR t.Id = @p0) AND (@p1 IS NULL OR " + assigned + @")
                  AND (@p2 IS NULL OR t.AccountId = @p2) AND (@p3 IS NULL OR t.Region = @p3)
                  AND (@p4 IS NULL OR t.Position = @p4) AND (@p5 IS NULL OR t.TaskType = @p5)
                ORDER BY t.Id DESC", id, employeeId, accountId, CodeHelper.Blank(region), CodeHelper.Blank(position), CodeHelper.Blank(taskType));
        }

        /// <summary>Removes a survey with its questions, answer choices, answers and report rows.</summary>
        public static int Delete(int id)
        {
            // TaskAnswer goes first because its rows are found through TaskBank, which is deleted
            // later.
            return SqlHelper.Execute(@"DELETE FROM TaskAnswer WHERE BankId IN (SELECT Id FROM TaskBank WHERE TaskId = @p0);
                DELETE FROM TaskResult WHERE TaskId = @p0; DELETE FROM TaskReport WHERE TaskId = @p0;
                DELETE FROM TaskBank WHERE TaskId = @p0; DELETE FROM Task WHERE Id = @p0", id);
        }

        /// <summary>Adds a survey (Id null or ≤ 0) or updates it; returns its id.</summary>
        public int? Save(TaskInfo t)
        {
            // Active defaults to 1 when null.
            if (t.Id == null || t.Id <= 0)
                return (int)SqlHelper.Insert(@"INSERT INTO Task (AccountId, AccountName, Region, Position, Category, TaskName, TaskType, FromDate, ToDate, Active)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, COALESCE(@p9, 1))",
                    t.AccountId, t.AccountName, t.Region, t.Position, t.Category, t.TaskName, t.TaskType, t.FromDate, t.ToDate, t.Active);
            // A null field keeps the stored value, so no field can be cleared here. The id is
            // returned even when no row matched.
            SqlHelper.Execute(@"UPDATE Task SET AccountId = COALESCE(@p1, AccountId), AccountName = COALESCE(@p2, AccountName),
                    Region = COALESCE(@p3, Region), Position = COALESCE(@p4, Position), Category = COALESCE(@p5, Category),
                    TaskName = COALESCE(@p6, TaskName), TaskType = COALESCE(@p7, TaskType), FromDate = COALESCE(@p8, FromDate),
                    ToDate = COALESCE(@p9, ToDate), Active = COALESCE(@p10, Active)
                WHERE Id = @p0", t.Id, t.AccountId, t.AccountName, t.Region, t.Position, t.Category, t.TaskName, t.TaskType, t.FromDate, t.ToDate, t.Active);
            return t.Id;
        }

        /// <summary>Adds a question (Id null or ≤ 0) or updates one; BankPath null keeps the image, "" removes it. Returns its id (0: none updated).</summary>
        public int? SaveTaskBank(TaskInfo b)
        {
            // Required defaults to 0, and an empty BankPath is stored as null.
            if (b.Id == null || b.Id <= 0)
                return (int)SqlHelper.Insert(@"INSERT INTO TaskBank (TaskId, BankContent, BankType, ControllType, Required, BankIndex, BankPath)
                    VALUES (@p0, @p1, @p2, @p3, COALESCE(@p4, 0), @p5, NULLIF(@p6, ''))",
                    b.TaskId, b.BankContent, b.BankType, b.ControllType, b.Required, b.BankIndex, b.BankPath);
            // BankPath has three states: null keeps it, "" clears it, and other text replaces it.
            // TaskId, BankType and BankIndex are not changed here.
            int n = SqlHelper.Execute(@"UPDATE TaskBank SET BankContent = COALESCE(@p1, BankContent), ControllType = COALESCE(@p2, ControllType),
                    Required = COALESCE(@p3, Required), BankPath = CASE WHEN @p4 IS NULL THEN BankPath ELSE NULLIF(@p4, '') END
                WHERE Id = @p0", b.Id, b.BankContent, b.ControllType, b.Required, b.BankPath);
            return n > 0 ? b.Id : 0;
        }

        /// <summary>Adds an answer choice to a question; returns its id.</summary>
        public static int InsertTaskAnswer(TaskInfo a)
        {
            return (int)SqlHelper.Insert("INSERT INTO TaskAnswer (BankId, AnsContent, AnsMark, AnsPath) VALUES (@p0, @p1, @p2, @p3)",
                a.BankId, a.AnsContent, a.AnsMark, a.AnsPath);
        }

        /// <summary>Saves the answer choices of the rows (Id, BankId, AnsContent, AnsMark, AnsPath): Id ≤ 0 adds one, else updates it
        /// (an empty AnsPath keeps the stored one). Returns the rows saved.</summary>
        public static int SaveTaskAnswer(DataTable dt)
        {
            int n = 0;
            foreach (DataRow r in dt.Rows)
            {
                // A null Id counts as 0 and adds a row.
                int id = r["Id"] == DBNull.Value ? 0 : Convert.ToInt32(r["Id"]);
                // The AnsPath column is optional; a null value and a missing column both keep the
                // stored path.
                object path = dt.Columns.Contains("AnsPath") && r["AnsPath"] != DBNull.Value ? r["AnsPath"] : null;
                // An insert counts 1 when a positive id comes back. An update always overwrites
                // AnsContent, even with null, but keeps the stored AnsMark when it is null.
                // Matching BankId as well leaves a choice of another question unchanged.
                if (id <= 0)
                    n += InsertTaskAnswer(new TaskInfo { BankId = Convert.ToInt32(r["BankId"]), AnsContent = Convert.ToString(r["AnsContent"]),
                        AnsMark = r["AnsMark"] == DBNull.Value ? (int?)null : Convert.ToInt32(r["AnsMark"]), AnsPath = (string)path }) > 0 ? 1 : 0;
                else
                    n += SqlHelper.Execute(@"UPDATE TaskAnswer SET AnsContent = @p2, AnsMark = COALESCE(@p3, AnsMark), AnsPath = COALESCE(NULLIF(@p4, ''), AnsPath)
                        WHERE Id = @p0 AND BankId = @p1", id, r["BankId"], r["AnsContent"], r["AnsMark"], path);
            }
            return n;
        }

        /// <summary>The questions of a survey, in order, with the survey's name (BankId = Id).</summary>
        public static List<TaskInfo> getTaskBanks(int taskId)
        {
            return SqlHelper.Query<TaskInfo>(@"SELECT b.*, b.Id AS BankId, t.TaskName FROM TaskBank b JOIN Task t ON t.Id = b.TaskId
                WHERE b.TaskId = @p0 ORDER BY b.BankIndex, b.Id", taskId);
        }

        /// <summary>The answer choices of a question with the question's fields (Id = the answer's id); null when it has none.</summary>
        public static List<TaskInfo> getTaskAnswers(int bankId)
        {
            // This returns null, not an empty list, when the question has no choices, so callers
            // must check for it.
            var list = SqlHelper.Query<TaskInfo>(@"SELECT a.Id, a.Id AS AnsId, a.BankId, a.AnsContent, a.AnsMark, a.AnsPath, b.TaskId,
                    b.BankContent, b.ControllType, b.Required, b.BankPath
                FROM TaskAnswer a JOIN TaskBank b ON b.Id = a.BankId WHERE a.BankId = @p0 ORDER BY a.Id", bankId);
            return list.Count > 0 ? list : null;
        }

        /// <summary>The employees the survey is for (its account and position), with Finish 1 when they answered it and every
        /// required question, else 0. Finish null or -1: all of them, else those with that Finish. Null when there are none.</summary>
        public static List<TaskInfo> ReportFinish(int? TaskId, int? AccountId, int? Finish)
        {
            // The outer SELECT lets Finish be filtered by its alias. Finish needs at least one
            // answer besides every required one, so a survey without required questions counts as
            // finished after any answer. A null TaskId matches no survey and gives null.
            var list = SqlHelper.Query<TaskInfo>(@"SELECT * FROM (
                SELECT t.Id AS TaskId, t.TaskName, t.FromDate, t.ToDate, o.Region, o.ShopName, p.EmployeeName AS SupName,
                    e.EmployeeId, e.EmployeeCode, e.EmployeeName,
                    (SELECT MAX(r.ResultDate) FROM TaskResult r WHERE r.TaskId = t.Id AND r.EmployeeId = e.EmployeeId) AS SurveyDate,
                    CASE WHEN EXISTS (SELECT 1 FROM TaskResult r WHERE r.TaskId = t.Id AND r.EmployeeId = e.EmployeeId)
                          AND " + AnsweredRequired("t.Id", "e.EmployeeId") + @"
                        THEN 1 ELSE 0 END AS Finish
                FROM Task t JOIN Employee e ON e.AccountId = t.AccountId AND e.Deleted = 0 AND " + forPosition + @"
                    LEFT JOIN Outlet o ON o.ShopId = e.ShopId LEFT JOIN Employee p ON p.EmployeeId = e.ParentId
                WHERE t.Id = @p0 AND (@p1 IS NULL OR t.AccountId = @p1))
                WHERE @p2 IS NULL OR @p2 = -1 OR Finish = @p2
                ORDER BY Region, ShopName, EmployeeCode", TaskId, AccountId, Finish);
            return list.Count > 0 ? list : null;
        }

        /// <summary>The answer counts of a survey: BankId, ControllType, AnsContent, Number (times chosen, Int32), BankContent,
        /// NumOfEmp (employees who finished it: answered every required question, as ReportFinish); no rows while no one has finished it.</summary>
        public static DataTable Report(int? taskId)
        {
            // Number sums the ResultTime of TaskReport rows, not TaskResult rows. NumOfEmp is the
            // same on every row. Questions without answer choices do not appear, since the join is
            // inner.
            DataTable data = SqlHelper.Table(@"SELECT b.Id AS BankId, b.ControllType, a.AnsContent,
                    COALESCE((SELECT SUM(r.ResultTime) FROM TaskReport r WHERE r.TaskId = b.TaskId AND r.AnsId = a.Id), 0) AS Number,
                    b.BankContent, (SELECT COUNT(DISTINCT x.EmployeeId) FROM TaskResult x WHERE x.TaskId = b.TaskId
                        AND " + AnsweredRequired("b.TaskId", "x.EmployeeId") + @") AS NumOfEmp
                FROM TaskBank b JOIN TaskAnswer a ON a.BankId = b.Id
                WHERE b.TaskId = @p0 AND EXISTS (SELECT 1 FROM TaskReport r WHERE r.TaskId = @p0)
                  AND EXISTS (SELECT 1 FROM TaskResult x WHERE x.TaskId = @p0 AND " + AnsweredRequired("@p0", "x.EmployeeId") + @")
                ORDER BY b.BankIndex, b.Id, a.Id", taskId);
            // Copying into typed columns makes Number and NumOfEmp Int32 whatever numeric type the
            // query yields. A value beyond Int32 throws OverflowException.
            var table = new DataTable("Report");
            table.Columns.Add("BankId", typeof(int));
            table.Columns.Add("ControllType", typeof(string));
            table.Columns.Add("AnsContent", typeof(string));
            table.Columns.Add("Number", typeof(int));
            table.Columns.Add("BankContent", typeof(string));
            table.Columns.Add("NumOfEmp", typeof(int));
            foreach (DataRow r in data.Rows)
                table.Rows.Add(Convert.ToInt32(r["BankId"]), r["ControllType"], r["AnsContent"], Convert.ToInt32(r["Number"]), r["BankContent"], Convert.ToInt32(r["NumOfEmp"]));
            return table;
        }

        /// <summary>The answer choices of a question (AnsId = Id) with the question's survey and control type; Chosen 1 when the
        /// employee employeeId has chosen it, else 0.</summary>
        public static List<TaskInfo> getAnsContent(int? bankId, int? employeeId = null)
        {
            // EXISTS gives 0 or 1. A null employeeId matches no answer, so every Chosen is 0.
            return SqlHelper.Query<TaskInfo>(@"SELECT a.*, a.Id AS AnsId, b.TaskId, b.ControllType,
                    EXISTS (SELECT 1 FROM TaskResult r WHERE r.BankId = a.BankId AND r.AnsId = a.Id AND r.EmployeeId = @p1) AS Chosen
                FROM TaskAnswer a JOIN TaskBank b ON b.Id = a.BankId
                WHERE a.BankId = @p0 ORDER BY a.Id", bankId, employeeId);
        }

        /// <summary>Stores the answers of a survey (TaskId, EmployeeId, BankId, AnsId, AnsMark, AnsText, ResultTime).</summary>
        public static int Insert(DataTable table)
        {
            // AnsId 0 is stored as null, for answers that name no choice. Each row gets the local
            // time and its own statement.
            int n = 0;
            foreach (DataRow r in table.Rows)
                n += SqlHelper.Execute(@"INSERT INTO TaskResult (TaskId, EmployeeId, BankId, AnsId, AnsMark, AnsText, ResultTime, ResultDate)
                    VALUES (@p0, @p1, @p2, NULLIF(@p3, 0), @p4, @p5, @p6, @p7)",
                    Convert.ToInt32(r["TaskId"]), r["EmployeeId"], r["BankId"], r["AnsId"], r["AnsMark"], r["AnsText"], r["ResultTime"], DateTime.Now);
            return n;
        }

        /// <summary>Adds the answers of a finished survey to its report (TaskId, BankId, AnsId, ResultTime).</summary>
        public static int InsertReport(DataTable table)
        {
            // A null ResultTime counts as 1. AnsId 0 is stored as null, so Report, which matches
            // by choice id, does not count that row.
            int n = 0;
            foreach (DataRow r in table.Rows)
                n += SqlHelper.Execute("INSERT INTO TaskReport (TaskId, BankId, AnsId, ResultTime) VALUES (@p0, @p1, NULLIF(@p2, 0), COALESCE(@p3, 1))",
                    Convert.ToInt32(r["TaskId"]), r["BankId"], r["AnsId"], r["ResultTime"]);
            return n;
        }

        /// <summary>The questions of a survey for an employee, when it is assigned to him; none otherwise.</summary>
        public static List<TaskInfo> getByEmployee(int? employeeId, int taskId)
        {
            // A null employee gives no questions, and the survey must be assigned to him today.
            return SqlHelper.Query<TaskInfo>(@"SELECT b.*, b.Id AS BankId, t.TaskName FROM TaskBank b JOIN Task t ON t.Id = b.TaskId
                WHERE b.TaskId = @p0 AND @p1 IS NOT NULL AND " + assigned + " ORDER BY b.BankIndex, b.Id", taskId, employeeId);
        }

        /// <summary>Records an employee's answer to a question: a check-box question toggles the answer, the others replace it.</summary>
        public static int updateAns(int taskId, int bankId, int ansId, int? employeeId)
        {
            // A check-box question toggles: removing an existing choice ends here with 1,
            // otherwise the choice is added. Any other question first loses all the employee's
            // answers, so only one remains. A question with no control type reads as "" and is not
            // a check box.
            bool checkBox = Convert.ToString(SqlHelper.Scalar("SELECT ControllType FROM TaskBank WHERE Id = @p0", bankId)) == "ckbox";
            if (checkBox && SqlHelper.Execute("DELETE FROM TaskResult WHERE TaskId = @p0 AND BankId = @p1 AND AnsId = @p2 AND EmployeeId = @p3",
                    taskId, bankId, ansId, employeeId) > 0)
                return 1;
            if (!checkBox)
                SqlHelper.Execute("DELETE FROM TaskResult WHERE TaskId = @p0 AND BankId = @p1 AND EmployeeId = @p2", taskId, bankId, employeeId);
            // Selecting from TaskAnswer adds no row when ansId is not a choice of bankId. Adding a
            // choice and clearing a check box both return 1.
            return SqlHelper.Execute(@"INSERT INTO TaskResult (TaskId, EmployeeId, BankId, AnsId, AnsMark, ResultTime, ResultDate)
                SELECT @p0, @p3, a.BankId, a.Id, a.AnsMark, 1, @p4 FROM TaskAnswer a WHERE a.Id = @p2 AND a.BankId = @p1",
                taskId, bankId, ansId, employeeId, DateTime.Now);
        }

        /// <summary>Total: the required questions of the survey; TotalFinish: those the employee answered.</summary>
        public static TaskInfo CountAns(int taskId, int? employeeId)
        {
            // SUM of EXISTS counts the answered required questions. With no required questions,
            // Total is 0 and the SUM over no rows is null.
            return SqlHelper.First<TaskInfo>(@"SELECT COUNT(*) AS Total,
                    SUM(EXISTS (SELECT 1 FROM TaskResult r WHERE r.BankId = b.Id AND r.TaskId = b.TaskId AND r.EmployeeId = @p1)) AS TotalFinish
                FROM TaskBank b WHERE b.TaskId = @p0 AND b.Required = 1", taskId, employeeId);
        }

        /// <summary>Removes the answers an employee gave to a survey he did not finish.</summary>
        public static int DeleteNoFish(int taskId, int? employeeId)
        {
            // This removes every answer the employee gave to the survey and does not check whether
            // he finished. A null employee matches no row.
            return SqlHelper.Execute("DELETE FROM TaskResult WHERE TaskId = @p0 AND EmployeeId = @p1", taskId, employeeId);
        }

        /// <summary>The answers an employee gave to a survey (TaskId, BankId, AnsId).</summary>
        public static List<TaskInfo> getAnsPC(int taskId, int? employeeId)
        {
            return SqlHelper.Query<TaskInfo>(@"SELECT r.TaskId, r.EmployeeId, r.BankId, r.AnsId, r.AnsText FROM TaskResult r
                WHERE r.TaskId = @p0 AND r.EmployeeId = @p1 ORDER BY r.BankId, r.AnsId", taskId, employeeId);
        }
    

        /// <summary>An answer of a task question (its AnsPath); null when there is none.</summary>
        public static TaskInfo getAnswerInfo(int id)
        {
            return SqlHelper.First<TaskInfo>("SELECT AnsPath FROM TaskAnswer WHERE Id = @p0", id);
        }

        /// <summary>Sets the image of an answer.</summary>
        public static int SaveAnswerImage(int id, string filePath)
        {
            return SqlHelper.Execute("UPDATE TaskAnswer SET AnsPath = @p1 WHERE Id = @p0", id, filePath);
        }
    }
}
