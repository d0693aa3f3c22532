/*
 * Runs a settings window made of eight panels, grouped in a tree under General, Colors and
 * Engineering nodes. The constructor stores the panels, registers them in Panels and subscribes to
 * model changes. BuildTreeItems pairs each panel with a tree node and a panel type. OpenPanel
 * picks the node to show, and Apply and OK both reach CheckControls, which commits every panel
 * only when none reports errors. A close started from the window itself asks whether to save dirty
 * or invalid panels, and the flags cancelClosing and hasChanges link these paths.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MeldaZa.CoreAssets.AppFramework.Mvvm;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.ViewModels.API;
using MeldaZa.Products.Wall.ViewModels.Core;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.ViewModels.Dto;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using CustomEntities;
using EditorSupport;
using Wall.SettingsPanels;
using WallInfrastructure;
using EditorServices;
using WallViews;
using DelegateCommand = Telerik.Windows.Controls.DelegateCommand;

namespace MeldaZa.Products.Wall.ViewModels.Settings
{
    internal sealed class SettingsWindowViewModel
        : TreeWindowViewModelBase<SettingsOperation>, INotifyPropertyChanged, IViewHost<SettingsOperation>, ISettingsWindowViewModel
    {
        private readonly IGeneralViewSettingsPanel generalOptionsPanel;
        private readonly IReporterSettingsPanel generalReportsPanel;
        private readonly IGridsSettingsPanel generalGridPanel;
        private readonly IObjectsPanel colorsObjectsPanel;
        private readonly IGridLinesPanel colorsGridsPanel;
        private readonly IDiagramColorsPanel diagramsColorsPanelViewModel;
        private readonly IUnitsPanelViewModel engineeringUnitsAndPrecisionsPanel;
        private readonly IStartupPanelViewModel engineeringStartupDefaultsPanel;
        /// <summary>
        /// Set true when the window's Closing handler takes over a close, so ValidateClose leaves
        /// the view alone; OpenPanel and the Yes and Cancel answers set it back to false.
        /// </summary>
        private bool cancelClosing;
        /// <summary>
        /// Set by any model change that is not undo or redo, and cleared on each OpenPanel, so it
        /// only covers changes made since the last open.
        /// </summary>
        private bool hasChanges;
        private readonly DelegateCommand resetCommand;

        public SettingsWindowViewModel(Lazy<SettingsOperation> view, IServiceContainer services,
            IGeneralViewSettingsPanel generalOptionsPanel,
            IReporterSettingsPanel generalReportsPanel,
            IGridsSettingsPanel generalGridPanel,
            IObjectsPanel colorsObjectsPanel,
            IGridLinesPanel colorsGridPanel,
            IDiagramColorsPanel diagramsColorsPanelViewModel,
            IUnitsPanelViewModel engineeringUnitsAndPrecisionsPanel,
            IStartupPanelViewModel engineeringStartupDefaultsPanel)
            : base(view, services)
        {
            this.generalOptionsPanel = generalOptionsPanel;
            this.generalReportsPanel = generalReportsPanel;
            this.generalGridPanel = generalGridPanel;
            this.colorsObjectsPanel = colorsObjectsPanel;
            this.colorsGridsPanel = colorsGridPanel;
            this.diagramsColorsPanelViewModel = diagramsColorsPanelViewModel;
            this.engineeringUnitsAndPrecisionsPanel = engineeringUnitsAndPrecisionsPanel;
            this.engineeringStartupDefaultsPanel = engineeringStartupDefaultsPanel;

            // Reset is enabled only while the selected tree node carries a panel, so group nodes
            // disable it.
            resetCommand = new DelegateCommand(OnResetCommand, CanReset);
            ApplyCommand = new DelegateCommand(OnApplyCommand, CanApply);

            // The order here decides which panel name CheckControls reports when several have
            // errors; the diagram colors panel comes last here, although the tree lists it third
            // under Colors.
            Panels.AddRange(generalOptionsPanel,
                generalReportsPanel,
                generalGridPanel,
                colorsObjectsPanel,
                colorsGridPanel,
                engineeringUnitsAndPrecisionsPanel,
                engineeringStartupDefaultsPanel, 
                diagramsColorsPanelViewModel);

            Services.ProjectContext.ModelChanged += OnModelChanged;
        }


        public DelegateCommand ResetCommand
        {
            get { return resetCommand; }
        }

        #region Panels

        public void OpenPanel(SettingsPanelType? paneType)
        {
            // If the lock is already held the call does nothing, so an open that overlaps another
            // is dropped; the finally block releases the lock even when opening throws.
            if (ShowLock.TryAcquire())
            {
                try
                {
                    cancelClosing = false;

                    AcceptChanges();

                    // Example: OpenPanel(null) with no model change since the last open falls back
                    // to the active tree item's panel type, or the default if there is none; after
                    // a model change the null is kept, and the next line turns it into
                    // default(SettingsPanelType).
                    paneType = paneType.HasValue || hasChanges ? paneType : (ActiveTreeItem?.PanelType as SettingsPanelType?).GetValueOrDefault();
                    paneType = paneType.GetValueOrDefault();
                    hasChanges = false;

                    // When no tab matches, TabToOpen keeps whatever value it had before.
                    var tabToOpen = FindTabToOpen(paneType);

                    if (tabToOpen != null)
                    {
                        TabToOpen = tabToOpen;
                    }

                    OpenPanel();
                }
                finally
                {
                    ShowLock.Release();
                }
            }
        }
        #endregion Panels

        protected override void BuildTreeItems()
        {
            // Group nodes take only a caption, while leaf nodes also carry a panel type and the
            // panel that CanReset and OnResetCommand read through SelectedTreeItem.Panel; the two
            // StringGrids leaves differ only by panel type.
            var projectDataGeneralItems = new ProjectDataTreeItem(Strings.StringGeneral);

            projectDataGeneralItems.Children.Add(new ProjectDataTreeItem(Strings.StringOptions, SettingsPanelType.GeneralOptions, generalOptionsPanel));
            projectDataGeneralItems.Children.Add(new ProjectDataTreeItem(Strings.StringReports, SettingsPanelType.GeneralReports, generalReportsPanel));
            projectDataGeneralItems.Children.Add(new ProjectDataTreeItem(Strings.StringGrids, SettingsPanelType.GeneralGrid, generalGridPanel));

            var projectDataColorsItems = new ProjectDataTreeItem(Strings.StringColors);

            projectDataColorsItems.Children.Add(new ProjectDataTreeItem(Strings.StringObjects, SettingsPanelType.ColorsObjects, colorsObjectsPanel));
            projectDataColorsItems.Children.Add(new ProjectDataTreeItem(Strings.StringGrids, SettingsPanelType.ColorsGrids, colorsGridsPanel));
            projectDataColorsItems.Children.Add(new ProjectDataTreeItem(Strings.StringDiagrams, SettingsPanelType.ColorsDiagrams, diagramsColorsPanelViewModel));

            var projectDataEngineeringItems = new ProjectDataTreeItem(Strings.StringEngineering);
            projectDataEngineeringItems.Children.AddRange(new ProjectDataTreeItem(Strings.StringUnitsPrecisions, SettingsPanelType.EngineeringUnitsAndPrecisions, engineeringUnitsAndPrecisionsPanel));
            projectDataEngineeringItems.Children.AddRange(new ProjectDataTreeItem(Strings.StringStartupDefaults_CAMEL, SettingsPanelType.EngineeringStartupDefaults, engineeringStartupDefaultsPanel));

            Items.AddRange(projectDataGeneralItems,
                projectDataColorsItems, projectDataEngineeringItems);

            // The base call comes after Items is filled.
            base.BuildTreeItems();
        }

        protected override void ValidateClose(CancelEventArgs cancel = null)
        {
            // CheckControls also saves: when no panel has errors it commits them all, so a
            // successful validation has already stored the settings.
            var canClose = CheckControls();
            // The argument is optional; without it, only the early return below stops the close.
            if (cancel != null)
            {
                cancel.Cancel = !canClose;
            }

            if (!canClose)
            {
                return;
            }

            // While the Closing handler is running its own prompt, the view is neither cancelled
            // nor closed from here.
            if (!cancelClosing)
            {
                View.CancelOperation();
                // OK ends the window; the check made on opening (OpenPanel) leaves it as it is.
                if (IsAcceptingChanges) View.Close();
            }
        }

        protected override void InvalidateCommands()
        {
            // Reset and Apply are refreshed here as well, so their enabled state follows the base
            // class's invalidation.
            base.InvalidateCommands();

            ResetCommand.InvalidateCanExecute();
            ApplyCommand.InvalidateCanExecute();
        }

        protected override void OnViewInitialized(SettingsOperation view)
        {
            base.OnViewInitialized(view);
            // The handler is attached each time a view is initialized.
            view.Closing += OnWindowClosing;
        }

        protected override bool HasPendingChanges()
        {
            // Only panels that implement IChangesInfo can count as pending changes.
            return IsPanelsDirty();
        }

        private void OnModelChanged(object sender, ModelChangedEventArgs e)
        {
            // Undo and redo are left out, so they never force OpenPanel to ignore the active tree
            // item.
            if (!e.IsUndoRedo)
            {
                hasChanges = true;
            }
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            // Closes started by the view model's own cancel, OK or apply paths pass through
            // without a prompt.
            if (IsCanceling || IsAcceptingChanges || IsApplyingChanges)
            {
                return;
            }

            cancelClosing = true;
            // The edit in progress is committed first, so a value still being typed counts when
            // the panels are checked.
            Services.MouseAndKeyboard.CommitEdition(View, true);

            // The prompt appears if any panel is dirty, or if none is dirty but some panel has
            // errors; null entries count as error-free.
            if (!IsPanelsDirty())
            {
                var errorPanels = Panels.Where(panel => panel?.CheckHasErrors() ?? false);
                if (!errorPanels.Any())
                {
                    return;
                }
            }

            string message = "";
            message += Strings.StringModifiedSettingsNotSaved.AsSentence().WithNewLine();
            message += Strings.StringWouldYouLikeToSaveThem.AsQuestion();

            switch (DialogService.Show(DialogService.ActiveWindow,
                        message, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning))
            {
                // No discards the pending edit and lets the window close.
                case MessageBoxResult.No:
                    Services.MouseAndKeyboard.CancelEdition(View, true);
                    break;
                // Yes runs the OK command with the closing arguments, then clears cancelClosing.
                case MessageBoxResult.Yes:
                    OkCommand.Execute(e);
                    cancelClosing = false;
                    break;
                // Cancel keeps the window open.
                case MessageBoxResult.Cancel:
                    e.Cancel = true;
                    cancelClosing = false;
                    break;
            }
        }

        private bool IsPanelsDirty()
        {
            // Panels that do not implement IChangesInfo are skipped, and an empty Panels gives
            // false.
            return Panels.Select(panel => panel as IChangesInfo).Where(panel => panel != null)
                .Any(panel => panel.HasChanges());
        }

        private bool CheckControls()
        {
            // Erroring panels are collected in Panels order; when there are none, all panels are
            // committed, a re-render is queued, selection mode is ended and true is returned.
            var panels = Panels.Where(panel => panel.CheckHasErrors()).ToList();
            if (!panels.Any())
            {
                SaveChanges();

                // The render is queued on the application thread rather than run inline.
                LayoutHelper.BeginInvokeOnApplicationThread(() => ((ViewportRenderer)Services.Renderer).RenderView(true, true, true));

                Services.MessageBus.ExitSelectionMode();

                return true;
            }

            // Only the first erroring panel is named; if the general options and diagram colors
            // panels both have errors, the general options panel's name is shown.
            var panelName = panels.First().Name;
            ShowInvalidPanelMessage(panelName);

            return false;
        }

        private void OnApplyCommand(object obj)
        {
            try
            {
                // The result is ignored here: on errors CheckControls has already shown the
                // message and nothing is committed, and on success the window stays open.
                CheckControls();
            }
            catch (Exception ex)
            {
                // Any exception is reported through the error handler, tagged with the settings
                // source, instead of propagating.
                Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.AsSentence(), ex, new OperationSourceInfo(Strings.StringSettings));
            }
        }

        private bool CanReset(object obj)
        {
            return SelectedTreeItem?.Panel != null;
        }

        private void OnResetCommand(object obj)
        {
            try
            {
                // Resetting consists only of calling OnPanelActivated again on the selected node's
                // panel.
                SelectedTreeItem?.Panel?.OnPanelActivated();
            }
            catch (Exception ex)
            {
                Services.ErrorsHandler.HandleUnexpectedException(Strings.StringAnUnknownErrorOccrued.AsSentence(), ex, new OperationSourceInfo(Strings.StringSettings));
            }
        }

        private void SaveChanges()
        {
            // Panels are committed in Panels order, and CheckControls calls this only after it
            // finds no errors.
            foreach (var panel in Panels)
            {
                panel.CommitChanges();
            }
        }
    }
}
