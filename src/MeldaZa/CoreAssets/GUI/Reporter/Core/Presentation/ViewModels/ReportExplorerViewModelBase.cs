using System;
using System.Collections.Generic;
using System.Linq;
using App.WallReports;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using ReportGeneration;
using Telerik.Windows.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.ViewModels
{
    /// <summary>
    /// The content tree of the report viewer: which sections go into the report, which node is
    /// selected, and the saved state of the tree.
    /// </summary>
    internal abstract class ReportExplorerViewModelBase : NotifyPropertyChangedObjectBase
    {
        private readonly ReporterSettings2 settings;
        private readonly Dictionary<string, bool> savedCheckedStates = new Dictionary<string, bool>();
        private ReportContentVisibilityOption selectedOption;
        private bool isNavigationEnabled;
        private bool isExplorerExpanded;

        protected ReportExplorerViewModelBase(FeaturesDescriptor2 featuresDescriptor, ExceptionHandlerType exceptionHandler, ApplicationContext2 applicationContext, ReporterSettings2 settings)
        {
            FeaturesDescriptor = featuresDescriptor;
            ExceptionHandler = exceptionHandler;
            ApplicationContext = applicationContext;
            this.settings = settings;
        }

        /// <summary>Raised when another node is selected.</summary>
        public event EventHandler<EventArgs> SelectionChanged;

        /// <summary>Raised when the viewer should show a section.</summary>
        public event EventHandler<ReportNavigationEventArgs> NavigationRequested;

        /// <summary>Raised when the report content changed and the report is to be made again.</summary>
        public event EventHandler DocumentContentReset;

        public FeaturesDescriptor2 FeaturesDescriptor { get; }

        protected ExceptionHandlerType ExceptionHandler { get; }

        protected ApplicationContext2 ApplicationContext { get; }

        /// <summary>The top nodes of the tree.</summary>
        public RadObservableCollection<ReportContentVisibilityOption> Items { get; } = new RadObservableCollection<ReportContentVisibilityOption>();

        /// <summary>What is shown under the tree.</summary>
        public virtual object BottomContent => null;

        public abstract bool HideInactiveItems { get; }

        public abstract bool SplitLongTables { get; set; }

        public ReportContentVisibilityOption SelectedOption
        {
            get => selectedOption;
            set
            {
                if (SetProperty(ref selectedOption, value))
                {
                    SelectionChanged?.Invoke(this, EventArgs.Empty);
                    if (value != null && IsNavigationEnabled)
                        NavigationRequested?.Invoke(this, new ReportNavigationEventArgs(value.Path()));
                }
            }
        }

        public bool IsNavigationEnabled
        {
            get => isNavigationEnabled;
            set => SetProperty(ref isNavigationEnabled, value);
        }

        /// <summary>Every node of the tree is expanded.</summary>
        public bool IsExplorerExpanded
        {
            get => isExplorerExpanded;
            set
            {
                if (SetProperty(ref isExplorerExpanded, value))
                    RaiseExplorerExpandedChanged(value);
            }
        }

        /// <summary>True while the saved state of the tree is being applied.</summary>
        protected bool IsLoadingExplorerConfiguration { get; private set; }

        /// <summary>False while changes of the tree must not be reported.</summary>
        protected bool IsRaisingEvents { get; set; } = true;

        /// <summary>Unselects the shown section, because the report it belonged to is gone.</summary>
        public void ClearReportDocument()
        {
            IsNavigationEnabled = false;
            SelectedOption = null;
        }

        protected virtual void RaiseExplorerExpandedChanged(bool value)
        {
            RecurseChildren(child => child.IsExpanded = value);
        }

        /// <summary>The chosen sections changed; the report is to be made again.</summary>
        protected virtual void OnResetDocumentContent()
        {
            if (IsRaisingEvents)
                DocumentContentReset?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Runs the action on every node of the tree, depth first.</summary>
        protected void RecurseChildren(Action<ReportContentVisibilityOption> action)
        {
            foreach (var item in Items.FlattenHierarchy(i => i.Children))
                action(item);
        }

        /// <summary>Tells the view that the nodes one can move to, and the state of every node, changed.</summary>
        protected void UpdateNavigationOptions()
        {
            RaisePropertyChanged(nameof(Items));
            RecurseChildren(child => child.RaiseOptionStateChanged());
            RaisePropertyChanged(nameof(HideInactiveItems));
        }

        /// <summary>Forgets the selection and the expanded nodes (another model was loaded).</summary>
        protected void ResetExplorerConfiguration()
        {
            SelectedOption = null;
            savedCheckedStates.Clear();
            RecurseChildren(child => child.IsExpanded = false);
        }

        /// <summary>Applies the saved state of the tree from the settings.</summary>
        protected void SetExplorerConfigurationVisibility()
        {
            IsLoadingExplorerConfiguration = true;
            try
            {
                Utils.ExplorerConfigurationHelper.ApplyExplorerConfiguration(settings.ReporterExplorerConfiguration, Items);
            }
            finally
            {
                IsLoadingExplorerConfiguration = false;
            }
        }

        /// <summary>Remembers which nodes are checked, before the tree is built again.</summary>
        protected void ResetVisibitilyOptions()
        {
            savedCheckedStates.Clear();
            RecurseChildren(child => savedCheckedStates[child.Path()] = child.IsChecked);
        }

        /// <summary>Checks again the nodes that were checked before the tree was built again.</summary>
        protected void RestoreVisibilityOptions()
        {
            RecurseChildren(child =>
            {
                if (savedCheckedStates.TryGetValue(child.Path(), out bool isChecked))
                    child.IsChecked = isChecked;
            });
        }
    }
}
