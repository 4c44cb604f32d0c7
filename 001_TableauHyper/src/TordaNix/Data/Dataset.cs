/*
 * A dataset built from an array of columns and a name. Each cell accessor passes the row index on
 * to the column at the given index.
 */
namespace TordaNix.Data
{
    internal class Dataset : IDataset
    {
        /// <summary>
        /// The internal constructor of the class
        /// </summary>
        /// <param name="columns">A list of columns of the dataset</param>
        /// <param name="name">A name of the dataset</param>
        public Dataset(IColumn[] columns, string name)
        {
            Columns = columns;
            Name = name;
        }

        public IColumn[] Columns { get; }

        public int ColumnsCount => Columns.Length;

        public string Name { get; }

        /// <summary>
        /// The row count is the length of the first column, or 0 when there are no columns, so a
        /// dataset without columns reports no rows.
        /// </summary>
        public int RowsCount => Columns.Length == 0 ? 0 : Columns[0].Length;

        public string GetError(int column, int rowIndex)
        {
            return Columns[column].GetError(rowIndex);
        }

        public string GetText(int column, int rowIndex)
        {
            return Columns[column].GetText(rowIndex);
        }

        public decimal? GetNumber(int column, int rowIndex)
        {
            return Columns[column].GetNumber(rowIndex);
        }

        public bool? GetBoolean(int column, int rowIndex)
        {
            return Columns[column].GetBoolean(rowIndex);
        }

        public Nothing GetNothing(int column, int rowIndex)
        {
            return Columns[column].GetNothing(rowIndex);
        }

        public CellType GetType(int column, int rowIndex)
        {
            return Columns[column].GetType(rowIndex);
        }
    }
}
