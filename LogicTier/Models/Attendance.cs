using System;

namespace LogicTier.Models
{
    /// <summary>A timesheet card: an employee's check-in and check-out at a shop on a day.</summary>
    public class Attendance
    {
        public long? Id { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int? ShopId { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public DateTime? AttendantDate { get; set; }
        public string ShiftType { get; set; }
        public DateTime? CheckIn { get; set; }
        public DateTime? CheckOut { get; set; }
        public string CommentIn { get; set; }
        public string CommentOut { get; set; }
        /// <summary>A check of the day (getByReferences): "In" or "Out", with its photo.</summary>
        public string aType { get; set; }
        public byte[] BinaryImg { get; set; }

        /// <summary>The time from check-in to check-out; null without both.</summary>
        public TimeSpan? Duration { get { return CheckIn != null && CheckOut != null ? CheckOut - CheckIn : null; } }
    }
}
