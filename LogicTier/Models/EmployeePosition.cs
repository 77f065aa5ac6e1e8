namespace LogicTier.Models
{
    /// <summary>A row of the Position table: a lower Level is a higher rank.</summary>
    public class EmployeePosition
    {
        public string Position { get; set; }
        public string PositionName { get; set; }
        public int? Level { get; set; }
    }
}
