namespace LogicTier.Models
{
    /// <summary>A shop's target of one product range in a month (ProductTarget), for the pivots.</summary>
    public class TargetForOutlet
    {
        public int? ShopId { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public int? ProductId { get; set; }
        public string Product { get; set; }
        public string Range { get; set; }
        public decimal? targetamount { get; set; }
        /// <summary>Order of the product/range columns.</summary>
        public int ColumnIndex { get; set; }
        public string ActiveDate { get; set; }
    }
}
