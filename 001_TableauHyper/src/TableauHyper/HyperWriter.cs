/*
 * Writes one dataset into a new Hyper file with a single table shaped by the metadata. WriteToFile
 * first checks that every metadata column exists in the dataset. It then starts a local Hyper
 * process, creates the file, schema and table, and streams the rows through an Inserter in
 * metadata column order. Each cell is converted from its DSET cell type to the column's declared
 * type, and a failing cell is reported with its column and row. On any failure the partly written
 * file is deleted before the exception propagates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tableau.HyperAPI;
using TordaNix.Data;
using System.Threading;
using System.Reflection;
using System.IO;

namespace TableauHyper
{
    public static class HyperWriter
    {
        private const string USER_AGENT = "Tableau Hyper Add-on for TordaNix";

        public static void WriteToFile(string filePath, IDataset dataset, TableMetadata metadata, string logsDir, CancellationToken cancellationToken)
        {
            // Refusing an existing file also keeps the cleanup in the catch block from deleting a
            // file this call did not create.
            if (File.Exists(filePath))
            {
                throw new Exception("Hyper file already exists");
            }
            if (logsDir == null)
            {
                logsDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            _CheckMissingColumns(dataset, metadata);
            // Settings for the Hyper process: where its log files go, and limits on how many there
            // may be and how large each may grow.
            var parameters = new Dictionary<string, string>()
            {
                {"log_dir", logsDir },
                {"log_file_max_count", "1400" },
                {"log_file_size_limit", "10M" }
            };
            using (var hyperProcess = new HyperProcess(Telemetry.DoNotSendUsageDataToTableau, USER_AGENT, parameters))
            {
                try
                {
                    using (var connection = new Connection(
                        endpoint: hyperProcess.Endpoint,
                        databasePath: filePath,
                        createMode: CreateMode.Create))
                    {
                        // Cancellation is checked only once the file exists, so an early cancel
                        // still runs the cleanup below.
                        cancellationToken.ThrowIfCancellationRequested();
                        connection.Catalog.CreateSchema(metadata.Schema);
                        // One definition serves both CreateTable and the Inserter, so values are
                        // added in the table's own column order.
                        var tableDefinition = _CreateTableDefinition(metadata);
                        connection.Catalog.CreateTable(tableDefinition);
                        using (var inserter = new Inserter(connection, tableDefinition))
                        {
                            _AddRows(inserter, dataset, metadata, cancellationToken);
                            inserter.Execute();
                        }
                    }
                }
                catch (Exception)
                {
                    // Errors and cancellation share this cleanup; the exception is rethrown
                    // unchanged.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    throw;
                }
            }
        }

        private static SqlType _GetSqlType(ColumnMetadata column)
        {
            switch (column.Type)
            {
                case TypeTag.Int: return SqlType.Int();
                case TypeTag.Numeric: return SqlType.Numeric(column.Precision, column.Scale);
                case TypeTag.Double: return SqlType.Double();
                case TypeTag.Date: return SqlType.Date();
                case TypeTag.Timestamp: return SqlType.Timestamp();
                case TypeTag.Text: return SqlType.Text();
                default: throw new Exception(string.Format("Hyper column type {0} is not supported", column));
            }
        }

        private static TableDefinition _CreateTableDefinition(TableMetadata tableMetadata)
        {
            // Create the definition of the target table
            var tableDefinition = new TableDefinition(new TableName(tableMetadata.Schema, tableMetadata.Name), Persistence.Permanent);
            foreach (var column in tableMetadata.Columns)
            {
                // Every column is nullable because empty cells, and values that do not fit the
                // column type, are written as NULL by _AddRows.
                tableDefinition.AddColumn(column.Name, _GetSqlType(column), Nullability.Nullable);
            }
            return tableDefinition;
        }

        private static void _CheckMissingColumns(IDataset dataset, TableMetadata metadata)
        {
            // Names are compared exactly. Except yields distinct names, so with metadata columns
            // A, B, C and a dataset holding only A, the message reports 2 missing columns, the
            // first being [B].
            var datasetColumnNames = dataset.Columns.Select(c => c.Name);
            var missingColumns = metadata.ColumnNames.Except(datasetColumnNames);
            if (missingColumns.Any())
            {
                throw new Exception(string.Format(
                    "{0} columns, specified in the metadata file, are missing from the dataset file. First missing column: [{1}]",
                    missingColumns.Count(), missingColumns.First()));
            }
        }

        private static void _AddRows(Inserter inserter, IDataset dataset, TableMetadata metadata, CancellationToken cancellationToken)
        {
            // ToDictionary throws if two dataset columns share a name. Every metadata name is
            // found in the lookup below because _CheckMissingColumns has already run.
            var datasetColumnsDict = dataset.Columns.ToDictionary(
                c => c.Name,
                c => c);
            // Pairs each metadata column, in metadata order, with its dataset column and target
            // type, so each row's values follow the table's column order.
            var columns = Array.ConvertAll(metadata.Columns, c => (column: datasetColumnsDict[c.Name], type: c.Type));
            for (int rowIndex = 0; rowIndex < dataset.RowsCount; rowIndex++)
            {
                // Cancellation is checked once per row, never in the middle of a row.
                cancellationToken.ThrowIfCancellationRequested();
                for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
                {
                    var (column, type) = columns[columnIndex];
                    try
                    {
                        var cellType = column.GetType(rowIndex);
                        if (cellType == CellType.Number && type != TypeTag.Text)
                        {
                            switch (type)
                            {
                                case TypeTag.Int:
                                    // Convert.ToInt32 rounds to the nearest even number, so 2.5
                                    // becomes 2 and 3.5 becomes 4. It throws OverflowException
                                    // outside the Int32 range, and the catch below wraps that
                                    // exception.
                                    inserter.Add(Convert.ToInt32(column.GetNumber(rowIndex).Value));
                                    break;
                                case TypeTag.Double:
                                    inserter.Add(Convert.ToDouble(column.GetNumber(rowIndex).Value));
                                    break;
                                case TypeTag.Numeric:
                                    inserter.Add(column.GetNumber(rowIndex).Value);
                                    break;
                                case TypeTag.Date:
                                    // Numbers are read as OLE Automation dates: the whole part
                                    // counts days and the fraction is the time of day, so 1.5
                                    // means one and a half days after the OA base. Date keeps only
                                    // the day.
                                    inserter.Add(_DecimalToDate(column.GetNumber(rowIndex).Value));
                                    break;
                                case TypeTag.Timestamp:
                                    inserter.Add(_DecimalToDateTime(column.GetNumber(rowIndex).Value));
                                    break;
                            }
                        }
                        else
                        {
                            if (type == TypeTag.Text)
                            {
                                switch (cellType)
                                {
                                    case CellType.Text:
                                        inserter.Add(column.GetText(rowIndex));
                                        break;
                                    case CellType.Number:
                                        // The invariant culture keeps a dot as the decimal
                                        // separator, so 1.5 becomes "1.5" whatever the machine's
                                        // culture.
                                        inserter.Add(Convert.ToString(column.GetNumber(rowIndex).Value, CultureInfo.InvariantCulture));
                                        break;
                                    case CellType.Boolean:
                                        inserter.Add(column.GetBoolean(rowIndex).Value.ToString());
                                        break;
                                    case CellType.Error:
                                        inserter.Add(column.GetError(rowIndex));
                                        break;
                                    case CellType.Nothing:
                                        inserter.AddNull();
                                        break;
                                    default:
                                        throw new Exception("Unsupported DSET CellType: " + cellType.ToString());
                                }
                            }
                            else
                            {
                                // A cell that is not a number, such as text or an empty cell, in a
                                // numeric, date or timestamp column becomes NULL instead of
                                // failing.
                                inserter.AddNull();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Row numbers in the message are 1-based, so row index 0 is reported as
                        // row #1; the underlying exception is kept as the inner exception.
                        throw new Exception(string.Format("Error occured when adding value in column [{0}] and row #{1} to a Hyper file.", column.Name, rowIndex + 1), ex);
                    }
                }
                inserter.EndRow();
            }
        }

        private static Date _DecimalToDate(decimal number)
        {
            var dateTime = _DecimalToDateTime(number);
            return new Date(dateTime.Year, dateTime.Month, dateTime.Day);
        }

        private static DateTime _DecimalToDateTime(decimal number)
        {
            // The value passes through double, so a decimal with more digits than a double holds
            // is rounded first.
            return DateTime.FromOADate(Convert.ToDouble(number));
        }
    }
}
