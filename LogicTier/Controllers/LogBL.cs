using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class LogBL
    {
        /// <summary>Writes an error (or other event) of a page into table Log.</summary>
        public static long Save(Log log)
        {
            return SqlHelper.Insert(@"INSERT INTO Log (IPAddress, CreatedOn, LogTypeID, Message, Exception, PageURL, ReferrerURL, user_name)
                VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                log.IPAddress, log.CreatedOn, log.LogTypeID, log.Message, log.Exception, log.PageURL, log.ReferrerURL, log.user_name);
        }
    }
}
