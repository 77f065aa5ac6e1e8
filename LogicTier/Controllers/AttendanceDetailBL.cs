using System;
using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    /// <summary>The checks of an attendance (Attendance row Id): its check-in ("In") and check-out ("Out").</summary>
    public class AttendanceDetailBL
    {
        /// <summary>The columns of a check: time, photo, comment; null for a type other than "In" or "Out".</summary>
        private static string[] Columns(string aType)
        {
            if (string.Equals(aType, "In", StringComparison.OrdinalIgnoreCase)) return new[] { "CheckIn", "ImgIn", "CommentIn" };
            if (string.Equals(aType, "Out", StringComparison.OrdinalIgnoreCase)) return new[] { "CheckOut", "ImgOut", "CommentOut" };
            return null;
        }

        /// <summary>The checks of an attendance, check-in first.</summary>
        public List<AttendanceDetail> getList(long? Id)
        {
            return SqlHelper.Query<AttendanceDetail>(@"SELECT Id, 'In' AS aType, CommentIn AS Comments, CheckIn AS CreatedDate, ImgIn AS BinaryImg
                FROM Attendance WHERE Id = @p0 AND CheckIn IS NOT NULL
                UNION ALL SELECT Id, 'Out', CommentOut, CheckOut, ImgOut FROM Attendance WHERE Id = @p0 AND CheckOut IS NOT NULL
                ORDER BY 2", Id);
        }

        /// <summary>Sets a check's time of day (CreatedDate's; the check keeps its day) and comment.</summary>
        public bool Update(AttendanceDetail detail)
        {
            string[] c = Columns(detail.aType);
            if (c == null || detail.CreatedDate == null) return false;
            return SqlHelper.Execute("UPDATE Attendance SET " + c[0] + " = date(COALESCE(" + c[0] + ", AttendantDate)) || ' ' || @p1, " + c[2] + " = @p2 WHERE Id = @p0",
                detail.Id, detail.CreatedDate.Value.ToString("HH:mm:ss"), detail.Comments) > 0;
        }

        /// <summary>Removes a check (its time, photo and comment); false when there was none.</summary>
        public bool Delete(long? id, string aType)
        {
            string[] c = Columns(aType);
            if (c == null) return false;
            return SqlHelper.Execute("UPDATE Attendance SET " + c[0] + " = NULL, " + c[1] + " = NULL, " + c[2] + " = NULL WHERE Id = @p0 AND " + c[0] + " IS NOT NULL", id) > 0;
        }

        /// <summary>Copies the check-in (time, photo, comment) as the missing check-out; false without check-in or with a check-out.</summary>
        public bool Duplicate(long? id)
        {
            return SqlHelper.Execute(@"UPDATE Attendance SET CheckOut = CheckIn, ImgOut = ImgIn, CommentOut = CommentIn
                WHERE Id = @p0 AND CheckIn IS NOT NULL AND CheckOut IS NULL", id) > 0;
        }

        /// <summary>Replaces a check's photo.</summary>
        public bool UpdateImage(long? id, string aType, byte[] image)
        {
            string[] c = Columns(aType);
            if (c == null) return false;
            return SqlHelper.Execute("UPDATE Attendance SET " + c[1] + " = @p1 WHERE Id = @p0", id, image) > 0;
        }
    }
}
