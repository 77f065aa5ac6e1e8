namespace LogicTier.Models
{
    /// <summary>A shop's display of a model (Range) in a month (CurrentDisplay) and in the month before (LastDisplay).</summary>
    public class StockDisplayReport
    {
        public int? ShopId { get; set; }
        public string Product { get; set; }
        public string Range { get; set; }
        public int? LastDisplay { get; set; }
        public int? CurrentDisplay { get; set; }
    }
}
