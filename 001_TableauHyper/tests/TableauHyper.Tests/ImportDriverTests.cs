/*
 * Checks ImportDriver against files written by DsetWriter. One test reads each cell type from both
 * column kinds through all six dataset getters. The other checks the three format errors the
 * driver reports. Each test writes the same temporary file, which Dispose deletes.
 */
using System;
using System.IO;
using TordaNix.Data;
using TordaNix.Drivers;
using Xunit;

namespace Tests
{
    public class ImportDriverTests : IDisposable
    {
        private readonly string _path = Path.GetTempFileName();

        public void Dispose() => File.Delete(_path);

        /// <summary>
        /// Result wraps a failure of the task in AggregateException, which is why the error checks
        /// unwrap InnerException.
        /// </summary>
        private IDataset _Import() => DriverFactory.GetImportDriver().ImportAsync(new ImportConfig(_path)).Result[0];

        /// <summary>
        /// Reads a cell through all six getters, so one comparison proves both the value and that
        /// every other getter gives null.
        /// </summary>
        private static (CellType, decimal?, string, bool?, Nothing, string) _Cell(IDataset dataset, int column, int row) =>
            (dataset.GetType(column, row), dataset.GetNumber(column, row), dataset.GetText(column, row),
                dataset.GetBoolean(column, row), dataset.GetNothing(column, row), dataset.GetError(column, row));

        [Fact]
        public void ReadsEveryCellTypeFromBothColumnKinds()
        {
            using (var writer = new DsetWriter(_path, 6))
            {
                writer.Constant("Number", 5, CellType.Number, 1.5m);
                writer.Constant("Text", 5, CellType.Text, "t");
                writer.Constant("Boolean", 5, CellType.Boolean, true);
                writer.Constant("Nothing", 5, CellType.Nothing);
                writer.Constant("Error", 5, CellType.Error, "#REF!");
                // The item indexes pick from the tables: number 1 is 1.5, text 1 is "t" and error
                // 0 is "#REF!".
                writer.Vocabulary("Vocabulary", new[] { "#REF!", "t" }, new[] { 0m, 1.5m },
                    (CellType.Number, 1), (CellType.Text, 1), (CellType.Boolean, 1), (CellType.Nothing, 0), (CellType.Error, 0));
            }
            var expected = new (CellType, decimal?, string, bool?, Nothing, string)[]
            {
                (CellType.Number, 1.5m, null, null, null, null),
                (CellType.Text, null, "t", null, null, null),
                (CellType.Boolean, null, null, true, null, null),
                (CellType.Nothing, null, null, null, Nothing.Instance, null),
                (CellType.Error, null, null, null, null, "#REF!"),
            };

            var dataset = _Import();

            // Constant columns declare five rows and the vocabulary has five items, so the dataset
            // is expected to report five rows.
            Assert.Equal(("data", 6, 5), (dataset.Name, dataset.ColumnsCount, dataset.RowsCount));
            for (int i = 0; i < expected.Length; i++)
            {
                // Row 4, the last row of each constant column, and row i of the vocabulary column
                // must both equal the same expected cell.
                Assert.Equal(expected[i], _Cell(dataset, i, 4));
                Assert.Equal(expected[i], _Cell(dataset, 5, i));
            }
        }

        [Fact]
        public void RejectsAnotherFormatAnUnknownColumnKindAndAnUnknownCellType()
        {
            // Four bytes that aren't "DSET" fail the header check.
            File.WriteAllText(_path, "XSET");
            Assert.Contains("Not a DSET file", Assert.Throws<AggregateException>(() => _Import()).InnerException.Message);

            using (var writer = new DsetWriter(_path, 1))
            {
                writer.Write("Column");
                // Kind 2 is neither constant (0) nor vocabulary (1).
                writer.Write((byte)2);
            }
            Assert.Contains("Unknown DSET column kind 2", Assert.Throws<AggregateException>(() => _Import()).InnerException.Message);

            using (var writer = new DsetWriter(_path, 1))
            {
                // Cell type 5 is above Error and must be rejected when the item is read.
                writer.Vocabulary("Column", new string[0], new decimal[0], ((CellType)5, 0));
            }
            Assert.Contains("Unknown DSET cell type 5", Assert.Throws<AggregateException>(() => _Import()).InnerException.Message);
        }
    }
}
