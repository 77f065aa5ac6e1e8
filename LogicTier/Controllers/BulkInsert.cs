using System;
using System.Data;
using LogicTier.Helper;

namespace LogicTier.Controllers
{
    /// <summary>Bulk inserts of the imports.</summary>
    public static class BulkInsert
    {
        private static readonly string[] temColumns = { "Model", "ShopCode", "EmployeeCode", "SaleDate", "Color", "Quantity", "Price",
            "CusName", "CusPhone", "CussAdd", "BlockStatus", "Deleted" };

        /// <summary>Replaces the imported sell-out rows (SaleOutTemp) of an employee with the rows of the table. True when done.</summary>
        public static bool WriteToServerSaleOut(DataTable table, int employeeId)
        {
            using (var con = SqlHelper.Open())
            using (var tx = con.BeginTransaction())
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = "DELETE FROM SaleOutTemp WHERE UserId = @u";
                cmd.Parameters.AddWithValue("@u", employeeId);
                cmd.ExecuteNonQuery();
                cmd.CommandText = "INSERT INTO SaleOutTemp (" + string.Join(", ", temColumns) + ", UserId) VALUES (@c"
                    + string.Join(", @c", temColumns) + ", @u)";
                foreach (DataRow row in table.Rows)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@u", employeeId);
                    foreach (string c in temColumns)
                    {
                        object value = table.Columns.Contains(c) ? row[c] : null;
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
