using System;

namespace LogicTier.Models
{
    /// <summary>An employee's place in an exam (Id), with the exam (ExamId, dates, NoQuestion, Timer), its course, the
    /// employee, the result of the attempt last finished (Finish, NoCorrect, Percent) and the supervisor's scores.</summary>
    public class TrainingCoursesInfo
    {
        public int Id { get; set; }
        public int? ExamId { get; set; }
        public int? CourseId { get; set; }
        public string CourseName { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? NoQuestion { get; set; }
        public int? Timer { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int? Finish { get; set; }
        public int? NoCorrect { get; set; }
        public double? Percent { get; set; }
        public DateTime? FinishDate { get; set; }
        public int? Knowledge { get; set; }
        public int? KnowledgeBy { get; set; }
        public int? Manner { get; set; }
        public int? MannerBy { get; set; }
    }

    /// <summary>The number of right answers of an attempt.</summary>
    public class CountAnsTrueInfo
    {
        public int countTrue { get; set; }
    }
}
