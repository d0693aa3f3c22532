using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Failures;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using StringsText = MeldaZa.CoreAssets.Localizer.Strings;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{ 
    /// <summary>
    ///  The implementation of the information publishing service.
    /// </summary>
    public sealed class NotificationService : INotificationService
    {
        /// <summary>
        /// Exposed read-only through NotificationItems. It changes only through the Publish methods
        /// and the clear command.
        /// </summary>
        private readonly ObservableCollection<NotificationItem> notificationItems;
        private readonly ILayoutService layoutService;

        /// <summary>
        /// The simple constructor.
        /// </summary>
        /// <param name="commandFactory">Command factory to use.</param>
        /// <param name="layoutService">The service that allows to manipulate UI layout. The service must not be NULL.</param>
        public NotificationService(ICommandFactory commandFactory, ILayoutService layoutService)
        {
            CoreUtilities.Guard.RequireNotNull(commandFactory, "commandFactory", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUIFramework, "{2137AD98-A976-4729-9F86-052519AE737C}");
            CoreUtilities.Guard.RequireNotNull(layoutService, "layoutService", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUIFramework, "{469D51EF-24D3-4080-86F9-DD845AF3DF3A}");

            this.notificationItems = new ObservableCollection<NotificationItem>();

            this.layoutService = layoutService;

            // The clear command is always enabled, even when the list is empty.
            this.ClearNotificationItemsCommand = commandFactory.Create(MyExecuteClearNotificationItemsCommand, MyCanExecuteClearNotificationItemsCommand);
        }

        /// <summary>
        /// Publishes a specified information item.
        /// </summary>
        /// <param name="source">Operation source information.</param>
        /// <param name="message">The item to publish.</param>
        public void PublishInfo(OperationSourceInfo source, string message)
        {
            // Null, empty or whitespace-only messages are dropped silently, so no item is ever
            // created without text.
            if (string.IsNullOrWhiteSpace(message))
            {
                // not interested in info messages without message
                return;
            }

            this.notificationItems.Add(MyCreateItem(source, message, NotificationItemType.Info));
        }

        /// <summary>
        /// Publishes warning.
        /// </summary>
        /// <param name="source">Operation source information.</param>
        /// <param name="message">The content of the warning message.</param>
        public void PublishWarning(OperationSourceInfo source, string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                // not interested in warning messages without message
                return;
            }

            this.notificationItems.Add(MyCreateItem(source, message, NotificationItemType.Warning));
        }

        /// <summary>
        /// Publishes error.
        /// </summary>
        /// <param name="source">Operation source information.</param>
        /// <param name="message">The content of the error message.</param>
        public void PublishError(OperationSourceInfo source, string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                // not interested in error messages without message
                return;
            }

            this.notificationItems.Add(MyCreateItem(source, message, NotificationItemType.Error));
        }

        /// <summary>
        /// Publishes error.
        /// </summary>
        /// <param name="source">Operation source information.</param>
        /// <param name="message">The content of the error message.</param>
        /// <param name="exception">A reference to the exception. Must not be NULL.</param>
        public void PublishError(OperationSourceInfo source, string message, Exception exception)
        {
            // Unlike the overloads without an exception, a blank message is not dropped: it
            // becomes empty and the item holds only the formatted exception text.
            string content = message;
            if (string.IsNullOrWhiteSpace(content))
            {
                content = string.Empty;
            }

            content += ExceptionFormatter.GenerateFormattedString(exception);
            this.notificationItems.Add(MyCreateItem(source, content, NotificationItemType.Error));
        }

        /// <summary>
        /// Publishes warning.
        /// </summary>
        /// <param name="source">Operation source information.</param>
        /// <param name="message">The content of the warning message.</param>
        /// <param name="exception">A reference to the exception. Must not be NULL.</param>
        public void PublishWarning(OperationSourceInfo source, string message, Exception exception)
        {
            // A blank message is kept as an empty prefix, so the warning holds the formatted
            // exception alone.
            string content = message;
            if (string.IsNullOrWhiteSpace(content))
            {
                content = string.Empty;
            }

            content += ExceptionFormatter.GenerateFormattedString(exception);
            this.notificationItems.Add(MyCreateItem(source, content, NotificationItemType.Warning));
        }

        /// <summary>
        /// The collection of published notification items. Cannot be NULL.
        /// </summary>
        public IEnumerable<NotificationItem> NotificationItems { get { return this.notificationItems; } }

        /// <summary>
        /// Clears the published notification items.
        /// </summary>
        public ICommand ClearNotificationItemsCommand { get; private set; }

        private NotificationItem MyCreateItem(OperationSourceInfo operationSourceInfo,
            string message, NotificationItemType notificationItemType)
        {
            // The file path is appended only when both the path and the message have text.
            // Otherwise the message is stored unchanged.
            if (!string.IsNullOrWhiteSpace(operationSourceInfo.FilePath) && !string.IsNullOrWhiteSpace(message))
            {
                // Crop the text to [message content]{\r\n}<File>{full path}
                message
                    = (message.EndsWith(StringExtensions.AppendNewLine(string.Empty), StringComparison.CurrentCultureIgnoreCase)
                        ? message.NormalizeLineEnd()
                        : message.AppendNewLine(true))
                    + StringExtensions.AsLabel(StringsText.StringPath, true) 
                    +layoutService.CompactPath(operationSourceInfo.FilePath, 35);
            }

            return new NotificationItem(operationSourceInfo.CallerInfo, message, notificationItemType);
        }

        private static bool MyCanExecuteClearNotificationItemsCommand(object parameter)
        {
            return true;
        }

        private void MyExecuteClearNotificationItemsCommand(object parameter)
        {            
            this.notificationItems.Clear();
        }
    }
}
