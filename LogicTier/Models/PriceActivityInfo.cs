using System;

namespace LogicTier.Models
{
    /// <summary>A price-activity document (file) of a brand and/or a dealer; Active 0 = removed from the lists.</summary>
    public class PriceActivityInfo
    {
        public int Id { get; set; }
        public string ActivityName { get; set; }
        public DateTime? ActivityDate { get; set; }
        public string FilePath { get; set; }
        public string FileType { get; set; }
        public int? BrandId { get; set; }
        public string BrandName { get; set; }
        public int? DealerId { get; set; }
        public string DealerName { get; set; }
        public int Active { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
