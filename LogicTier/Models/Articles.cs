using System;

namespace LogicTier.Models
{
    /// <summary>A news, event, forum or notice article (ArticleType "News", "Events", "Forum", "Notify").</summary>
    public class Articles
    {
        public int Id { get; set; }
        public string ArticleName { get; set; }
        public string ArticleType { get; set; }
        public string ArticleContent { get; set; }
        public DateTime? DatePost { get; set; }
        /// <summary>The positions it is for, ';'-joined ("ALL" for everyone).</summary>
        public string Position { get; set; }
        /// <summary>The regions it is for, ';'-joined ("ALL" for everyone).</summary>
        public string Region { get; set; }
        public int? StatusId { get; set; }
        public string StatusName { get; set; }
        /// <summary>The cover image, a path under the web root ("/UploadFiles/...").</summary>
        public string ImagePath { get; set; }
        /// <summary>The attached file, a path under the web root.</summary>
        public string FilePath { get; set; }
    }
}
