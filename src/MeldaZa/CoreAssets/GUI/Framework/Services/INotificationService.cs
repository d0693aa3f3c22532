/*
 * Declares how messages reach the notifications list: info, warning and error, each tagged with an
 * OperationSourceInfo. Warnings and errors also have an overload that takes an exception. A plain
 * string converts implicitly into the source.
 */
using System;
using MeldaZa.CoreAssets.GUI.Framework.Tools;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Collects messages for the notifications list.
    /// </summary>
    public interface INotificationService
    {
        void PublishInfo(OperationSourceInfo source, string message);

        void PublishWarning(OperationSourceInfo source, string message);

        void PublishWarning(OperationSourceInfo source, string message, Exception exception);

        void PublishError(OperationSourceInfo source, string message);

        void PublishError(OperationSourceInfo source, string message, Exception exception);
    }
}
