using System.Collections.Generic;
using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class TrainingQuestionBL
    {
        /// <summary>The questions (of one id, of one course; null: no filter) with their course's name, in the order they were added.</summary>
        public List<TrainingQuestions> getAdmin(int? id, int? courseId)
        {
            return SqlHelper.Query<TrainingQuestions>(@"SELECT q.*, l.CourseName FROM TrainingQuestions q LEFT JOIN Lessons l ON l.Id = q.CourseId
                WHERE (@p0 IS NULL OR q.QuestionId = @p0) AND (@p1 IS NULL OR q.CourseId = @p1)
                ORDER BY q.QuestionId", id, courseId);
        }

        public int? Delete(int id)
        {
            return SqlHelper.Execute("DELETE FROM TrainingQuestions WHERE QuestionId = @p0", id);
        }
    }
}
