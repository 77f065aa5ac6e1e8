using System;

namespace LogicTier.Models
{
    /// <summary>A shift change request. Written with the asked shift in ShiftType; read by its key with the day's
    /// planned shift in ShiftType (FromTime-ToTime) and the asked one in NewShift (NewFromTime-NewToTime).</summary>
    public class EditWorkPlan
    {
        public long? Id { get; set; }
        public int? EmployeeId { get; set; }
        public DateTime? WorkingDate { get; set; }
        public string ShiftType { get; set; }
        public string Comment { get; set; }
        /// <summary>The approval key of the request, "1" once confirmed.</summary>
        public string BlockStatus { get; set; }
        public int? ConfirmBy { get; set; }
        public DateTime? CreatedDate { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public string NewShift { get; set; }
        public int? NewShiftId { get; set; }
        public string NewFromTime { get; set; }
        public string NewToTime { get; set; }
    }
}
