namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// One entry of the notifications list.
    /// </summary>
    public sealed class NotificationItem
    {
        public NotificationItem(string source, string message, NotificationItemType type)
        {
            Source = source;
            Message = message;
            Type = type;
        }

        /// <summary>
        /// Gets the name of the operation the message comes from.
        /// </summary>
        public string Source { get; }

        public string Message { get; }

        public NotificationItemType Type { get; }
    }
}
