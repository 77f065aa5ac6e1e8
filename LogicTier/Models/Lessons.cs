namespace LogicTier.Models
{
    /// <summary>A training lesson (course) of an account; CourseType "Other" = lessons, "Manner" = testing courses.</summary>
    public class Lessons
    {
        public int Id { get; set; }
        public string CourseType { get; set; }
        public int? AccountId { get; set; }
        public string AccountName { get; set; }
        public string CourseName { get; set; }
        /// <summary>The product category (ProductMaster.Id) and its name.</summary>
        public int? ProductId { get; set; }
        public string ProductName { get; set; }
        public int sort { get; set; }
    }
}
