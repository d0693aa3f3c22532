using System;
using System.Collections.Generic;
using System.Linq;
using App.WallReports;
using ContentRendering;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using ReportGeneration;
using Telerik.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels
{
    /// <summary>
    /// The tree of result tables of the results window: which table is shown, its renderer, and the
    /// export of the shown table to a file.
    /// </summary>
    internal abstract class ResultsExplorerViewModelBase : NotifyPropertyChangedObjectBase
    {
        private ResultsContentOption shownContentOption;
        private ContentRenderer selectedRenderer;
        private string tableTitle;
        private bool isBusy;
        private bool isNavigationEnabled;

        protected ResultsExplorerViewModelBase(FeaturesDescriptor2 featuresDescriptor, ReporterSettings2 settingsManager, IFileSystemService fileSystemService, ExceptionHandlerType exceptionHandler)
        {
            FeaturesDescriptor = featuresDescriptor;
            SettingsManager = settingsManager;
            FileSystemService = fileSystemService;
            ExceptionHandler = exceptionHandler;
        }

        public FeaturesDescriptor2 FeaturesDescriptor { get; }

        public ReporterSettings2 SettingsManager { get; }

        protected IFileSystemService FileSystemService { get; }

        protected ExceptionHandlerType ExceptionHandler { get; }

        /// <summary>The top items of the tree.</summary>
        public RadObservableCollection<ResultsContentOption> Items { get; } = new RadObservableCollection<ResultsContentOption>();

        /// <summary>The tables of the tree (no headers), in tree order.</summary>
        public RadObservableCollection<ResultsContentOption> NonHeaderOptions { get; } = new RadObservableCollection<ResultsContentOption>();

        /// <summary>The tables one can move to.</summary>
        protected IList<ResultsContentOption> NavigationIndex => NonHeaderOptions;

        public ResultsContentOption ShownContentOption
        {
            get => shownContentOption;
            set => SetProperty(ref shownContentOption, value);
        }

        public ContentRenderer SelectedRenderer
        {
            get => selectedRenderer;
            set => SetProperty(ref selectedRenderer, value);
        }

        public string TableTitle
        {
            get => tableTitle;
            set => SetProperty(ref tableTitle, value);
        }

        public bool IsBusy
        {
            get => isBusy;
            set => SetProperty(ref isBusy, value);
        }

        /// <summary>How long a refresh runs before the busy message shows.</summary>
        public TimeSpan ShowBusyMessageAfter { get; set; }

        public bool IsNavigationEnabled
        {
            get => isNavigationEnabled;
            set => SetProperty(ref isNavigationEnabled, value);
        }

        public bool AutoAdjustColumnWidth { get; set; } = true;

        public double CurrentAvailableWidth { get; private set; }

        /// <summary>What is shown under the tree.</summary>
        public virtual object BottomContent => null;

        public abstract bool HideInactiveItems { get; }

        /// <summary>The table shown when nothing else is.</summary>
        protected abstract ResultsContentOption DefaultOption { get; }

        public void SetContentWidth(double width)
        {
            CurrentAvailableWidth = width;
        }

        /// <summary>Saves the shown table (or the default one) to a file.</summary>
        public void ExportShownContent(ReportFileFormat reportFormat, string path)
        {
            ExportContent(ShownContentOption ?? DefaultOption, reportFormat, path);
        }

        /// <summary>Shows the chosen table again, with the current ranges.</summary>
        public void RefreshResultsOption()
        {
            if (CanExecuteRefresh(null))
            {
                RefreshOption(ShownContentOption, true);
            }
        }

        /// <summary>Shows the table chosen in the tree.</summary>
        public void ShowOption(ResultsContentOption option)
        {
            if (option != null && !option.IsHeader)
            {
                RefreshOption(option);
            }
        }

        public virtual void OnClosing()
        {
            IsBusy = false;
        }

        protected abstract void ExportContent(ResultsContentOption singleItem, ReportFileFormat reportFormat, string formatPath);

        protected abstract bool CanExecuteRefresh(object parameter);

        protected abstract string GetFileName();

        protected abstract void RefreshOption(ResultsContentOption singleItem, bool refreshOptions = false);

        /// <summary>Expands or collapses every item of the tree.</summary>
        protected virtual void SetExpanded(bool isAllOptionsEnabledChanged)
        {
            ToggleAllItems(item => item.IsExpanded = isAllOptionsEnabledChanged);
        }

        /// <summary>Forgets the shown table before another model is loaded.</summary>
        protected void ResetNavigation()
        {
            IsNavigationEnabled = false;
            ShownContentOption = null;
            SelectedRenderer = null;
        }

        /// <summary>
        /// Shows the table that was shown before the model was loaded again, or the default table
        /// for another file or when that table is gone.
        /// </summary>
        protected void RestoreNavigationState(bool isNewFile)
        {
            ResultsContentOption option = ShownContentOption;
            if (isNewFile || option == null || !NavigationIndex.Contains(option))
            {
                option = DefaultOption;
            }

            ShownContentOption = option;
        }

        /// <summary>Tells the view the state of every item and shows the chosen table for the model just loaded.</summary>
        protected void OnModelChanged()
        {
            RaisePropertyChanged(nameof(Items));
            ToggleAllItems(item => item.RaiseOptionStateChanged());
            if (ShownContentOption != null)
            {
                RefreshOption(ShownContentOption, true);
            }
        }

        /// <summary>Opens the tree down to the shown table.</summary>
        protected void UpdateDocumentReport(ResultsContentOption singleItem)
        {
            singleItem?.Expand();
        }

        /// <summary>Runs the action on every item of the tree, depth first.</summary>
        protected void ToggleAllItems(Action<ResultsContentOption> action)
        {
            var stack = new Stack<ResultsContentOption>(Items.Reverse());
            while (stack.Count > 0)
            {
                ResultsContentOption item = stack.Pop();
                action(item);
                foreach (ResultsContentOption child in item.Children.OfType<ResultsContentOption>().Reverse())
                {
                    stack.Push(child);
                }
            }
        }
    }
}
