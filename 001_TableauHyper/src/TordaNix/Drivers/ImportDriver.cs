/*
 * Reads a DSET file into datasets on a thread-pool task. The header holds the four ASCII bytes
 * "DSET" and a dataset count. Each dataset holds a name and a column count, then its columns, each
 * a name and a kind byte. A constant column stores one typed value for all its rows. A vocabulary
 * column stores a string table, a decimal table and one typed item per row. Each string is a
 * BinaryReader length-prefixed string, so the file must be written field for field in this order.
 */
using System.IO;
using System.Text;
using System.Threading.Tasks;
using TordaNix.Data;

namespace TordaNix.Drivers
{
    /// <summary>
    /// Reads the datasets of a DSET file: "DSET", the dataset count, then each dataset's name and
    /// columns, as BinaryWriter writes them.
    /// </summary>
    internal class ImportDriver : IImportDriver
    {
        private const byte CONSTANT_KIND = 0;
        private const byte VOCABULARY_KIND = 1;

        public Task<IDataset[]> ImportAsync(ImportConfig config)
        {
            // The token is passed to Task.Run as well, so a token that is already cancelled
            // cancels the task before any file is opened.
            return Task.Run(() => _Read(config), config.Token);
        }

        private static IDataset[] _Read(ImportConfig config)
        {
            // Disposing the reader also closes the file stream, including when a check below
            // throws.
            using (var reader = new BinaryReader(File.OpenRead(config.FileName), Encoding.UTF8))
            {
                // A file shorter than four bytes gives fewer bytes, so the comparison fails and is
                // reported the same way as a wrong header.
                if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "DSET")
                {
                    throw new InvalidDataException("Not a DSET file: " + config.FileName);
                }
                var datasets = new IDataset[reader.ReadInt32()];
                for (int datasetIndex = 0; datasetIndex < datasets.Length; datasetIndex++)
                {
                    string name = reader.ReadString();
                    var columns = new IColumn[reader.ReadInt32()];
                    for (int columnIndex = 0; columnIndex < columns.Length; columnIndex++)
                    {
                        // Cancellation is checked only between columns, so a column that has
                        // started is always read to its end.
                        config.Token.ThrowIfCancellationRequested();
                        columns[columnIndex] = _ReadColumn(reader);
                    }
                    datasets[datasetIndex] = new Dataset(columns, name);
                }
                return datasets;
            }
        }

        private static IColumn _ReadColumn(BinaryReader reader)
        {
            string name = reader.ReadString();
            byte kind = reader.ReadByte();
            if (kind == CONSTANT_KIND)
            {
                int length = reader.ReadInt32();
                var type = _ReadCellType(reader);
                // The field order is length, cell type, then the value, whose encoding depends on
                // that type.
                return new ConstantColumn(length, _ReadConstant(reader, type), type, name);
            }
            if (kind != VOCABULARY_KIND)
            {
                throw new InvalidDataException("Unknown DSET column kind " + kind + " in column " + name);
            }
            // The three tables follow one another, each led by its Int32 count: strings, decimals,
            // then items.
            var strings = new string[reader.ReadInt32()];
            for (int i = 0; i < strings.Length; i++)
            {
                strings[i] = reader.ReadString();
            }
            var decimals = new decimal[reader.ReadInt32()];
            for (int i = 0; i < decimals.Length; i++)
            {
                decimals[i] = reader.ReadDecimal();
            }
            var items = new VocabularyItem[reader.ReadInt32()];
            for (int i = 0; i < items.Length; i++)
            {
                // C# evaluates arguments left to right, so the type byte is read before the Int32
                // index, which matches the order the items are written in.
                items[i] = new VocabularyItem(_ReadCellType(reader), reader.ReadInt32());
            }
            // Each item is one row, so the item count is the column length.
            return new VocabularyColumn(new Vocabulary(strings, decimals, items), items.Length, name);
        }

        private static CellType _ReadCellType(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            // Any byte above Error's value is rejected, so the reader relies on Error being the
            // highest cell type.
            if (type > (byte)CellType.Error)
            {
                throw new InvalidDataException("Unknown DSET cell type " + type);
            }
            return (CellType)type;
        }

        private static object _ReadConstant(BinaryReader reader, CellType type)
        {
            switch (type)
            {
                case CellType.Number: return reader.ReadDecimal();
                case CellType.Boolean: return reader.ReadBoolean();
                case CellType.Nothing: return Nothing.Instance;
                // Every type not listed here, Text and Error among them, is stored as a string.
                default: return reader.ReadString();
            }
        }
    }
}
