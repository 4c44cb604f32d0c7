namespace TordaNix.Data
{
    /// <summary>
    /// The meaning of Index depends on Type. For Text and Error it points into the strings array,
    /// for Number into the decimals array, and for Boolean it holds the value itself.
    /// </summary>
    internal struct VocabularyItem
    {
        public VocabularyItem(CellType type, int index)
        {
            Type = type;
            Index = index;
        }

        public CellType Type { get; }

        public int Index { get; }
    }

    /// <summary>
    /// A helper class to speed-up the reading of the columns. It holds arrays of strings
    /// and decimals and maps each item to its type and an index in those arrays.
    /// </summary>
    internal class Vocabulary
    {
        /// <summary>
        /// One item per cell, indexed by the cell position passed to the getters.
        /// </summary>
        private readonly VocabularyItem[] _items;

        /// <summary>
        /// The array of strings
        /// </summary>
        private readonly string[] _strings;

        /// <summary>
        /// The array of decimals
        /// </summary>
        private readonly decimal[] _decimals;

        /// <summary>
        /// Ctor, initializes the vocabulary with items
        /// </summary>
        /// <param name="strings">An array of strings to hold</param>
        /// <param name="decimals">An array of decimals to hold</param>
        /// <param name="items">An array of vocabulary items</param>
        public Vocabulary(string[] strings, decimal[] decimals, VocabularyItem[] items)
        {
            _strings = strings;
            _decimals = decimals;
            _items = items;
        }

        public string GetError(int i)
        {
            var item = _items[i];
            return item.Type != CellType.Error ? null : _strings[item.Index];
        }

        public string GetText(int i)
        {
            var item = _items[i];
            return item.Type != CellType.Text ? null : _strings[item.Index];
        }

        public decimal? GetNumber(int i)
        {
            var item = _items[i];
            // The decimal is boxed into a nullable only when the item is a Number, so other types
            // give null rather than a default of zero.
            return item.Type != CellType.Number ? null : (decimal?)_decimals[item.Index];
        }

        public bool? GetBoolean(int i)
        {
            var item = _items[i];
            // Index 1 means true and any other index means false; no array is read.
            return item.Type != CellType.Boolean ? null : (bool?)(item.Index == 1);
        }

        public Nothing GetNothing(int i)
        {
            var item = _items[i];
            // The shared Nothing.Instance is returned and Index is not used.
            return item.Type != CellType.Nothing ? null : Nothing.Instance;
        }

        public CellType GetType(int i)
        {
            return _items[i].Type;
        }
    }
}
