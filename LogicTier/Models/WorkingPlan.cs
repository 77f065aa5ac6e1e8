using System;

namespace LogicTier.Models
{
    /// <summary>A day of an employee's working plan, with the pending change request's shift (NewShift).</summary>
    public class WorkingPlan
    {
        public int? EmployeeId { get; set; }
        public DateTime? WorkingDate { get; set; }
        public string ShiftType { get; set; }
        public int? ShiftId { get; set; }
        public int? ShopId { get; set; }
        /// <summary>Who confirmed the change (the day's requests get it).</summary>
        public int? confirmBy { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public string NewShift { get; set; }
    }
}
