/*
 * Writes rows from the pages' DataTables into the database in two ways. Display counts go to
 * StockDisplay through SqlBulkCopy, matching columns by name, and any failure comes back as false.
 * Imported sell-out rows replace an employee's earlier import in SaleOutTemp. That replacement
 * runs as a delete followed by one insert per row inside a single transaction, so either the whole
 * set is swapped or nothing changes.
 */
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
                // Stamps every row with the same current time, but only when the caller did not
                // supply the column; the caller's table gains the column as a side effect.
                if (!table.Columns.Contains("CreatedDate"))
                {
                    table.Columns.Add("CreatedDate", typeof(DateTime));
                    foreach (DataRow row in table.Rows) row["CreatedDate"] = DateTime.Now;
                }
                string connection = ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default))
                {
                    bulkCopy.DestinationTableName = "StockDisplay";
                    // Maps each column to the destination column of the same name, so every column
                    // of the table must exist in StockDisplay or the copy throws and false is
                    // returned.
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

        private static readonly string[] temColumns = { "Model", "ShopCode", "EmployeeCode", "SaleDate", "Color", "Quantity", "Price",
            "CusName", "CusPhone", "CussAdd", "BlockStatus", "Deleted" };

        /// <summary>Replaces the imported sell-out rows (SaleOutTemp) of an employee with the rows of the table. True when done.</summary>
        public static bool WriteToServerSaleOut(DataTable table, int employeeId)
        {
            // The delete and the inserts share one transaction; if any statement throws, the
            // transaction is disposed without Commit and rolls back, and the exception reaches the
            // caller instead of false.
            using (var con = LogicTier.Helper.SqlHelper.Open())
            using (var tx = con.BeginTransaction())
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = "DELETE FROM SaleOutTemp WHERE UserId = @u";
                cmd.Parameters.AddWithValue("@u", employeeId);
                cmd.ExecuteNonQuery();
                // For example, this builds "INSERT INTO SaleOutTemp (Model, ShopCode, ...,
                // Deleted, UserId) VALUES (@cModel, @cShopCode, ..., @cDeleted, @u)", because the
                // join puts "@c" before every column after the first.
                cmd.CommandText = "INSERT INTO SaleOutTemp (" + string.Join(", ", temColumns) + ", UserId) VALUES (@c"
                    + string.Join(", @c", temColumns) + ", @u)";
                foreach (DataRow row in table.Rows)
                {
                    // The same command is reused for each row, so the parameters are cleared and
                    // @u is added again.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@u", employeeId);
                    foreach (string c in temColumns)
                    {
                        // A column missing from the table becomes null here and is sent as DBNull;
                        // a cell that is already DBNull is passed through unchanged.
                        object value = table.Columns.Contains(c) ? row[c] : null;
                        // Boolean cells are written as 1 or 0.
                        if (value is bool) value = (bool)value ? 1 : 0;
                        cmd.Parameters.AddWithValue("@c" + c, value ?? DBNull.Value);
                    }
                    cmd.ExecuteNonQuery();
                }
                tx.Commit();
            }
            return true;
        }
    }
}
