// Stand-in for Tableau's Hyper API, which no package registry here serves. It starts no hyperd
// server: HyperProcess only logs its start, and a Connection writes the table and its rows to the
// database file as plain UTF-8 text, one line per row with tab-separated values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Tableau.HyperAPI
{
    public enum Telemetry { DoNotSendUsageDataToTableau }

    public enum CreateMode { Create }

    public enum Persistence { Permanent }

    public enum Nullability { Nullable }

    public enum TypeTag { Int, Numeric, Double, Date, Timestamp, Text }

    public class HyperProcess : IDisposable
    {
        /// <summary>
        /// This stub starts no server and throws when parameters has no "log_dir" entry, whereas
        /// Tableau's HyperProcess launches hyperd and treats log_dir as optional.
        /// </summary>
        public HyperProcess(Telemetry telemetry, string userAgent, Dictionary<string, string> parameters)
        {
            File.AppendAllText(Path.Combine(parameters["log_dir"], "hyperd.log"),
                $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} started for {userAgent}, telemetry {telemetry}{Environment.NewLine}");
        }

        public string Endpoint { get; } = "in-process";

        public void Dispose()
        {
        }
    }

    public class Connection : IDisposable
    {
        public Connection(string endpoint, string databasePath, CreateMode createMode)
        {
            if (File.Exists(databasePath))
            {
                throw new IOException("Database file already exists: " + databasePath);
            }
            File.WriteAllText(databasePath, "");
            Catalog = new Catalog(databasePath);
        }

        public Catalog Catalog { get; }

        /// <summary>
        /// This is empty here, while the real Connection closes its session on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Catalog
    {
        private readonly HashSet<string> _schemas = new HashSet<string>();

        internal Catalog(string databasePath)
        {
            DatabasePath = databasePath;
        }

        internal string DatabasePath { get; }

        public void CreateSchema(string schema)
        {
            _schemas.Add(schema);
        }

        public void CreateTable(TableDefinition table)
        {
            if (!_schemas.Contains(table.TableName.Schema))
            {
                throw new InvalidOperationException("Schema does not exist: " + table.TableName.Schema);
            }
            var lines = new List<string> { table.TableName.ToString() };
            lines.AddRange(table.Columns.ConvertAll(c => c.Name + "\t" + c.Type));
            File.AppendAllLines(DatabasePath, lines);
        }
    }

    public class TableName
    {
        public TableName(string schema, string name)
        {
            Schema = schema;
            Name = name;
        }

        public string Schema { get; }
        public string Name { get; }

        public override string ToString() => Schema + "." + Name;
    }

    public class TableDefinition
    {
        public TableDefinition(TableName tableName, Persistence persistence)
        {
            TableName = tableName;
        }

        public TableName TableName { get; }
        internal List<(string Name, SqlType Type)> Columns { get; } = new List<(string Name, SqlType Type)>();

        /// <summary>
        /// The nullability argument is dropped, whereas the real API records whether the column
        /// accepts nulls.
        /// </summary>
        public TableDefinition AddColumn(string name, SqlType type, Nullability nullability)
        {
            Columns.Add((name, type));
            return this;
        }
    }

    public class SqlType
    {
        private readonly string _text;

        private SqlType(string text)
        {
            _text = text;
        }

        public static SqlType Int() => new SqlType("INT");
        public static SqlType Numeric(uint precision, uint scale) => new SqlType($"NUMERIC({precision},{scale})");
        public static SqlType Double() => new SqlType("DOUBLE");
        public static SqlType Date() => new SqlType("DATE");
        public static SqlType Timestamp() => new SqlType("TIMESTAMP");
        public static SqlType Text() => new SqlType("TEXT");

        public override string ToString() => _text;
    }

    public struct Date
    {
        private readonly DateTime _value;

        public Date(int year, int month, int day)
        {
            _value = new DateTime(year, month, day);
        }

        public override string ToString() => _value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    public class Inserter : IDisposable
    {
        private readonly Catalog _catalog;
        private readonly int _columnCount;
        private readonly List<string> _rows = new List<string>();
        private readonly List<string> _row = new List<string>();

        public Inserter(Connection connection, TableDefinition table)
        {
            _catalog = connection.Catalog;
            _columnCount = table.Columns.Count;
        }

        public void Add(int value) => _row.Add(value.ToString(CultureInfo.InvariantCulture));
        public void Add(double value) => _row.Add(value.ToString(CultureInfo.InvariantCulture));
        public void Add(decimal value) => _row.Add(value.ToString(CultureInfo.InvariantCulture));
        public void Add(Date value) => _row.Add(value.ToString());
        public void Add(DateTime value) => _row.Add(value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        public void Add(string value) => _row.Add(value);
        public void AddNull() => _row.Add("NULL");

        public void EndRow()
        {
            if (_row.Count != _columnCount)
            {
                throw new InvalidOperationException($"The row holds {_row.Count} values for {_columnCount} columns");
            }
            _rows.Add(string.Join("\t", _row));
            _row.Clear();
        }

        /// <summary>
        /// Here the buffered rows are appended as tab-separated text lines to the database file,
        /// while the real Inserter sends them into the Hyper database.
        /// </summary>
        public void Execute()
        {
            File.AppendAllLines(_catalog.DatabasePath, _rows);
            _rows.Clear();
        }

        public void Dispose()
        {
        }
    }
}
