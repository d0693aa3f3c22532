namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Layout helpers the services use for display texts.
    /// </summary>
    public interface ILayoutService
    {
        /// <summary>
        /// Shortens a path to at most <paramref name="length"/> characters.
        /// </summary>
        string CompactPath(string path, int length);
    }
}
