using System;

namespace LogicTier.Models
{
    /// <summary>An error written by a page (LogBL.Save).</summary>
    public class Log
    {
        public int? LogId { get; set; }
        public int LogTypeID { get; set; }
        public string user_name { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        public string PageURL { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
