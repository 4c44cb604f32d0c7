/*
 * Adapts a Vocabulary to IColumn: every cell getter passes the row index straight to the
 * vocabulary, which decides the cell's type and value, while the column keeps only the name and
 * the row count it was given. ImportDriver builds it with the count of vocabulary items as its
 * length.
 */
namespace TordaNix.Data
{
    /// <summary>
    /// Column whose cells are items of a <see cref="Vocabulary"/>, one item per row.
    /// </summary>
    internal class VocabularyColumn : IColumn
    {
        private readonly Vocabulary _vocabulary;

        public VocabularyColumn(Vocabulary vocabulary, int length, string name)
        {
            _vocabulary = vocabulary;
            Length = length;
            Name = name;
        }

        public string Name { get; }
        public int Length { get; }

        public string GetError(int rowIndex) => _vocabulary.GetError(rowIndex);

        public string GetText(int rowIndex) => _vocabulary.GetText(rowIndex);

        public decimal? GetNumber(int rowIndex) => _vocabulary.GetNumber(rowIndex);

        public bool? GetBoolean(int rowIndex) => _vocabulary.GetBoolean(rowIndex);

        public Nothing GetNothing(int rowIndex) => _vocabulary.GetNothing(rowIndex);

        public CellType GetType(int rowIndex) => _vocabulary.GetType(rowIndex);
    }
}
