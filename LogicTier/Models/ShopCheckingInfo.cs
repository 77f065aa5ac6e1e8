/*
 * Describes one uploaded monthly file of an account, with its name, path, type, an Active value
 * and an optional creation time.
 */
using System;

namespace LogicTier.Models
{
    /// <summary>A monthly shop-checking file of an account.</summary>
    public class ShopCheckingInfo
    {
        public int Id { get; set; }
        public int? AccountId { get; set; }
        public string AccountName { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string FileType { get; set; }
        /// <summary>
        /// Month and Year are separate integers rather than a date, so a file is placed by that
        /// pair.
        /// </summary>
        public int Month { get; set; }
        public int Year { get; set; }
        public int Active { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
