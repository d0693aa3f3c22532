using System;
using System.Windows;

namespace App.WallReports
{
    /// <summary>A view model that hosts the results tables explorer.</summary>
    internal interface IResultsViewModelHost
    {
    }

    /// <summary>The settings dialog of the report viewer (SettingsViewModel).</summary>
    internal interface IReportPrintService
    {
        void ShowSettings(Window owner);
    }

    /// <summary>The settings dialog of the results tables (ResultsSettingsViewModel).</summary>
    internal interface IReportViewServices
    {
        void ShowSettings(Window owner);
    }

    /// <summary>A report viewer window the presenter can show and refresh.</summary>
    internal interface IReportViewHost
    {
    }

    /// <summary>Asks the report viewer to end the work in progress.</summary>
    internal sealed class ReportSaveRequest
    {
        public ReportSaveRequest(bool hideWindow)
        {
            HideWindow = hideWindow;
        }

        /// <summary>The window is hidden as well (the solver starts).</summary>
        public bool HideWindow { get; }
    }

    /// <summary>What a report or results window shows while its model is outdated.</summary>
    internal enum OutdatedModelDisplayMode
    {
        Message,
        MessageWithButton
    }

    /// <summary>Asks the report viewer to show a section.</summary>
    internal sealed class ReportNavigationEventArgs : EventArgs
    {
        public ReportNavigationEventArgs(string path)
        {
            Path = path;
        }

        /// <summary>The path of the section in the explorer tree.</summary>
        public string Path { get; }
    }
}
