using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.Products.Wall.Editor.Results
{
    /// <summary>
    /// Generic data item class that contains message and additional user data.
    /// </summary>
    public sealed class MessageDataItem: NotifyPropertyChangedObjectBase
    {
        /// <summary>
        /// Changing Message raises no change notification, so a bound view will not refresh when it
        /// is reassigned.
        /// </summary>
        private string message;

        /// <summary>
        /// Initializes an instance of the <see cref="MessageDataItem"/> class.
        /// </summary>
        /// <param name="message">The message of the item.</param>
        public MessageDataItem(string message)
        {
            Message = message;
        }

        /// <summary>
        /// Initializes an instance of the <see cref="MessageDataItem"/> class.
        /// </summary>
        public MessageDataItem()
        {}

        /// <summary>
        /// Gets or sets the message of the item.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
    }
}
