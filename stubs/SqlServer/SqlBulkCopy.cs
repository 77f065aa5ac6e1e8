// Stand-in for SQL Server's bulk copy (System.Data.SqlClient.SqlBulkCopy), which needs a SQL Server.
// Compiled into WebApplication, where it wins over System.Data's type (warning CS0436 is suppressed):
// WriteToServer inserts the DataTable's rows into the named table of the application's SQLite database
// (in the caller's transaction when it is given one, as SQL Server's external transaction).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using LogicTier.Helper;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    [Flags]
    public enum SqlBulkCopyOptions
    {
        Default = 0,
        KeepIdentity = 1,
        FireTriggers = 16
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
        private readonly SqlBulkCopyOptions options;
        private readonly SqliteTransaction externalTransaction;

        public SqlBulkCopy(string connectionString, SqlBulkCopyOptions options)
        {
            this.connectionString = connectionString;
            this.options = options;
            ColumnMappings = new SqlBulkCopyColumnMappingCollection();
        }

        /// <summary>Writes on that connection, in that transaction, which the caller commits.</summary>
        public SqlBulkCopy(SqliteConnection connection, SqlBulkCopyOptions options, SqliteTransaction externalTransaction)
            : this(connection.ConnectionString, options)
        {
            this.externalTransaction = externalTransaction;
        }

        public string DestinationTableName { get; set; }
        /// <summary>
        /// BatchSize and BulkCopyTimeout are never read here, unlike SqlBulkCopy.
        /// </summary>
        public int BatchSize { get; set; }
        public int BulkCopyTimeout { get; set; }
        public SqlBulkCopyColumnMappingCollection ColumnMappings { get; private set; }

        /// <summary>Inserts every row in one transaction (the external one when given), through the column mappings (same-name columns when there are none).</summary>
        public void WriteToServer(DataTable table)
        {
            // With no mappings, columns are matched by name here, whereas SqlBulkCopy matches them
            // by position.
            var mappings = ColumnMappings.Count > 0
                ? ColumnMappings.ToList()
                : table.Columns.Cast<DataColumn>().Select(c => new SqlBulkCopyColumnMapping(c.ColumnName, c.ColumnName)).ToList();
            string name = DestinationTableName.Split('.').Last().Trim('[', ']', '"');
            // FireTriggers is never read: SQLite triggers fire on every insert, whereas
            // SqlBulkCopy skips triggers unless it is set.
            if ((options & SqlBulkCopyOptions.KeepIdentity) == 0)
            {
                string identity = IdentityColumn(name);
                mappings = mappings.Where(m => !string.Equals(m.DestinationColumn, identity, StringComparison.OrdinalIgnoreCase)).ToList();
            }
            string sql = string.Format("INSERT INTO \"{0}\" ({1}) VALUES ({2})", name,
                string.Join(", ", mappings.Select(m => "\"" + m.DestinationColumn + "\"")),
                string.Join(", ", mappings.Select((m, i) => "@p" + i)));

            using (var con = externalTransaction == null ? SqlHelper.Open(connectionString) : null)
            using (var tx = externalTransaction == null ? con.BeginTransaction() : null)
            using (var cmd = (con ?? externalTransaction.Connection).CreateCommand())
            {
                cmd.Transaction = tx ?? externalTransaction;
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
                if (tx != null) tx.Commit();
            }
        }

        public void Close() { }

        public void Dispose() { }

        /// <summary>The table's identity column (its INTEGER PRIMARY KEY), whose values SQL Server leaves to the database
        /// unless KeepIdentity is set; null when it has none.</summary>
        private string IdentityColumn(string table)
        {
            var keys = new List<string[]>();
            using (var con = SqlHelper.Open(connectionString))
            using (var cmd = con.CreateCommand())
            {
                cmd.CommandText = "SELECT name, type FROM pragma_table_info(@p0) WHERE pk > 0";
                cmd.Parameters.AddWithValue("@p0", table);
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read()) keys.Add(new[] { reader.GetString(0), reader.GetString(1) });
            }
            if (keys.Count != 1 || !string.Equals(keys[0][1], "INTEGER", StringComparison.OrdinalIgnoreCase)) return null;
            return keys[0][0];
        }
    }
}
