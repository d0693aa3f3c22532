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

    /// <summary>The print options panel of the report viewer (OptionsPanelViewModel).</summary>
    internal interface IReportExportService
    {
        OptionsPanelView View { get; }
    }
}
