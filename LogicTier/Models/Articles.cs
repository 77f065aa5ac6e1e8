using System;

namespace LogicTier.Models
{
    /// <summary>A notice, news item, event or forum post (ArticleType); Position and Region are ';'-joined codes.</summary>
    public class Articles
    {
        public int Id { get; set; }
        public string ArticleName { get; set; }
        public string ArticleType { get; set; }
        public string ArticleContent { get; set; }
        public DateTime? DatePost { get; set; }
        public string Position { get; set; }
        public string Region { get; set; }
        public int? StatusId { get; set; }
        public string StatusName { get; set; }
        public string FilePath { get; set; }
        public string ImagePath { get; set; }
        public int? EmployeeId { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
