/*
 * Holds one recorded activity of an employee, with its type, date and free-text description, all
 * optional.
 */
using System;

namespace LogicTier.Models
{
    public class EmployeeActivity
    {
        public int? ActivityId { get; set; }
        public int? EmployeeId { get; set; }
        public string ActivityType { get; set; }
        public DateTime? ActivityDate { get; set; }
        public string Description { get; set; }
    }
}
