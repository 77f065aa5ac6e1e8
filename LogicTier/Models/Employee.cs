/*
 * Carries one employee's record as a serializable data object: identity, supervisor link, sign-in
 * name, account, shop, personal details, photo bytes and shift.
 */
using System;

namespace LogicTier.Models
{
    [Serializable]
    public class Employee
    {
        public int? EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// The supervisor's EmployeeId; null when the employee has none.
        /// </summary>
        public int? ParentId { get; set; }
        public string ParentName { get; set; }
        public string ParentEmail { get; set; }
        /// <summary>
        /// Copied from the linked sign-in account by UserBL's Insert and Update.
        /// </summary>
        public string UserName { get; set; }
        public int? AccountId { get; set; }
        public string AccountName { get; set; }
        public int? ShopId { get; set; }
        public string IdNumber { get; set; }
        public bool? Sex { get; set; }
        public DateTime? Birthday { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public byte[] Pic { get; set; }
        public string ShiftType { get; set; }
    }
}
