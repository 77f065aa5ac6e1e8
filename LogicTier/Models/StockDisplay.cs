/*
 * Carries a display count of a model at a shop on a report date, together with the employee, shop,
 * account, region and city it is reported under and a block status. Every field is nullable, so a
 * partly filled row keeps its gaps as null.
 */
using System;

namespace LogicTier.Models
{
    /// <summary>A display count of a shop, a model and a day.</summary>
    public class StockDisplay
    {
        public long? Id { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int? ShopId { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public string Account { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public DateTime? ReportDate { get; set; }
        public string Product { get; set; }
        public string Model { get; set; }
        public int? Display { get; set; }
        public int? BlockStatus { get; set; }
    }
}
