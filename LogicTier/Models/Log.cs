/*
 * Holds one logged event: when it happened, the client address, a numeric type, the message and
 * exception text, and the page and referrer URLs.
 */
using System;

namespace LogicTier.Models
{
    public class Log
    {
        public long? LogId { get; set; }
        public string IPAddress { get; set; }
        public DateTime CreatedOn { get; set; }
        public int LogTypeID { get; set; }
        public string Message { get; set; }
        public string Exception { get; set; }
        public string PageURL { get; set; }
        public string ReferrerURL { get; set; }
        public string user_name { get; set; }
    }
}
