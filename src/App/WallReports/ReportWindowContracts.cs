using System;
using System.ComponentModel;
using System.Windows;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views;

namespace App.WallReports
{
    /// <summary>The report viewer dialog as the presenter drives it (WallReportExplorerViewModel2).</summary>
    internal interface IReportHostSettings
    {
        ReporterMainWindow View { get; }

        bool IsCurrentlyRebuilding();

        /// <summary>Ends any report work in progress; hides the window when the request asks so.</summary>
        bool OnReportSaving(ReportSaveRequest request);

        /// <summary>True while the shown report matches the current model.</summary>
        bool HasMessagesToBeUpdated();

        void Activate();

        /// <summary>Loads the current model into the report and shows the window.</summary>
        void OnLoaderWindowClosed(IGenericLoaderWindow loaderWindow);
    }

    /// <summary>The results tables dialog as the presenter drives it (WallResultsViewModel).</summary>
    internal interface IResultsExplorerHost
    {
        IResultsModel View { get; }

        /// <summary>Shows the window and loads the tables of the current model.</summary>
        void OnLoaderWindowShown(IGenericLoaderWindow loaderWindow);
    }

    /// <summary>A view model that hosts the results tables explorer.</summary>
    internal interface IResultsViewModelHost
    {
    }

    /// <summary>The results tables window (ResultsMainWindow).</summary>
    internal interface IResultsModel : IView
    {
        Visibility Visibility { get; }

        /// <summary>The size of the area the tables are shown in.</summary>
        Size MainContentGridSize { get; }

        event CancelEventHandler Closing;

        void Show();

        void Close();

        void BringToFront();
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

    /// <summary>The print options panel of the report viewer (OptionsPanelViewModel).</summary>
    internal interface IReportExportService
    {
        OptionsPanelView View { get; }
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
