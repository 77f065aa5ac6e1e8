/*
 * Holds a question of a course together with up to six answer texts in ansA to ansF and the right
 * answer in ansTrue.
 */
namespace LogicTier.Models
{
    /// <summary>A question of a course's question bank, with the course's name.</summary>
    public class TrainingQuestions
    {
        public int? QuestionId { get; set; }
        public int? CourseId { get; set; }
        public string CourseName { get; set; }
        public string QuestionName { get; set; }
        public string KindOfType { get; set; }
        public string ansA { get; set; }
        public string ansB { get; set; }
        public string ansC { get; set; }
        public string ansD { get; set; }
        public string ansE { get; set; }
        public string ansF { get; set; }
        public string ansTrue { get; set; }
        /// <summary>
        /// numHeight is a plain int, so it is 0 when nothing sets it.
        /// </summary>
        public int numHeight { get; set; }
    }
}
