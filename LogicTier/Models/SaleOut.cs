using System;

namespace LogicTier.Models
{
    /// <summary>A sale of SaleOut (or of the import's SaleOutTemp) with its outlet, employee and model.</summary>
    public class SaleOut
    {
        public long? SaleId { get; set; }
        public int? ProductId { get; set; }
        public int? EmployeeId { get; set; }
        public int? ShopId { get; set; }
        public string SaleDate { get; set; }
        public string Color { get; set; }
        public int? Quantity { get; set; }
        public decimal? Price { get; set; }
        public decimal? TotalValue { get; set; }
        public string CusName { get; set; }
        public string CusPhone { get; set; }
        public string CussAdd { get; set; }
        public DateTime? CreatedDate { get; set; }
        public int? BlockStatus { get; set; }
        public bool Deleted { get; set; }
        public string ShopCode { get; set; }
        public string ShopName { get; set; }
        public string Region { get; set; }
        public string City { get; set; }
        public int? ObjectId { get; set; }
        public string ObjectName { get; set; }
        public string EmployeeCode { get; set; }
        public string EmployeeName { get; set; }
        public int? ParentId { get; set; }
        public string ParentName { get; set; }
        public string Product { get; set; }
        public string Model { get; set; }
        public string Range { get; set; }
        public string Capacity { get; set; }
        public string Type { get; set; }
        /// <summary>1 when another sale has the same model and customer phone that day (or month).</summary>
        public int Duplicate { get; set; }
        /// <summary>Of an imported row: "OK", or "Error ..." naming the code that is not known.</summary>
        public string SaleStatus { get; set; }
        public string Account { get; set; }
        public int? UserId { get; set; }
        public long? RowNum { get; set; }
        /// <summary>The listed price of the model in the sale's month.</summary>
        public decimal? ListedPrice { get; set; }
        /// <summary>The sale's month for the summary pivot: "Jan" ... "Dec".</summary>
        public string Month { get; set; }
    }
}
