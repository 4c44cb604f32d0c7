/*
 * Tests the DsetToHyper command end to end. Each test writes a DSET file with DsetWriter and a
 * metadata XML into a temporary folder. It then starts TableauHyper.dll through ProgramRunner and
 * checks the exit code, the console output and the table written to out.hyper. The exit code is 0
 * on success, 1 for wrong arguments and 2 for data or metadata that can't be converted; on failure
 * no output file may remain. One test calls the command in-process with a cancelled token.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using TordaNix.Data;
using Xunit;

namespace Tests
{
    public class DsetToHyperTests : IDisposable
    {
        /// <summary>
        /// Names one column of each supported type and no schema or table name; "Huge" is left out,
        /// so it isn't converted.
        /// </summary>
        private const string ALL_CELL_KINDS_IN_EVERY_TYPE = @"<Table>
            <Column><Name>Int</Name><Type>Int</Type></Column>
            <Column><Name>Numeric</Name><Type>Numeric</Type><Precision>5</Precision><Scale>1</Scale></Column>
            <Column><Name>Double</Name><Type>Double</Type></Column>
            <Column><Name>Date</Name><Type>Date</Type></Column>
            <Column><Name>Timestamp</Name><Type>Timestamp</Type></Column>
            <Column><Name>Text</Name><Type>Text</Type></Column></Table>";

        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own folder, which
        /// Dispose deletes with its contents.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        // Absolute paths start with a slash, which marks an option name, so files are given
        // relative to the program's folder.
        private string _Path(string name) => Path.GetRelativePath(AppContext.BaseDirectory, Path.Combine(_dir, name));

        /// <summary>
        /// Writes the metadata, passes the three required file options and appends any extra
        /// arguments given.
        /// </summary>
        private (int ExitCode, string Output) _Convert(string metadataXml, params string[] moreArgs)
        {
            File.WriteAllText(Path.Combine(_dir, "meta.xml"), metadataXml);
            var args = new[] { "DsetToHyper", "/InputFile", _Path("in.dset"), "/OutputFile", _Path("out.hyper"), "/MetadataFile", _Path("meta.xml") };
            return ProgramRunner.Run("TableauHyper.dll", args.Concat(moreArgs).ToArray());
        }

        /// <summary>
        /// Writes seven columns: a constant "Huge" of 1e12 in five rows, then six vocabulary
        /// columns of five rows each. Their rows hold, in order, the number 2.5, the text "a", a
        /// boolean, an empty cell and the error "#N/A".
        /// </summary>
        private void _WriteEveryCellKindInEveryColumn()
        {
            var names = new[] { "Int", "Numeric", "Double", "Date", "Timestamp", "Text" };
            using (var writer = new DsetWriter(Path.Combine(_dir, "in.dset"), names.Length + 1))
            {
                // Every row holds the value, so the test that converts it to Int expects the
                // message to name row #1.
                writer.Constant("Huge", 5, CellType.Number, 1e12m);
                foreach (var name in names)
                {
                    writer.Vocabulary(name, new[] { "a", "#N/A" }, new[] { 2.5m },
                        (CellType.Number, 0), (CellType.Text, 0), (CellType.Boolean, 1), (CellType.Nothing, 0), (CellType.Error, 1));
                }
            }
        }

        private string _Output() => File.ReadAllText(Path.Combine(_dir, "out.hyper"));

        [Fact]
        public void ConvertsDsetIntoTheTableTheMetadataDescribes()
        {
            using (var writer = new DsetWriter(Path.Combine(_dir, "in.dset"), 3))
            {
                writer.Constant("Region", 2, CellType.Text, "North");
                writer.Vocabulary("Sales", new string[0], new[] { 10.25m, 7m }, (CellType.Number, 0), (CellType.Number, 1));
                writer.Constant("Unused", 2, CellType.Boolean, true);
            }

            // The Unused column isn't named in the metadata and is left out. Columns follow the
            // metadata's order, not the file's. _Path("") gives the temporary folder itself as the
            // logs folder.
            var (exitCode, output) = _Convert(@"<Table Schema=""S"" Name=""T"">
                <Column><Name>Sales</Name><Type>Numeric</Type><Precision>10</Precision><Scale>2</Scale></Column>
                <Column><Name>Region</Name><Type>Text</Type></Column></Table>", "/LogsDir", _Path(""));

            Assert.True(exitCode == 0, output);
            // The expected text has a "Schema.Name" line, one name and type line per column, then
            // one tab-separated line per row. The constant Region value repeats on both rows.
            Assert.Equal("S.T\nSales\tNUMERIC(10,2)\nRegion\tTEXT\n10.25\tNorth\n7\tNorth\n", _Output());
            Assert.True(File.Exists(Path.Combine(_dir, "hyperd.log")));
        }

        [Fact]
        public void ConvertsNumbersIntoEveryTypeAndOtherCellsIntoTextOrNull()
        {
            _WriteEveryCellKindInEveryColumn();

            var (exitCode, output) = _Convert(ALL_CELL_KINDS_IN_EVERY_TYPE);

            Assert.True(exitCode == 0, output);
            // A table without Schema or Name attributes is expected as Extract.Extract. The number
            // 2.5 becomes 2 in Int and 1900-01-01 12:00:00 as a timestamp, so Date drops the half
            // day that Timestamp keeps. Other cells are NULL in every type but Text, where text,
            // boolean and error are written as text.
            Assert.Equal("Extract.Extract\nInt\tINT\nNumeric\tNUMERIC(5,1)\nDouble\tDOUBLE\nDate\tDATE\nTimestamp\tTIMESTAMP\nText\tTEXT\n"
                + "2\t2.5\t2.5\t1900-01-01\t1900-01-01 12:00:00\t2.5\n"
                + "NULL\tNULL\tNULL\tNULL\tNULL\ta\n"
                + "NULL\tNULL\tNULL\tNULL\tNULL\tTrue\n"
                + "NULL\tNULL\tNULL\tNULL\tNULL\tNULL\n"
                + "NULL\tNULL\tNULL\tNULL\tNULL\t#N/A\n", _Output());
        }

        /// <summary>
        /// The cases are: no command; an unknown command; a bare word; an option repeated with
        /// other casing; a parent process id that isn't a positive number; an option with no value;
        /// a missing metadata option; a missing input file; an output equal to the metadata file; a
        /// missing metadata file; and a missing logs folder.
        /// </summary>
        [Theory]
        [InlineData]
        [InlineData("HyperToDset")]
        [InlineData("DsetToHyper", "in.dset")]
        [InlineData("DsetToHyper", "/InputFile", "a", "/inputfile", "b")]
        [InlineData("DsetToHyper", "/ParentProcessId", "first")]
        [InlineData("DsetToHyper", "/ParentProcessId", "0")]
        [InlineData("DsetToHyper", "/CancellationEventName")]
        [InlineData("DsetToHyper", "/InputFile", "@in.dset", "/OutputFile", "@out.hyper")]
        [InlineData("DsetToHyper", "/InputFile", "@none.dset", "/OutputFile", "@out.hyper", "/MetadataFile", "@meta.xml")]
        [InlineData("DsetToHyper", "/InputFile", "@in.dset", "/OutputFile", "@meta.xml", "/MetadataFile", "@meta.xml")]
        [InlineData("DsetToHyper", "/InputFile", "@in.dset", "/OutputFile", "@out.hyper", "/MetadataFile", "@none.xml")]
        [InlineData("DsetToHyper", "/InputFile", "@in.dset", "/OutputFile", "@out.hyper", "/MetadataFile", "@meta.xml", "/LogsDir", "@none")]
        public void RejectsWrongArgumentsWithExitCodeOne(params string[] args)
        {
            // Both files exist, so each case fails only on the fault it names.
            File.WriteAllText(Path.Combine(_dir, "in.dset"), "");
            File.WriteAllText(Path.Combine(_dir, "meta.xml"), "");

            // A leading "@" marks a file name that is turned into a path relative to the program's
            // folder.
            var (exitCode, output) = ProgramRunner.Run("TableauHyper.dll", Array.ConvertAll(args, a => a.StartsWith("@") ? _Path(a.Substring(1)) : a));

            Assert.Equal(1, exitCode);
            Assert.StartsWith("Wrong arguments.", output);
            Assert.False(File.Exists(Path.Combine(_dir, "out.hyper")));
        }

        [Theory]
        [InlineData("<Column><Name>Text</Name><Type>String</Type></Column>", "Unsupported column type String")]
        [InlineData("<Column><Name>Int</Name><Type>Int</Type><Scale>x</Scale></Column>", "Wrong scale value")]
        [InlineData("<Column><Name>Numeric</Name><Type>Numeric</Type></Column>", "Wrong precision specified")]
        [InlineData("<Column><Name>Numeric</Name><Type>Numeric</Type><Precision>4</Precision><Scale>4</Scale></Column>", "Wrong scale specified")]
        [InlineData("<Column><Name>Text</Name><Type>Text</Type><Precision>4</Precision></Column>", "Precision or/and scale specified")]
        [InlineData("<Column><Name>Missing</Name><Type>Text</Type></Column>", "First missing column: [Missing]")]
        [InlineData("<Column><Name>Text</Name><Type>Text</Type></Column><Column><Name>Huge</Name><Type>Int</Type></Column>", "column [Huge] and row #1")]
        public void FailsWithExitCodeTwoAndLeavesNoOutputFile(string columnsXml, string message)
        {
            // The file holds every cell kind, so each metadata case below reaches the same data.
            _WriteEveryCellKindInEveryColumn();

            var (exitCode, output) = _Convert("<Table>" + columnsXml + "</Table>");

            Assert.Equal(2, exitCode);
            Assert.Contains(message, output);
            Assert.False(File.Exists(Path.Combine(_dir, "out.hyper")));
        }

        [Theory]
        [InlineData("<Column><Name>Text</Name><Type>Text</Type></Column>")]
        [InlineData("")]
        public void ReportsCancellationWhileReadingMetadataOrDset(string columnsXml)
        {
            _WriteEveryCellKindInEveryColumn();
            File.WriteAllText(Path.Combine(_dir, "meta.xml"), "<Table>" + columnsXml + "</Table>");
            // The option names carry no slash here, and the folder is passed with them.
            var options = new TableauHyper.DsetToHyperCommandOptions(new Dictionary<string, string> {
                { "InputFile", "in.dset" }, { "OutputFile", "out.hyper" }, { "MetadataFile", "meta.xml" } }, _dir);

            // The token is cancelled from the start, so the command must throw whether it has
            // metadata columns to read or none.
            Assert.ThrowsAny<OperationCanceledException>(() => TableauHyper.DsetToHyperCommand.Execute(options, new CancellationToken(true)));
        }
    }
}
