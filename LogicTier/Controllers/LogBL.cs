using System;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class LogBL
    {
        public static int Save(Log log)
        {
            return (int)SqlHelper.Insert("INSERT INTO Log (LogTypeID, user_name, Message, Exception, PageURL, CreateDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                log.LogTypeID, log.user_name, log.Message, log.Exception, log.PageURL, DateTime.Now);
        }
    }
}
