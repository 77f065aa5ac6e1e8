namespace LogicTier.Models
{
    /// <summary>A dealer (an outlet's ObjectId).</summary>
    public class ObjectData
    {
        public int? ObjectId { get; set; }
        public string ObjectName { get; set; }
        public int? AccountId { get; set; }
    }
}
