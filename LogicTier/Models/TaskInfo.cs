namespace LogicTier.Models
{
    public class TaskInfo
    {
        public string AnsPath { get; set; }
    }
}
