namespace dl
{
    /// <summary>
    /// Base of the keyword text exporters (grid, loads, load combinations).
    /// </summary>
    public abstract class ExporterBase
    {
    }
}
