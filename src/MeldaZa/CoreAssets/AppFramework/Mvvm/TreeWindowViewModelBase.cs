using VisualTree;
using CoreUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MeldaZa.CoreAssets.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Services;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Dto;
using EditorServices;
using Panels;
using WallInfrastructure;

namespace MeldaZa.CoreAssets.AppFramework.Mvvm
{
    /// <summary>
    /// Defines a base for navigation window ("dialog settings like window") view-models.
    /// </summary>
    /// <typeparam name="TView">The type of view interacting with this view-model.</typeparam>
    internal class TreeWindowViewModelBase<TView> : ViewModel2<TView> where TView : class, IWindow, IPanelView
    {
        private readonly IDialogService dialogService;

        private readonly IErrorsHandlingService errorsHandler;
        private readonly IMouseAndKeyboardService mouseAndKeyboardService;
        /// <summary>
        /// Guards re-entrant showing for derived dialogs; the lock itself is not taken anywhere in
        /// this class.
        /// </summary>
        private readonly NonBlockingLock showLock = new NonBlockingLock();
        private ProjectDataTreeItem activeTreeItem;
        private ProjectDataTreeItem selectedTreeItem;
        private bool isInitialized;
        /// <summary>
        /// Set once InitializeViewModel has given every panel its data (InitializeData); until
        /// then the panels hold nothing to check or commit.
        /// </summary>
        private bool arePanelsLoaded;
        private readonly List<IProjectDataPanel> panels = new List<IProjectDataPanel>();
        private readonly RadObservableCollection<ProjectDataTreeItem> items = new RadObservableCollection<ProjectDataTreeItem>();
        private readonly RadObservableCollection<ProjectDataTreeItem> allItems = new RadObservableCollection<ProjectDataTreeItem>();
        private readonly DelegateCommand okCommand;
        private DelegateCommand applyCommand;
        private readonly DelegateCommand cancelCommand;
        private readonly DelegateCommand expandTreeCommand;
        private readonly DelegateCommand collapseTreeCommand;
        private readonly DelegateCommand handlePreviewInteractionCommand;
        private readonly DelegateCommand handlePreviewSelectionChangedCommand;
        /// <summary>
        /// True except while SetFirstAvaliablePanelActive runs, so only user navigation asks the
        /// outgoing panel to close.
        /// </summary>
        private bool blockItemNavigation = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeWindowViewModelBase{TView}"/> class.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="dialogService">The dialog suite.</param>
        /// <param name="errorsHandler">The exceptions handling service.</param>    
        /// <param name="mouseAndKeyboardService">Provides access to mouse and keyboard.</param>
        /// <exception cref="ArgumentNullException">Throw when any argument is <see langword="null"/>.</exception>
        protected TreeWindowViewModelBase(Lazy<TView> view, IServiceContainer services)
            : base(view, services)
        {
            this.dialogService = services.DialogService;
            this.errorsHandler = services.ErrorsHandler;
            this.mouseAndKeyboardService = services.MouseAndKeyboard;

            this.okCommand = new DelegateCommand(this.AcceptChanges);
            // Goes through the protected setter so a derived class can later swap in its own apply
            // command.
            this.ApplyCommand = new DelegateCommand(this.ApplyChanges);
            this.cancelCommand = new DelegateCommand(this.CancelChanges);
            this.collapseTreeCommand = new DelegateCommand(this.CollapseTree);
            this.expandTreeCommand = new DelegateCommand(this.ExpandTree);
            this.handlePreviewInteractionCommand = new DelegateCommand(this.PreviewInteraction);
            this.handlePreviewSelectionChangedCommand = new DelegateCommand(this.HandlePreviewSelectionChanged);
        }

        /// <summary>
        /// Gets the show lock.
        /// </summary>
        protected NonBlockingLock ShowLock { get => this.showLock; }

        /// <summary>
        /// Gets the panels.
        /// </summary>
        /// <value>
        /// The panels.
        /// </value>
        public List<IProjectDataPanel> Panels { get => this.panels; }

        /// <summary>
        /// Gets the items for the tree.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public RadObservableCollection<ProjectDataTreeItem> Items { get => this.items; }

        /// <summary>
        /// Gets the all items.
        /// </summary>
        /// <value>
        /// All items.
        /// </value>
        public RadObservableCollection<ProjectDataTreeItem> AllItems { get => this.allItems; }

        /// <summary>
        /// Gets the ok command.
        /// </summary>
        /// <value>
        /// The ok command.
        /// </value>
        public DelegateCommand OkCommand { get => this.okCommand; }

