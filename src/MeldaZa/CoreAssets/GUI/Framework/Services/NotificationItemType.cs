namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Severity of a notification item.
    /// </summary>
    public enum NotificationItemType
    {
        Info,
        Warning,
        Error,
    }
}
