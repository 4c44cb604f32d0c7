namespace TordaNix.Data
{
    /// <summary>
    /// Column whose every cell holds the same value, so rowIndex is ignored by all getters.
    /// </summary>
    internal class ConstantColumn : IColumn
    {
        private readonly object _constant;
        private readonly CellType _type;

        /// <summary>
        /// Creates a new instance of ConstantColumn class that contains one constant
        /// </summary>
        /// <param name="length">The number of times the constant should occur in this column</param>
        /// <param name="constant">The value to return for all cells in this column</param>
        /// <param name="type">A type of constant</param>
        /// <param name="name">The name of this column</param>
        public ConstantColumn(int length, object constant, CellType type, string name)
        {
            // Length is stored as given, not checked against other columns of a dataset.
            Length = length;
            _constant = constant;
            _type = type;
            Name = name;
        }

        public string Name { get; }
        public int Length { get; }

        public string GetError(int rowIndex)
        {
            return _type == CellType.Error ? (string)_constant : null;
        }

        public string GetText(int rowIndex)
        {
            return _type == CellType.Text ? (string)_constant : null;
        }

        public decimal? GetNumber(int rowIndex)
        {
            // Each getter returns null unless the requested type equals the column type. The cast
            // expects the constant's runtime type to match that type, otherwise it throws
            // InvalidCastException.
            return _type == CellType.Number ? (decimal?)_constant : null;
        }

        public bool? GetBoolean(int rowIndex)
        {
            return _type == CellType.Boolean ? (bool?)_constant : null;
        }

        public Nothing GetNothing(int rowIndex)
        {
            return _type == CellType.Nothing ? (Nothing)_constant : null;
        }

        public CellType GetType(int rowIndex)
        {
            return _type;
        }
    }
}