        /// <summary>
        /// Gets the apply command.
        /// </summary>
        /// <value>
        /// The apply command.
        /// </value>
        public DelegateCommand ApplyCommand
        {
            get => this.applyCommand;
            protected set => this.applyCommand = value;
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public DelegateCommand CancelCommand { get => this.cancelCommand; }

        /// <summary>
        /// Gets the expand tree command.
        /// </summary>
        /// <value>
        /// The expand tree command.
        /// </value>
        public DelegateCommand ExpandTreeCommand { get => this.expandTreeCommand; }

        /// <summary>
        /// Gets the collapse tree command.
        /// </summary>
        /// <value>
        /// The collapse tree command.
        /// </value>
        public DelegateCommand CollapseTreeCommand { get => this.collapseTreeCommand; }


        /// <summary>
        /// Gets the set selected command.
        /// </summary>
        /// <value>
        /// The set selected command.
        /// </value>
        public DelegateCommand HandlePreviewInteractionCommand { get => this.handlePreviewInteractionCommand; }

        /// <summary>
        /// Gets the handle selection changed command.
        /// </summary>
        /// <value>
        /// The handle selection changed command.
        /// </value>
        public DelegateCommand HandlePreviewSelectionChangedCommand { get => this.handlePreviewSelectionChangedCommand; }

        /// <summary>
        /// Gets or sets the active projectData tree item.
        /// </summary>
        /// <value>
        /// The active projectData tree item.
        /// </value>
        public ProjectDataTreeItem ActiveTreeItem
        {
            get => this.activeTreeItem;
            set
            {
                // Reference comparison; reassigning the current item does nothing, so its panel is
                // not refreshed again.
                if (this.activeTreeItem != value)
                {
                    this.ChangeActiveTreeItem(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected tree item.
        /// </summary>
        /// <value>
        /// The selected tree item.
        /// </value>
        public ProjectDataTreeItem SelectedTreeItem
        {
            get => this.selectedTreeItem;

            set
            {
                if (this.selectedTreeItem != value)
                {
                    this.selectedTreeItem = value;
                    // Headers can be selected in the tree but never become active, so the last
                    // real panel stays shown under a header.
                    if (value != null && !value.IsHeader && this.ActiveTreeItem != value)
                    {
                        this.ActiveTreeItem = value;
                    }

                    this.InvalidateCommands();
                    this.RaisePropertyChanged("SelectedTreeItem");
                }
            }
        }

        public override bool HasErrors
        {
            get
            {
                // True if any panel has errors, not only the active one, so the dialog as a whole
                // counts as invalid.
                return this.Panels.Any(x => x.CheckHasErrors());
            }
        }

        /// <summary>
        /// When true, clicks into the tree are swallowed while the active panel has errors, so the
        /// user cannot leave it.
        /// </summary>
        protected bool BlockInteractionWhenInError { get; set; } = true;

        /// <summary>
        /// Follows the last activated item, so reopening the dialog returns to the section that was
        /// open before.
        /// </summary>
        protected ProjectDataTreeItem TabToOpen { get; set; }

        /// <summary>
        /// Lets overrides tell a close caused by cancel from other closes; reset only after Close
        /// returns.
        /// </summary>
        protected bool IsCanceling { get; private set; }
        protected bool IsAcceptingChanges { get; private set; }
        protected bool IsApplyingChanges { get; private set; }

        /// <summary>
        /// Errors are cleared after showing even if showing throws, so a stale error state never
        /// survives into the next opening.
        /// </summary>
        public virtual void OpenPanel()
        {
            this.InitializeViewModel();
            try
            {
                this.View.SetOwner(this.dialogService.ActiveWindow);
                this.View.Show();
            }
            finally
            {
                RefreshItems();
            }
        }

        /// <summary>
        /// The data argument is not used here; unlike OpenPanel, a failure in
        /// InitializeViewModel also reaches the error-clearing step.
        /// </summary>
        public virtual void DoOpenOperations(object data)
        {
            try
            {
                this.InitializeViewModel();
                this.View.SetOwner(this.dialogService.ActiveWindow);
                this.View.Show();
            }
            finally
            {
                RefreshItems();
            }
        }

        /// <summary>
        /// Flattens the tree into AllItems, which FindTabToOpen and InitializeViewModel search; calling
        /// it twice adds every item twice, hence EnsureItemsLoaded.
        /// </summary>
        protected virtual void BuildTreeItems()
        {
            this.ForEachItem(this.AllItems.Add);
        }

        /// <summary>
        /// Does nothing before the view-model was first initialized: a derived dialog may run
        /// this check on opening, before InitializeViewModel has loaded the panels, and checking
        /// or committing unloaded panels would fail or write their defaults over the settings.
        /// </summary>
        protected virtual void AcceptChanges(CancelEventArgs e = null)
        {
            if (!this.arePanelsLoaded)
            {
                return;
            }

            this.ValidateClose(e);
        }

        protected virtual void ApplyChanges()
        {
        }

        /// <summary>
        /// Called by the default OK path; a null argument comes from the OK button, a non-null
        /// one from a closing window, whose Cancel the override may set.
        /// </summary>
        protected virtual void ValidateClose(CancelEventArgs cancel = null)
        {
        }

        protected virtual void InvalidateCommands()
        {
        }

        protected virtual bool HasPendingChanges()
        {
            return false;
        }

        /// <summary>
        /// Apply is offered only while there is something to apply.
        /// </summary>
        protected bool CanApply(object args)
        {
            return this.HasPendingChanges();
        }

        protected void EnableAllTabs()
        {
            this.ForEachItem(item => item.IsEnabled = true);
        }

        /// <summary>
        /// Selects the item whose panel has the given name; nothing changes when none has.
        /// </summary>
        protected void ChangeSelectedTreeItem(string panelName)
        {
            this.EnsureItemsLoaded();
            var item = this.AllItems.FirstOrDefault(p => p.Panel?.Name == panelName);
            if (item != null)
            {
                this.SelectedTreeItem = item;
            }
        }

        /// <summary>
        /// Pending edits are cancelled before closing so the view does not commit a half-edited
        /// value while closing.
        /// </summary>
        protected virtual void CancelChanges()
        {
            this.IsCanceling = true;
            this.mouseAndKeyboardService.CancelEdition(this.View, true);
            this.View.Close();
            this.IsCanceling = false;
        }

        protected virtual void RefreshItems()
        {
            this.ClearErrors();
            this.ForEachItem(item => item?.Panel?.ClearErrors());
        }

        /// <summary>
        /// Depth-first walk using an explicit stack, so deep trees cannot overflow the call stack;
        /// a null child in Items or Children throws here.
        /// </summary>
        protected void ForEachItem(Action<ProjectDataTreeItem> processProjectDataTreeItem)
        {
            var processingNoneProjectDataTreeItemQueue = new Stack<ProjectDataTreeItem>();
            TreeHelpers.PushRange(processingNoneProjectDataTreeItemQueue, Items);
            while (processingNoneProjectDataTreeItemQueue.Count > 0)
            {
                var item = processingNoneProjectDataTreeItemQueue.Pop();
                processProjectDataTreeItem(item);
                TreeHelpers.PushRange(processingNoneProjectDataTreeItemQueue, item.Children);
            }
        }

        protected void ShowInvalidPanelMessage(string panelName)
        {
            string message = this.dialogService.PrepareMessage(
                Strings.StringInvalidDataSpecified,
                Strings.StringFoundSomeErrorsInTheXPanelPleaseFixThem.FormatString(panelName));
            this.dialogService.Error(this.dialogService.ActiveWindow, message);
        }

        /// <summary>
        /// Compares with Equals, so an enum value matches only a PanelType of the same enum type
        /// and value.
        /// </summary>
        protected ProjectDataTreeItem FindTabToOpen(Enum itemType)
        {
            this.EnsureItemsLoaded();
            return this.AllItems.Where(p => p.Panel != null && p.PanelType != null).FirstOrDefault(p => itemType.Equals(p.PanelType));
        }

        protected virtual void InitializeDataPanels()
        {
            foreach (IProjectDataPanel panel in this.Panels)
            {
                panel.InitializeData();
            }
        }

        protected override void OnViewInitialized(TView view)
        {
            base.OnViewInitialized(view);
            // Subscribed on every load; if the view loads more than once, the handler runs once
            // per subscription.
            this.View.Closing += this.OnViewNavigationRequested;
        }

        protected void EnsureItemsLoaded()
        {
            // Items are flattened only once per view-model, so tree items added after the first
            // show never reach AllItems.
            if (!this.isInitialized)
            {
                this.BuildTreeItems();
                this.isInitialized = true;
            }
        }

        protected virtual void ValidateActivePanel(RoutedEventArgs args)
        {
        }

        protected virtual void InitializeViewModel()
        {
            this.EnsureItemsLoaded();
            this.InitializeDataPanels();
            this.arePanelsLoaded = true;
            // Falls back to the item holding the first registered panel; with no panels or no
            // match, null is selected.
            var item = this.TabToOpen ?? this.AllItems.FirstOrDefault(this.ItemMatchesFirstPanel);
            this.SetFirstAvaliablePanelActive(item);
        }

        private void OnViewNavigationRequested(object sender, CancelEventArgs args)
        {
            // Another handler already vetoed leaving, so panels must stay open.
            if (args.Cancel)
            {
                return;
            }

            // The shown (active) panel is deactivated before all panels are closed, letting it
            // finish its work first; a selected header leaves the last active panel shown.
            this.ActiveTreeItem?.Panel?.OnPanelDeactivated();
            foreach (IProjectDataPanel panel in panels)
            {
                panel.OnWindowClosing();
            }
        }

        private void ChangeActiveTreeItem(ProjectDataTreeItem value)
        {
            try
            {
                // Only user-driven navigation notifies the old panel; programmatic activation
                // during Refresh skips it.
                if (this.activeTreeItem != value && this.blockItemNavigation)
                {
                    this.activeTreeItem?.Panel?.OnPanelDeactivated();
                }

                this.activeTreeItem = value;
                this.TabToOpen = value;

                // Only panels whose view already exists are refreshed; new panels build their view
                // later.
                if (value?.Panel?.ViewObject != null)
                {
                    value.Panel?.RefreshView();
                }

                this.InvalidateCommands();
                this.RaisePropertyChanged("ActiveTreeItem");
            }
            catch (Exception exception)
            {
                this.errorsHandler.HandleUnexpectedException("Could not navigate to selected section".LocalizeWithEllipsis(), exception, new OperationSourceInfo("Project Data"));
            }
        }

        private void SetFirstAvaliablePanelActive(ProjectDataTreeItem item)
        {
            // If the item is already active, setting SelectedTreeItem would do nothing, so the
            // panel is re-activated directly to refresh it.
            bool itemChanged = item != this.ActiveTreeItem;

            this.blockItemNavigation = false;
            if (itemChanged)
            {
                this.SelectedTreeItem = item;
            }
            else if (item?.Panel != null)
            {
                this.ChangeActiveTreeItem(item);
            }

            // Not in a finally block; an exception from the selection change leaves navigation
            // notifications off.
            this.blockItemNavigation = true;
        }

        private void AcceptChanges(object args)
        {
            try
            {
                this.IsAcceptingChanges = true;
                // The arguments are passed only when the command parameter is a CancelEventArgs;
                // otherwise overrides receive null.
                this.AcceptChanges(args as CancelEventArgs);
            }
            finally
            {
                this.IsAcceptingChanges = false;
            }
        }

        private void ApplyChanges(object args)
        {
            try
            {
                this.IsApplyingChanges = true;
                this.ApplyChanges();
            }
            finally
            {
                this.IsApplyingChanges = false;
            }
        }

        private void CancelChanges(object args)
        {
            // Keyboard cancel reacts only to Return and Space; any other argument, including null,
            // cancels at once.
            if (args is KeyEventArgs keyEvent
                && keyEvent.Key != Key.Return
                && keyEvent.Key != Key.Space)
            {
                return;
            }

            this.CancelChanges();
        }

        private void ExpandTree(object args)
        {
            this.ForEachItem(item => item.IsExpanded = true);
        }

        private void CollapseTree(object args)
        {
            this.ForEachItem(item => item.IsExpanded = false);
        }

        private void PreviewInteraction(object args)
        {
            if (this.BlockInteractionWhenInError)
            {
                if (args is RoutedEventArgs routedEvent)
                {
                    // Panel is not null-checked; an active header or panel-less item throws here.
                    if (this.ActiveTreeItem?.Panel.CheckHasErrors() ?? false)
                    {
                        routedEvent.Handled = true;
                    }

                    // The return ends nothing further, as no code follows.
                    return;
                }
            }
        }

        private void HandlePreviewSelectionChanged(object args)
        {
            // Throws InvalidCastException if the command parameter is not a RoutedEventArgs; null
            // passes through.
            this.ValidateActivePanel((RoutedEventArgs)args);
        }

        private bool ItemMatchesFirstPanel(ProjectDataTreeItem item)
        {
            // With no panels this matches items whose Panel is null, such as headers.
            return item.Panel == this.Panels.FirstOrDefault();
        }
    }
}

namespace VisualTree
{
    internal static class VisualTreeExtensions
    {
        /// <summary>
        /// Starts from the parent, so self is never returned even if it is a T; returns null when
        /// no ancestor matches.
        /// </summary>
        public static T FindAncestor<T>(System.Windows.DependencyObject self)
            where T : System.Windows.DependencyObject
        {
            System.Windows.DependencyObject targetObject = System.Windows.Media.VisualTreeHelper.GetParent(self);
            while (targetObject != null && !(targetObject is T))
            {
                targetObject = System.Windows.Media.VisualTreeHelper.GetParent(targetObject);
            }

            return (T)targetObject;
        }
    }
}
