using System;

namespace LogicTier.Models
{
    public class Outlet
    {
        public int? ShopId { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public int? AccountId { get; set; }
        public string AccountName { get; set; }
        public int? ObjectId { get; set; }
        public string ObjectName { get; set; }
        /// <summary>The dealer's name (same as ObjectName).</summary>
        public string Account { get; set; }
        public string Area { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public string District { get; set; }
        public string Address { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public byte[] Pic { get; set; }
        /// <summary>0 = active, 1 = stopped.</summary>
        public int? IsDelete { get; set; }
        public string StatusName { get; set; }
        public string ShopNotice { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public DateTime? UpdateDate { get; set; }
        /// <summary>The file of the shop's picture (nothing writes it: the pages fall back to a default picture).</summary>
        public string PathPic { get; set; }
    }
}
