namespace TordaNix.Data
{
    /// <summary>
    /// One named column of a dataset; each getter returns null unless the cell at rowIndex holds
    /// that type.
    /// </summary>
    public interface IColumn
    {
        string Name { get; }
        int Length { get; }
        string GetError(int rowIndex);
        string GetText(int rowIndex);
        decimal? GetNumber(int rowIndex);
        bool? GetBoolean(int rowIndex);
        Nothing GetNothing(int rowIndex);
        CellType GetType(int rowIndex);
    }
}
