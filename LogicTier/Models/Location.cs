/*
 * Holds a region, city and district under an optional location id.
 */
namespace LogicTier.Models
{
    public class Location
    {
        public int? LocationId { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public string District { get; set; }
    }
}
