namespace MeldaZa.CoreAssets.Infrastructure.Exceptions
{
    /// <summary>
    /// The part of the program that raised a failure.
    /// </summary>
    public enum Component
    {
        AppManager,
        DataExchange,
        DesktopControls,
        GUI,
        GUIFramework,
        Geometry,
        Infrastructure,
        Logger,
        LoggerLog4Net,
        SectionEditor,
        StorageFile,
        Units,
    }
}
