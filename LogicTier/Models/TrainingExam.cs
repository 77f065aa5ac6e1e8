using System;

namespace LogicTier.Models
{
    /// <summary>An exam of a testing course (CourseId), with the course's name.</summary>
    public class TrainingExam
    {
        public int Id { get; set; }
        public int? CourseId { get; set; }
        public string CourseName { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? NoQuestion { get; set; }
        /// <summary>Minutes to answer the questions.</summary>
        public int? Timer { get; set; }
    }
}
