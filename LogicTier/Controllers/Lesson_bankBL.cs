using System;
using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class Lesson_bankBL
    {
        private const string order = " ORDER BY sort, SlideIndex, Id";

        /// <summary>Adds a slide (Id null or below 1, placed last in its lesson) or updates one; true when a row was written.</summary>
        public bool save(Lesson_bank m)
        {
            if (m.Id == null || m.Id < 1)
                return SqlHelper.Insert(@"INSERT INTO Lesson_bank (LessonId, SlideContent, IsVideo, IsDocument, SlideIndex, status, sort)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, (SELECT COALESCE(MAX(sort), 0) + 1 FROM Lesson_bank WHERE LessonId = @p0))",
                    m.LessonId, m.SlideContent, m.IsVideo, m.IsDocument, m.SlideIndex, m.status) > 0;
            return SqlHelper.Execute(@"UPDATE Lesson_bank SET LessonId = @p1, SlideContent = @p2, IsVideo = @p3, IsDocument = @p4,
                    SlideIndex = @p5, status = @p6
                WHERE Id = @p0", m.Id, m.LessonId, m.SlideContent, m.IsVideo, m.IsDocument, m.SlideIndex, m.status) > 0;
        }

        /// <summary>Saves each slide in turn; the number saved.</summary>
        public int savelist(List<Lesson_bank> list)
        {
            int count = 0;
            foreach (Lesson_bank m in list)
                if (save(m)) count++;
            return count;
        }

        /// <summary>The slides of a lesson in their order.</summary>
        public List<Lesson_bank> GetDynamic(int lessonId)
        {
            return SqlHelper.Query<Lesson_bank>("SELECT * FROM Lesson_bank WHERE LessonId = @p0" + order, lessonId);
        }

        /// <summary>Sets the sort order of each slide of the table (columns Id, Sort); the number of slides updated.</summary>
        public int SortImages(DataTable dt)
        {
            int count = 0;
            foreach (DataRow row in dt.Rows)
                count += SqlHelper.Execute("UPDATE Lesson_bank SET sort = @p1 WHERE Id = @p0", Convert.ToInt32(row["Id"]), Convert.ToInt32(row["Sort"]));
            return count;
        }

        public int? delete(int id)
        {
            return SqlHelper.Execute("DELETE FROM Lesson_bank WHERE Id = @p0", id);
        }

        /// <summary>Page pageIndex (from 1) of a lesson's slides, pageSize slides a page, for the viewer employeeCode.
        /// TotalRows is the lesson's slide count; link is the address of a document slide (null for images and videos).</summary>
        public List<Lesson_bank> getBylessonIdPageWise(int? lessonId, string employeeCode, int? pageIndex, int pageSize)
        {
            return SqlHelper.Query<Lesson_bank>(@"SELECT *, CASE WHEN IsDocument = 1 THEN SlideContent END AS link, COUNT(*) OVER () AS TotalRows
                FROM Lesson_bank WHERE LessonId = @p0" + order + " LIMIT @p1 OFFSET @p2",
                lessonId, pageSize, ((pageIndex ?? 1) - 1) * pageSize);
        }
    }
}
