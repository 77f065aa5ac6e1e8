using System;

namespace LogicTier.Models
{
    /// <summary>A stock count of a PC for a shop, a model and a day.</summary>
    public class Stock
    {
        public long? StockId { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string SupName { get; set; }
        public int? ShopId { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public string Account { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public int? ProductId { get; set; }
        public string Product { get; set; }
        public string Model { get; set; }
        /// <summary>The day of the count (key field "date" of the grids).</summary>
        public DateTime? date { get; set; }
        public int? Quantity { get; set; }
        public int? BlockStatus { get; set; }
        public DateTime? ConfirmDate { get; set; }
    }
}
