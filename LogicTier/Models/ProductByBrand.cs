namespace LogicTier.Models
{
    /// <summary>A model of any brand in the price survey by brand.</summary>
    public class ProductByBrand
    {
        public int Id { get; set; }
        public int BrandId { get; set; }
        public string BrandName { get; set; }
        public string Product { get; set; }
        public string Cat { get; set; }
        public string Range { get; set; }
        public string Model { get; set; }
        public string Cap { get; set; }
    }
}
