using System;

namespace LogicTier.Models
{
    /// <summary>A report of an outlet issue; IssueId is its state (ObjectId the same, as the state combo's value).</summary>
    public class Issued
    {
        public long Id { get; set; }
        public long? ParentID { get; set; }
        public int ShopId { get; set; }
        public string ShopName { get; set; }
        public int EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public DateTime ReportDate { get; set; }
        public string Product { get; set; }
        public string IssueName { get; set; }
        public int IssueId { get; set; }
        public int? ObjectId { get; set; }
        public string StateName { get; set; }
        public int statusid { get; set; }
        public string StatusName { get; set; }
        public string Note { get; set; }
        public string ImagePath { get; set; }
    }
}
