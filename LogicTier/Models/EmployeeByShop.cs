/*
 * Ties an employee to a shop from an active date, carrying both sides' codes and names, the
 * employee's position and a category, so one row can fill a list entry without further lookups.
 */
using System;

namespace LogicTier.Models
{
    public class EmployeeByShop
    {
        public int? EmployeeId { get; set; }
        public int? ShopId { get; set; }
        public DateTime? ActiveDate { get; set; }
        public int? CatId { get; set; }
        public string CatName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Position { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        /// <summary>"EmployeeCode;EmployeeName;yyyy-MM-dd" (list box text of the Outlets page).</summary>
        public string DisplayText { get; set; }
    }
}
