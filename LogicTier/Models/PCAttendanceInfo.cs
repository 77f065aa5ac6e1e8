namespace LogicTier.Models
{
    /// <summary>A day of a PC's attendance with the hours of its shift and the status of its check-in and check-out.</summary>
    public class PCAttendanceInfo
    {
        public string WorkingDate { get; set; }
        public string ShopName { get; set; }
        public string ShiftType { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public string CheckInTime { get; set; }
        public string CheckOutTime { get; set; }
        /// <summary>"Late" when checked in after the shift's start, "On time" otherwise; "" without check-in or shift.</summary>
        public string StatusIn { get; set; }
        /// <summary>"Early" when checked out before the shift's end, "On time" otherwise; "" without check-out or shift.</summary>
        public string StatusOut { get; set; }
    }
}
