// Stand-in for SQL Server's bulk copy (System.Data.SqlClient.SqlBulkCopy), which needs a SQL Server.
// Compiled into WebApplication, where it wins over System.Data's type (warning CS0436 is suppressed):
// WriteToServer inserts the DataTable's rows into the named table of the application's SQLite database.
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LogicTier.Helper;

namespace System.Data.SqlClient
{
    [Flags]
    public enum SqlBulkCopyOptions
    {
        Default = 0,
        KeepIdentity = 1,
        CheckConstraints = 2,
        TableLock = 4,
        KeepNulls = 8,
        FireTriggers = 16,
        UseInternalTransaction = 32
    }

    public class SqlBulkCopyColumnMapping
    {
        public SqlBulkCopyColumnMapping(string sourceColumn, string destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
        }

        public string SourceColumn { get; set; }
        public string DestinationColumn { get; set; }
    }

    public class SqlBulkCopyColumnMappingCollection : Collection<SqlBulkCopyColumnMapping>
    {
        public SqlBulkCopyColumnMapping Add(string sourceColumn, string destinationColumn)
        {
            var mapping = new SqlBulkCopyColumnMapping(sourceColumn, destinationColumn);
            Add(mapping);
            return mapping;
        }
    }

    public class SqlBulkCopy : IDisposable
    {
        private readonly string connectionString;

        public SqlBulkCopy(string connectionString) : this(connectionString, SqlBulkCopyOptions.Default) { }

        public SqlBulkCopy(string connectionString, SqlBulkCopyOptions options)
        {
            this.connectionString = connectionString;
            ColumnMappings = new SqlBulkCopyColumnMappingCollection();
        }

        public string DestinationTableName { get; set; }
        public int BatchSize { get; set; }
        public int BulkCopyTimeout { get; set; }
        public SqlBulkCopyColumnMappingCollection ColumnMappings { get; private set; }

        /// <summary>Inserts every row in one transaction, through the column mappings (same-name columns when there are none).</summary>
        public void WriteToServer(DataTable table)
        {
            var mappings = ColumnMappings.Count > 0
                ? ColumnMappings.ToList()
                : table.Columns.Cast<DataColumn>().Select(c => new SqlBulkCopyColumnMapping(c.ColumnName, c.ColumnName)).ToList();
            string name = DestinationTableName.Split('.').Last().Trim('[', ']', '"');
            string sql = string.Format("INSERT INTO \"{0}\" ({1}) VALUES ({2})", name,
                string.Join(", ", mappings.Select(m => "\"" + m.DestinationColumn + "\"")),
                string.Join(", ", mappings.Select((m, i) => "@p" + i)));

            using (var con = SqlHelper.Open(connectionString))
            using (var tx = con.BeginTransaction())
            using (var cmd = con.CreateCommand())
            {
                cmd.Transaction = tx;
                cmd.CommandText = sql;
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    cmd.Parameters.Clear();
                    for (int i = 0; i < mappings.Count; i++)
                    {
                        object value = row[mappings[i].SourceColumn];
                        if (value is DateTime) value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
                        else if (value is bool) value = (bool)value ? 1 : 0;
                        cmd.Parameters.AddWithValue("@p" + i, value ?? DBNull.Value);
                    }
                    cmd.ExecuteNonQuery();
                }
                tx.Commit();
            }
        }

        public void Close() { }

        public void Dispose() { }
    }
}
