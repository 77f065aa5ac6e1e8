using System;

namespace LogicTier.Models
{
    /// <summary>A check of an attendance: its check-in ("In") or check-out ("Out") with its time, comment and photo.</summary>
    public class AttendanceDetail
    {
        public long? Id { get; set; }
        public string aType { get; set; }
        public string Comments { get; set; }
        public DateTime? CreatedDate { get; set; }
        public byte[] BinaryImg { get; set; }
    }
}
