using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class TimeShiftBL
    {
        /// <summary>The shifts of an account (null = every account), or the one of an id.</summary>
        public List<TimeShiftInfo> getDynamic(int? id, int? accountId)
        {
            return SqlHelper.Query<TimeShiftInfo>("SELECT * FROM TimeShift WHERE (@p0 IS NULL OR Id = @p0) AND (@p1 IS NULL OR AccountId = @p1) ORDER BY FromTime, Id", id, accountId);
        }

        /// <summary>The shift of that name (any case) of an account (null = any account); null when none.</summary>
        public TimeShiftInfo getByType(string shiftName, int? accountId)
        {
            return SqlHelper.First<TimeShiftInfo>("SELECT * FROM TimeShift WHERE ShiftName = @p0 COLLATE NOCASE AND (@p1 IS NULL OR AccountId = @p1) ORDER BY Id LIMIT 1",
                shiftName, accountId);
        }
    }
}
