/*
 * Reads and writes EmployeeActivity rows through SqlHelper, whose arguments bind positionally to
 * @p0, @p1 and so on in the order given.
 */
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class EmployeeActivityBL
    {
        /// <summary>The activities (hire date, ...) of an employee, latest first; none for a null id.</summary>
        public List<EmployeeActivity> getByEmployeeId(int? employeeId)
        {
            // ActivityId DESC breaks ties between activities on the same date, so the later-added
            // one comes first.
            return SqlHelper.Query<EmployeeActivity>(
                "SELECT * FROM EmployeeActivity WHERE EmployeeId = @p0 ORDER BY ActivityDate DESC, ActivityId DESC", employeeId);
        }

        public int Insert(EmployeeActivity a)
        {
            return (int)SqlHelper.Insert("INSERT INTO EmployeeActivity (EmployeeId, ActivityType, ActivityDate, Description) VALUES (@p0, @p1, @p2, @p3)",
                a.EmployeeId, a.ActivityType, a.ActivityDate, a.Description);
        }

        public int Update(EmployeeActivity a)
        {
            // A null EmployeeId, or a null or empty ActivityType, keeps the stored value, but
            // ActivityDate and Description are always overwritten, so passing null clears them.
            return SqlHelper.Execute(@"UPDATE EmployeeActivity SET EmployeeId = COALESCE(@p1, EmployeeId), ActivityType = COALESCE(NULLIF(@p2, ''), ActivityType),
                ActivityDate = @p3, Description = @p4 WHERE ActivityId = @p0",
                a.ActivityId, a.EmployeeId, a.ActivityType, a.ActivityDate, a.Description);
        }

        public int Delete(int id)
        {
            return SqlHelper.Execute("DELETE FROM EmployeeActivity WHERE ActivityId = @p0", id);
        }
    }
}
