using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class TrainingExamBL
    {
        /// <summary>The exams (of one id, of one course IdEvent; null: no filter) with their course's name, latest first.</summary>
        public List<TrainingExam> getDynamic(int? id = null, int? IdEvent = null)
        {
            return SqlHelper.Query<TrainingExam>(@"SELECT x.*, l.CourseName FROM TrainingExam x LEFT JOIN Lessons l ON l.Id = x.CourseId
                WHERE (@p0 IS NULL OR x.Id = @p0) AND (@p1 IS NULL OR x.CourseId = @p1)
                ORDER BY x.FromDate DESC, x.Id DESC", id, IdEvent);
        }
    }
}
