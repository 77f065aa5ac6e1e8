using LogicTier.Helper;
using LogicTier.Models;

namespace LogicTier.Controllers
{
    public class TaskBL
    {
        /// <summary>An answer of a task question (its AnsPath); null when there is none.</summary>
        public static TaskInfo getAnswerInfo(int id)
        {
            return SqlHelper.First<TaskInfo>("SELECT AnsPath FROM TaskAnswer WHERE Id = @p0", id);
        }

        /// <summary>Sets the image of an answer.</summary>
        public static int SaveAnswerImage(int id, string filePath)
        {
            return SqlHelper.Execute("UPDATE TaskAnswer SET AnsPath = @p1 WHERE Id = @p0", id, filePath);
        }
    }
}
