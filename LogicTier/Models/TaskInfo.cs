/*
 * One flat shape serves several query results, so each row fills only the fields of its kind and
 * leaves the rest null. Every field is nullable or a string, which lets a single class hold any of
 * these rows. Survey fields come first, question fields start at BankId, answer-choice fields at
 * AnsId, and an employee's answer adds the employee, shop, supervisor and survey date.
 */
using System;

namespace LogicTier.Models
{
    /// <summary>A survey, one of its questions (bank), an answer choice or an employee's answer, as the query gives them.</summary>
    public class TaskInfo
    {
        public int? Id { get; set; }
        public int? AccountId { get; set; }
        public string AccountName { get; set; }
        public string Region { get; set; }
        public string Position { get; set; }
        public string Category { get; set; }
        public string TaskName { get; set; }
        public string TaskType { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public int? Active { get; set; }
        public int? TaskId { get; set; }
        public int? BankId { get; set; }
        public string BankContent { get; set; }
        public string BankType { get; set; }
        public string ControllType { get; set; }
        /// <summary>
        /// Required is an int rather than a bool, so it holds whatever number the query returns.
        /// </summary>
        public int? Required { get; set; }
        public int? BankIndex { get; set; }
        public string BankPath { get; set; }
        public int? AnsId { get; set; }
        public string AnsContent { get; set; }
        public int? AnsMark { get; set; }
        public string AnsPath { get; set; }
        public string AnsText { get; set; }
        public int? EmployeeId { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public string ShopName { get; set; }
        public string SupName { get; set; }
        public DateTime? SurveyDate { get; set; }
        public int? Finish { get; set; }
        /// <summary>
        /// Total and TotalFinish are counts kept next to Finish.
        /// </summary>
        public int? Total { get; set; }
        public int? TotalFinish { get; set; }
        public int? Chosen { get; set; }
    }
}
