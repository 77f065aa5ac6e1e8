using System;

namespace LogicTier.Models
{
    /// <summary>A competitor record of a PC at an outlet: a price (reporttype "Price": Type, Model, Quantity = the price)
    /// or a display count (reporttype "Display": Product, Quantity). BlockStatus as Permission.GetBlock.</summary>
    public class Compertitor
    {
        public int? CompertitorId { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public int? ShopId { get; set; }
        public string ShopName { get; set; }
        public string Account { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public DateTime ReportDate { get; set; }
        public string Brand { get; set; }
        public string Product { get; set; }
        public string Model { get; set; }
        public string Type { get; set; }
        public int? Quantity { get; set; }
        public int? BlockStatus { get; set; }
        public bool? Deleted { get; set; }
        public string reporttype { get; set; }
    }
}
