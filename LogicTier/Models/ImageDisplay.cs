using System;

namespace LogicTier.Models
{
    /// <summary>A display photo of a shop, a model and a day.</summary>
    [Serializable]
    public class ImageDisplay
    {
        public long? Id { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public int? ShopId { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public string Account { get; set; }
        public DateTime? ReportDate { get; set; }
        public string Product { get; set; }
        public string Model { get; set; }
        /// <summary>The photo's URL from the site root.</summary>
        public string PhotoUrl { get; set; }
        public byte[] BinaryImg { get; set; }
        public string Comment { get; set; }
        public bool isExport { get; set; }
        public bool Deleted { get; set; }
    }
}
