using System;

namespace LogicTier.Models
{
    /// <summary>A month's quantity of a dealer (ObjectId) in a region.</summary>
    public class OutletSumTemp
    {
        public int? Id { get; set; }
        public string Region { get; set; }
        public int ObjectId { get; set; }
        public DateTime ActiveDate { get; set; }
        public int qty { get; set; }
    }
}
