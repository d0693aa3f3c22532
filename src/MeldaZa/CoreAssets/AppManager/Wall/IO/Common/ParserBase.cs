namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Common
{
    /// <summary>
    /// Base of the keyword text parsers.
    /// </summary>
    public abstract class ParserBase
    {
    }
}
