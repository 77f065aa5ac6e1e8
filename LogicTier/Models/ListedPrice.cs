/*
 * Holds a model's listed and reference prices from an active date, which is kept as text rather
 * than a DateTime.
 */
namespace LogicTier.Models
{
    public class ListedPrice
    {
        public int? ListedPriceId { get; set; }
        public int? ProductId { get; set; }
        public string Model { get; set; }
        public string ActiveDate { get; set; }
        public decimal? Price { get; set; }
        public decimal? RefePrice { get; set; }
    }
}
