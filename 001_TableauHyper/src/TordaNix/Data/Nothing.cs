namespace TordaNix.Data
{
    /// <summary>
    /// The value of an empty cell; all empty cells share <see cref="Instance"/>.
    /// </summary>
    public class Nothing
    {
        public static readonly Nothing Instance = new Nothing();

        private Nothing()
        {
        }
    }
}
