namespace LogicTier.Models
{
    /// <summary>A slide of a lesson: an image, a video (IsVideo) or a document (IsDocument) at SlideContent.</summary>
    public class Lesson_bank
    {
        public int? Id { get; set; }
        public long? LessonId { get; set; }
        public string SlideContent { get; set; }
        public bool IsVideo { get; set; }
        public bool IsDocument { get; set; }
        public int SlideIndex { get; set; }
        public int? status { get; set; }
        public int sort { get; set; }
        /// <summary>Paging (getBylessonIdPageWise): the address of a document slide, and the lesson's slide count.</summary>
        public string link { get; set; }
        public int? TotalRows { get; set; }
    }
}
