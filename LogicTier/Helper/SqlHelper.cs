using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;

namespace LogicTier.Helper
{
    /// <summary>
    /// Access to the application's SQLite database (connection string "talravoConnection").
    /// A new database gets the schema of Schema.sql when it is first opened.
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// ready holds the resolved connection strings whose file has already been checked. The
        /// lock stops two first requests from both running the schema.
        /// </summary>
        private static readonly object initLock = new object();
        private static readonly HashSet<string> ready = new HashSet<string>();
        private static string connectionString;

        public static string ConnectionString
        {
            get
            {
                // The configured string is read once and cached. A value given to the setter
                // replaces it.
                if (connectionString == null)
                    connectionString = ConfigurationManager.ConnectionStrings["talravoConnection"].ConnectionString;
                return connectionString;
            }
            set { connectionString = value; }
        }

        /// <summary>Resolves |DataDirectory| (App_Data of the site) in a connection string.</summary>
        public static string Resolve(string connection)
        {
            if (connection.Contains("|DataDirectory|"))
            {
                // The folder comes from the AppDomain's DataDirectory when set, else from App_Data
                // under the base directory.
                string dir = AppDomain.CurrentDomain.GetData("DataDirectory") as string
                    ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
                // The trim leaves exactly one separator between the folder and the file name.
                connection = connection.Replace("|DataDirectory|", dir.TrimEnd('/', '\\') + Path.DirectorySeparatorChar);
            }
            return connection;
        }

        public static SqliteConnection Open(string connection = null)
        {
            string cs = Resolve(connection ?? ConnectionString);
            var builder = new SqliteConnectionStringBuilder(cs);
            lock (initLock)
            {
                // The key is the resolved string, so two spellings of the same file are each
                // checked once.
                if (!ready.Contains(cs))
                {
                    string file = builder.DataSource;
                    // A zero-length file counts as new as well, so it also gets the schema.
                    bool isNew = !File.Exists(file) || new FileInfo(file).Length == 0;
                    // GetDirectoryName gives "" for a bare file name, and CreateDirectory would
                    // throw on "".
                    if (isNew && Path.GetDirectoryName(file) != "") Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (var con = new SqliteConnection(cs))
                    {
                        con.Open();
                        if (isNew)
                        {
                            using (var cmd = con.CreateCommand())
                            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("LogicTier.Schema.sql"))
                            using (var reader = new StreamReader(stream))
                            {
                                cmd.CommandText = reader.ReadToEnd();
                                // The whole script runs as one command. It only runs for a new
                                // file, so a later schema change never reaches an existing
                                // database.
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    // The string is marked ready only after a successful open. A failing schema
                    // run throws before this line, so the next Open tries again.
                    ready.Add(cs);
                }
            }
            var conn = new SqliteConnection(cs);
            conn.Open();
            using (var cmd = conn.CreateCommand())
            {
                // The timeout is per connection: a locked database is waited on for up to 5
                // seconds before the command fails.
                cmd.CommandText = "PRAGMA busy_timeout=5000;";
                cmd.ExecuteNonQuery();
            }
            // The caller owns the open connection and must dispose it.
            return conn;
        }

        private static SqliteCommand Command(SqliteConnection con, string sql, object[] args)
        {
            var cmd = con.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, ToDb(args[i]));
            return cmd;
        }

        private static object ToDb(object value)
        {
            if (value == null) return DBNull.Value;
            // Dates are stored as "yyyy-MM-dd HH:mm:ss" text, and bools as 1 or 0.
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? 1 : 0;
            return value;
        }

        /// <summary>Runs an insert, update or delete; parameters are @p0, @p1, ...</summary>
        public static int Execute(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Runs an insert, update or delete in that transaction (none: on a connection of its own); parameters are @p0, @p1, ...</summary>
        public static int Execute(SqliteTransaction transaction, string sql, params object[] args)
        {
            // Without a transaction the statement commits on its own connection, outside any other
            // work.
            if (transaction == null) return Execute(sql, args);
            using (var cmd = Command(transaction.Connection, sql, args))
            {
                cmd.Transaction = transaction;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Runs an insert and returns the new row's id.</summary>
        public static long Insert(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
            {
                cmd.ExecuteNonQuery();
                // last_insert_rowid is kept per connection, so it has to run on this same
                // connection, right after the insert.
                cmd.CommandText = "SELECT last_insert_rowid()";
                cmd.Parameters.Clear();
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
            {
                object value = cmd.ExecuteScalar();
                // Both a NULL value and a query with no rows come back as null.
                return value == DBNull.Value ? null : value;
            }
        }

        public static DataTable Table(string sql, params object[] args)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                var table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add(reader.GetName(i), typeof(object));
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
                return table;
            }
        }

        /// <summary>Reads rows into objects whose properties are named as the columns.</summary>
        public static List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            var list = new List<T>();
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                var props = new PropertyInfo[reader.FieldCount];
                for (int i = 0; i < reader.FieldCount; i++)
                    props[i] = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                while (reader.Read())
                {
                    var item = new T();
                    for (int i = 0; i < props.Length; i++)
                    {
                        if (props[i] == null || !props[i].CanWrite || reader.IsDBNull(i)) continue;
                        props[i].SetValue(item, ChangeType(reader.GetValue(i), props[i].PropertyType));
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        public static T First<T>(string sql, params object[] args) where T : class, new()
        {
            var list = Query<T>(sql, args);
            // null when there are no rows; any rows after the first are read and then dropped.
            return list.Count > 0 ? list[0] : null;
        }

        public static object ChangeType(object value, Type type)
        {
            if (value == null || value == DBNull.Value) return null;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value)) return value;
            // Dates come back as text, so they are parsed with the invariant culture.
            if (target == typeof(DateTime)) return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            // Any nonzero integer is true.
            if (target == typeof(bool)) return Convert.ToInt64(value) != 0;
            if (target == typeof(Guid)) return new Guid(value.ToString());
            // Other types go through Convert.ChangeType, which throws for a value it cannot
            // convert.
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
