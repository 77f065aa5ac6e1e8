using System;
using System.Collections.Generic;
using System.Data;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class LessonsBL
    {
        /// <summary>Lessons in their sort order; each null argument is no filter. product: the category's id (ProductId).</summary>
        public List<Lessons> getDynamic(int? id = null, int? accountid = null, string product = null, string coursetype = null)
        {
            return SqlHelper.Query<Lessons>(@"SELECT * FROM Lessons
                WHERE (@p0 IS NULL OR Id = @p0) AND (@p1 IS NULL OR AccountId = @p1)
                  AND (@p2 IS NULL OR ProductId = @p2) AND (@p3 IS NULL OR CourseType = @p3)
                ORDER BY sort, Id", id, accountid, CodeHelper.Blank(product), CodeHelper.Blank(coursetype));
        }

        /// <summary>The lessons a PC of the account opens (the same filters as getDynamic).</summary>
        public List<Lessons> getByPC(int? id, int? accountId, string product, string courseType)
        {
            return getDynamic(id, accountId, product, courseType);
        }

        /// <summary>Adds a lesson (Id -1, placed last) or updates one; true when a row was written.</summary>
        public bool Save(Lessons m)
        {
            if (m.Id == -1)
                return SqlHelper.Insert(@"INSERT INTO Lessons (CourseType, AccountId, AccountName, CourseName, ProductId, ProductName, sort)
                    VALUES (@p0, @p1, @p2, @p3, @p4, @p5, (SELECT COALESCE(MAX(sort), 0) + 1 FROM Lessons))",
                    m.CourseType, m.AccountId, m.AccountName, m.CourseName, m.ProductId, m.ProductName) > 0;
            return SqlHelper.Execute(@"UPDATE Lessons SET CourseType = @p1, AccountId = @p2, AccountName = @p3, CourseName = @p4,
                    ProductId = @p5, ProductName = @p6
                WHERE Id = @p0", m.Id, m.CourseType, m.AccountId, m.AccountName, m.CourseName, m.ProductId, m.ProductName) > 0;
        }

        /// <summary>Deletes a lesson with its slides and questions; the number of lessons deleted.</summary>
        public int? delete(int Id)
        {
            SqlHelper.Execute("DELETE FROM Lesson_bank WHERE LessonId = @p0", Id);
            SqlHelper.Execute("DELETE FROM TrainingQuestions WHERE CourseId = @p0", Id);
            return SqlHelper.Execute("DELETE FROM Lessons WHERE Id = @p0", Id);
        }

        /// <summary>Sets the sort order of each lesson of the table (columns Id, Sort); the number of lessons updated.</summary>
        public int Sort(DataTable dt)
        {
            int count = 0;
            foreach (DataRow row in dt.Rows)
                count += SqlHelper.Execute("UPDATE Lessons SET sort = @p1 WHERE Id = @p0", Convert.ToInt32(row["Id"]), Convert.ToInt32(row["Sort"]));
            return count;
        }
    }
}
