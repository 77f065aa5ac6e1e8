/*
 * Holds a target amount for an employee in a range and month, with the employee's code, name and
 * position and the parent's id and name.
 */
namespace LogicTier.Models
{
    /// <summary>A row of TargetForincentive with its employee.</summary>
    public class TargetForIncentive
    {
        public int? TargetId { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Position { get; set; }
        public int? ParentId { get; set; }
        public string ParentName { get; set; }
        /// <summary>
        /// ActiveDate is kept as text, not a DateTime.
        /// </summary>
        public string ActiveDate { get; set; }
        public string Range { get; set; }
        public decimal? targetamount { get; set; }
    }
}
