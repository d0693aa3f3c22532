using System;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.Logger;

namespace App.WallReports
{
    /// <summary>What the report and results windows of this product offer.</summary>
    internal interface FeaturesDescriptor2
    {
    }

    /// <summary>The features of the wall product's reporter.</summary>
    internal sealed class WallFeaturesDescriptor : FeaturesDescriptor2
    {
    }

    /// <summary>Logs and shows the failures of the report and results windows.</summary>
    internal interface ExceptionHandlerType
    {
        ILogger Logger { get; }

        void ShowMessageBox(Exception exception);
    }

    /// <summary>Logs a report failure and tells the user.</summary>
    internal sealed class ReportExceptionHandler : ExceptionHandlerType
    {
        private readonly IDialogService dialogService;

        public ReportExceptionHandler(ILogger logger, IDialogService dialogService)
        {
            Logger = logger;
            this.dialogService = dialogService;
        }

        public ILogger Logger { get; }

        public void ShowMessageBox(Exception exception)
        {
            Logger?.Log(LoggingLevel.Error, exception);
            dialogService.Error(exception.Message);
        }
    }
}

namespace App.WallReports
{
    /// <summary>
    /// Watches whether the model changed since the report or tables were built.
    /// </summary>
    internal interface IReportAvailabilityChecker
    {
        event EventHandler ReportSourceBecameInvalid;

        event EventHandler<ReportAvailabilityEventArgs> ReportAvailabilityChecked;

        bool IsEnabled { get; set; }

        /// <summary>No checks until the returned scope is disposed.</summary>
        IDisposable SuppressChecks();

        void SuppressChecksFor(TimeSpan interval);

        /// <summary>Takes the current model as the one the report shows.</summary>
        void TakeSnapshot();

        /// <summary>A checker of its own for one window, disabled with its parent.</summary>
        IReportAvailabilityChecker CreateChild();

        void StopTimer();
    }

    /// <summary>The result of one availability check.</summary>
    internal sealed class ReportAvailabilityEventArgs : EventArgs
    {
        public ReportAvailabilityEventArgs(bool isSourceValid)
        {
            IsSourceValid = isSourceValid;
        }

        public bool IsSourceValid { get; }
    }
}
