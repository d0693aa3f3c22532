namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads
{
    /// <summary>
    /// Reads the LOADCASES, POINTS and LOADS sections of a loads text file.
    /// </summary>
    public interface ILoadsParser
    {
        Parsing.ParseResult<Model.Loads> ParseLoads();
    }
}
