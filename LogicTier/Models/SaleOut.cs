namespace LogicTier.Models
{
    /// <summary>A sell-out row; getAccountGroup gives the dealers as (ObjectId, Account).</summary>
    public class SaleOut
    {
        public int? ObjectId { get; set; }
        public string Account { get; set; }
    }
}
