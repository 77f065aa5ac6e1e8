using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace WebApplication.Code
{
    /// <summary>Bulk copies of the pages' rows into the database tables.</summary>
    public static class BulkInsert
    {
        /// <summary>Adds the display rows (EmployeeId, ShopId, ReportDate, Product, Model, Display, BlockStatus, Deleted, ...) to
        /// StockDisplay, created now; false when they could not be written.</summary>
        public static bool WriteToServerStockDisplay(DataTable table)
        {
            try
            {
                if (!table.Columns.Contains("CreatedDate"))
                {
                    table.Columns.Add("CreatedDate", typeof(DateTime));
                    foreach (DataRow row in table.Rows) row["CreatedDate"] = DateTime.Now;
                }
                string connection = ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default))
                {
                    bulkCopy.DestinationTableName = "StockDisplay";
                    foreach (DataColumn column in table.Columns)
                        bulkCopy.ColumnMappings.Add(column.ColumnName, column.ColumnName);
                    bulkCopy.WriteToServer(table);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
