namespace dl
{
    /// <summary>
    /// Marks the keyword text importers (grid, loads, load combinations).
    /// </summary>
    public interface ICombinationImporter
    {
    }
}
