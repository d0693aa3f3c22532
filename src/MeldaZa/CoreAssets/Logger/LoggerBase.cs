namespace MeldaZa.CoreAssets.Logger
{
    /// <summary>
    /// The service type of the log sink the main window receives.
    /// </summary>
    public abstract class LoggerBase
    {
    }
}
