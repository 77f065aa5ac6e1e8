using System;
using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>The employees' places in the exams, their online tests (the log of each attempt's questions) and the
    /// supervisors' assessments.</summary>
    public class TrainingCoursesBL
    {
        private const string places = @"SELECT c.Id, c.ExamId, x.CourseId, l.CourseName, x.FromDate, x.ToDate, x.NoQuestion, x.Timer,
                    c.EmployeeId, e.EmployeeCode, e.EmployeeName, c.Finish, c.NoCorrect, c.Percent, c.FinishDate,
                    c.Knowledge, c.KnowledgeBy, c.Manner, c.MannerBy
                FROM TrainingCourses c JOIN TrainingExam x ON x.Id = c.ExamId JOIN Lessons l ON l.Id = x.CourseId
                    JOIN Employee e ON e.EmployeeId = c.EmployeeId ";

        /// <summary>The places of an employee (of one exam, of one course, of one course type; null: no filter), latest exam first.</summary>
        public List<TrainingCoursesInfo> getSchedule(int? employeeId, int? examId, int? courseId, string courseType)
        {
            return SqlHelper.Query<TrainingCoursesInfo>(places + @"WHERE c.EmployeeId = @p0 AND (@p1 IS NULL OR c.ExamId = @p1)
                  AND (@p2 IS NULL OR x.CourseId = @p2) AND (@p3 IS NULL OR l.CourseType = @p3)
                ORDER BY x.FromDate DESC, c.Id DESC", employeeId, examId, courseId, CodeHelper.Blank(courseType));
        }

        /// <summary>The places of the PCs whose supervisor is supId (of one exam, of one course; null: no filter).</summary>
        public List<TrainingCoursesInfo> getByParent(int? supId, int? examId, int? courseId)
        {
            return SqlHelper.Query<TrainingCoursesInfo>(places + @"WHERE e.ParentId = @p0 AND e.Deleted = 0
                  AND (@p1 IS NULL OR c.ExamId = @p1) AND (@p2 IS NULL OR x.CourseId = @p2)
                ORDER BY x.FromDate DESC, e.EmployeeName, c.Id", supId, examId, courseId);
        }

        /// <summary>The attempt an employee takes next at a course: one more than the last one logged.</summary>
        private const string nextFinish = "(SELECT COALESCE(MAX(t.Finish), 0) + 1 FROM TrainingLog t WHERE t.EmployeeId = @p1 AND t.CourseId = q.CourseId)";

        /// <summary>A new attempt at the exam: NoQuestion questions of its course (or of courseId) drawn at random, with the
        /// course's name, the exam's Timer, Finish = the employee's next attempt, Id = the course and ansKey = the right answer.</summary>
        public DataTable getTbQuestion(int examId, int? employeeId, int? courseId)
        {
            return SqlHelper.Table(@"SELECT l.CourseName, x.Timer, " + nextFinish + @" AS Finish, q.CourseId AS Id,
                    q.QuestionId, q.QuestionName, q.ansTrue AS ansKey, q.ansA, q.ansB, q.ansC, q.ansD, q.ansE, q.ansF, q.numHeight
                FROM TrainingExam x JOIN TrainingQuestions q ON q.CourseId = COALESCE(@p2, x.CourseId) JOIN Lessons l ON l.Id = q.CourseId
                WHERE x.Id = @p0
                ORDER BY random() LIMIT (SELECT NoQuestion FROM TrainingExam WHERE Id = @p0)", examId, employeeId, courseId);
        }

        /// <summary>The questions of an employee's attempt (finish) at the exam's course as its log holds them, in the same
        /// columns as getTbQuestion, with LogId.</summary>
        public DataTable getLogQuestion(int examId, int? employeeId, int finish)
        {
            return SqlHelper.Table(@"SELECT l.CourseName, x.Timer, t.Finish, t.CourseId AS Id,
                    q.QuestionId, q.QuestionName, t.AnsKey AS ansKey, q.ansA, q.ansB, q.ansC, q.ansD, q.ansE, q.ansF, q.numHeight, t.LogId
                FROM TrainingExam x JOIN TrainingLog t ON t.CourseId = x.CourseId AND t.EmployeeId = @p1 AND t.Finish = @p2
                    JOIN TrainingQuestions q ON q.QuestionId = t.QuestionId JOIN Lessons l ON l.Id = t.CourseId
                WHERE x.Id = @p0
                ORDER BY t.LogId", examId, employeeId, finish);
        }

        /// <summary>Logs a question of an attempt (logId -1: a new row) or sets the answer of a logged one; the row's LogId.</summary>
        public int TrainingLogSave(int logId, int? employeeId, int courseId, int finish, int questionId, string ansChoose, string ansKey, DateTime createdDate)
        {
            if (logId == -1)
                return (int)SqlHelper.Insert(@"INSERT INTO TrainingLog (EmployeeId, CourseId, Finish, QuestionId, AnsChoose, AnsKey, CreatedDate)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", employeeId, courseId, finish, questionId, CodeHelper.Blank(ansChoose), ansKey, createdDate);
            SqlHelper.Execute("UPDATE TrainingLog SET AnsChoose = @p1 WHERE LogId = @p0", logId, CodeHelper.Blank(ansChoose));
            return logId;
        }

        /// <summary>Records the answer given to a logged question (questionId 0: whatever the question); the rows updated.</summary>
        public int UpdateAnsKey(int questionId, int logId, string ansChoose)
        {
            return SqlHelper.Execute("UPDATE TrainingLog SET AnsChoose = @p2 WHERE LogId = @p1 AND (@p0 = 0 OR QuestionId = @p0)",
                questionId, logId, CodeHelper.Blank(ansChoose));
        }

        /// <summary>The right answers of an employee's attempt (finish) at a course.</summary>
        public CountAnsTrueInfo CountAnsTrue(int? employeeId, int courseId, int finish)
        {
            return SqlHelper.First<CountAnsTrueInfo>(@"SELECT COUNT(*) AS countTrue FROM TrainingLog
                WHERE EmployeeId = @p0 AND CourseId = @p1 AND Finish = @p2 AND upper(trim(AnsChoose)) = upper(trim(AnsKey))",
                employeeId, courseId, finish);
        }

        /// <summary>Saves the result of an attempt on the employee's place in the exam; null, saving nothing, when no answer
        /// is right (or he has no place), else the rows updated.</summary>
        public int? UpdateTraining(int examId, int? employeeId, int finish, int countTrue, double percent)
        {
            if (countTrue <= 0)
                return null;
            int count = SqlHelper.Execute(@"UPDATE TrainingCourses SET Finish = @p2, NoCorrect = @p3, Percent = @p4, FinishDate = @p5
                WHERE ExamId = @p0 AND EmployeeId = @p1", examId, employeeId, finish, countTrue, Math.Round(percent, 2), DateTime.Now);
            return count > 0 ? count : (int?)null;
        }

        /// <summary>A supervisor's score of a place: type "Knowledge" or "Manner"; the rows updated (0 for another type).</summary>
        public int? Assessment(int id, int score, int? supId, string type)
        {
            if (type == "Knowledge")
                return SqlHelper.Execute("UPDATE TrainingCourses SET Knowledge = @p1, KnowledgeBy = @p2 WHERE Id = @p0", id, score, supId);
            if (type == "Manner")
                return SqlHelper.Execute("UPDATE TrainingCourses SET Manner = @p1, MannerBy = @p2 WHERE Id = @p0", id, score, supId);
            return 0;
        }
    }
}
