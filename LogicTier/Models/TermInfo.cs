using System;

namespace LogicTier.Models
{
    /// <summary>A month of the month combos.</summary>
    public class TermInfo
    {
        public int? Month { get; set; }
        public int? Year { get; set; }
        /// <summary>"yyyy-MM".</summary>
        public string IdSelected { get; set; }
        /// <summary>"MM/yyyy".</summary>
        public string MonthName { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        /// <summary>The ISO week of the year of a week (weeks start on Monday and belong to the year of their Thursday).</summary>
        public int? WeekByYear { get; set; }
    }
}
