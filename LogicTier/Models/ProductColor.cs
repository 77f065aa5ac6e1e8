namespace LogicTier.Models
{
    /// <summary>A colour of table Color.</summary>
    public class ProductColor
    {
        public int? ColorId { get; set; }
        public string ColorName { get; set; }
        public string ObjType { get; set; }
    }
}
