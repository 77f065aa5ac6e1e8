/*
 * Holds a named shift with its start and end times as text, optionally tied to an account.
 */
namespace LogicTier.Models
{
    public class TimeShiftInfo
    {
        public int? Id { get; set; }
        public string ShiftName { get; set; }
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public int? AccountId { get; set; }
    }
}
