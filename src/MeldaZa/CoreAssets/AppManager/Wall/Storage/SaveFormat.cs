namespace MeldaZa.CoreAssets.AppManager.Wall.Storage
{
    /// <summary>
    /// The project file formats: Legacy is the old binary project (read only), Json the current
    /// .walx project (a ZIP with a manifest and the XML model).
    /// </summary>
    public enum SaveFormat
    {
        Legacy,
        Json
    }
}
