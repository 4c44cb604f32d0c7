/*
 * Writes a DSET file in exactly the order ImportDriver reads it: the header, one dataset named
 * "data" and the announced column count, then whatever Constant and Vocabulary calls follow.
 * Nothing checks that the number of columns written matches the count, which also lets tests write
 * broken files by hand.
 */
using System.IO;
using System.Text;
using TordaNix.Data;

namespace Tests
{
    /// <summary>
    /// Writes a DSET file holding one dataset; the caller adds exactly the columns it announces.
    /// </summary>
    internal class DsetWriter : BinaryWriter
    {
        public DsetWriter(string path, int columnCount) : base(File.Create(path))
        {
            Write(Encoding.ASCII.GetBytes("DSET"));
            // The count of datasets in the file.
            Write(1);
            Write("data");
            Write(columnCount);
        }

        public void Constant(string name, int rows, CellType type, object value = null)
        {
            Write(name);
            // Kind 0 marks a constant column.
            Write((byte)0);
            Write(rows);
            Write((byte)type);
            // Nothing matches a null value, so no value bytes follow, which is what the reader
            // expects for a Nothing cell. The value's type must match the cell type, since the
            // reader decodes it by that type alone.
            switch (value)
            {
                case decimal number: Write(number); break;
                case string text: Write(text); break;
                case bool boolean: Write(boolean); break;
            }
        }

        public void Vocabulary(string name, string[] strings, decimal[] decimals, params (CellType Type, int Index)[] items)
        {
            Write(name);
            // Kind 1 marks a vocabulary column.
            Write((byte)1);
            Write(strings.Length);
            foreach (var text in strings)
            {
                Write(text);
            }
            Write(decimals.Length);
            foreach (var number in decimals)
            {
                Write(number);
            }
            Write(items.Length);
            foreach (var item in items)
            {
                Write((byte)item.Type);
                Write(item.Index);
            }
        }
    }
}
