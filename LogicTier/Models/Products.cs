/*
 * Holds a product model with its category, capacity, range and type, flags for deleted and new
 * models, and the range and group labels used for sell-out and display. Every field but the two
 * flags may be left null.
 */
namespace LogicTier.Models
{
    public class Products
    {
        /// <summary>Id of the product category (ProductMaster) named by Product.</summary>
        public int? Id { get; set; }
        public int? ProductId { get; set; }
        public string Product { get; set; }
        public string Model { get; set; }
        public string Capacity { get; set; }
        public string Range { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public bool Deleted { get; set; }
        public bool IsNew { get; set; }
        public string RangeSellout { get; set; }
        public string RangeDisplay { get; set; }
        public string GroupRange { get; set; }
        public string GroupName { get; set; }
    }
}
