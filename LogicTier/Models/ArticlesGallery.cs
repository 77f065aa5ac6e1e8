namespace LogicTier.Models
{
    /// <summary>A slide image of an article.</summary>
    public class ArticlesGallery
    {
        public int Id { get; set; }
        public int? ArticleId { get; set; }
        /// <summary>A path under the web root ("/UploadFiles/Events/Slide/{ArticleId}/{name}").</summary>
        public string ImagePath { get; set; }
        /// <summary>The slide's place in the article's gallery.</summary>
        public int Index { get; set; }
        /// <summary>The slide's caption.</summary>
        public string ImageName { get; set; }
    }
}
