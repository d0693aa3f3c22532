/*
 * Acts as the main window view model for the Wall product: it holds bindable flags for the ribbon
 * tabs, backstage, startup page, loading state and UI blocking, owns the status bar view model,
 * and builds the status bar's unit-system menu. The constructor checks its dependencies, fills the
 * menu from the localization facade's available unit systems, then subscribes to model changes and
 * undo-manager property changes. Both events lead to ResetLayout and
 * UpdateUnitSystemStatusBarItems, which refresh the status bar design code and the checked
 * unit-system entry from the current model. Picking a menu entry applies the units through the
 * conversion service and updates the checks immediately.
 */
using App.StatusBarUi;
using App.UnitDisplay;
using EditorSupport;
using Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.ViewModels;
using MeldaZa.Products.Wall.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.Services
{
    internal sealed class ApplicationGuiController : NotifyPropertyChangedObjectBase, IMainWindowViewModel
    {
        #region Constructors

        public ApplicationGuiController(IWallProjectContext projectContext, ApplicationFacade facade, IUndoManager undoManager,
                                        IUnitSystemSettings editionContext, IUnitConversionService unitsChangeHelper,
                                        IMainCommands commandsManager, ISettingsManager settingsManager)
        {
            m_projectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
            m_facade = facade ?? throw new ArgumentNullException(nameof(facade));
            m_editionContext = editionContext ?? throw new ArgumentNullException(nameof(editionContext));
            m_unitsChangeHelper = unitsChangeHelper ?? throw new ArgumentNullException(nameof(unitsChangeHelper));
            m_commandsManager = commandsManager ?? throw new ArgumentNullException(nameof(commandsManager));
            m_settingsManager = settingsManager;

            // Runs after every field it reads (m_settingsManager, m_facade, m_commandsManager) is
            // assigned and before the event subscriptions, so any later refresh finds the menu
            // already built.
            m_initUnitSystemStatusBarItems();

            // A model switch and any undo-manager property change both go through the same refresh
            // path.
            projectContext.ModelChanged += ProjectContext_ModelChanged;
            undoManager.PropertyChanged += UndoManager_PropertyChanged;
            m_statusBar = new StatusBarViewModel(projectContext, settingsManager);
        }

        #endregion

        #region Public  Methods

        public StatusBarViewModel StatusBar => m_statusBar;
        /// <summary>
        /// Empty in command-line mode; otherwise it holds one checkable entry per available unit
        /// system, then a separator and a settings entry.
        /// </summary>
        public RadObservableCollection<RadMenuItem> UnitSystemStatusBarItems => m_unitSystemStatusBarItems;

        public bool IsBackstageOpen
        {
            get => m_isBackstageOpen;
            set
            {
                if (m_isBackstageOpen != value)
                {
                    m_isBackstageOpen = value;
                    RaisePropertyChanged(nameof(IsBackstageOpen));
                }
            }
        }

        /// <summary>
        /// Unlike IsBackstageOpen and IsLoading, this setter raises PropertyChanging before
        /// storing, so listeners can still read the old value.
        /// </summary>
        public bool BlockEntireUI
        {
            get => m_blockEntireUI;
            set
            {
                if (m_blockEntireUI != value)
                {
                    RaisePropertyChanging(nameof(BlockEntireUI));
                    m_blockEntireUI = value;
                    RaisePropertyChanged(nameof(BlockEntireUI));
                }
            }
        }

        /// <summary>
        /// Uses the base SetProperty helper and starts true from its field initializer.
        /// </summary>
        public bool IsStartupPageOpen
        {
            get => m_isStartupPageOpen;
            set => SetProperty(ref m_isStartupPageOpen, value);

        }


        public string ApplicationTitle
        {
            get => m_applicationTitle;
            set
            {
                if (m_applicationTitle != value)
                {
                    m_applicationTitle = value;
                    RaisePropertyChanged(nameof(ApplicationTitle));
                    RaisePropertyChanged(nameof(ApplicationTitle));
                }
            }
        }

        public bool IsHomeTabEnabled
        {
            get => m_isHomeTabEnabled;
            set
            {
                if (m_isHomeTabEnabled != value)
                {
                    RaisePropertyChanging(nameof(IsHomeTabEnabled));
                    m_isHomeTabEnabled = value;
                    RaisePropertyChanged(nameof(IsHomeTabEnabled));
                }
            }
        }

        public bool IsHomeTabSelected
        {
            get => m_isHomeTabSelected;
            set
            {
                if (m_isHomeTabSelected != value)
                {
                    RaisePropertyChanging(nameof(IsHomeTabSelected));
                    m_isHomeTabSelected = value;
                    RaisePropertyChanged(nameof(IsHomeTabSelected));
                }
            }
        }

        public bool IsTemplateTabEnabled
        {
            get => m_isTemplateTabEnabled;
            set
            {
                if (m_isTemplateTabEnabled != value)
                {
                    RaisePropertyChanging(nameof(IsTemplateTabEnabled));
                    m_isTemplateTabEnabled = value;
                    RaisePropertyChanged(nameof(IsTemplateTabEnabled));
                }
            }
        }

        public bool IsTemplateTabSelected
        {
            get => m_isTemplateTabSelected;
            set
            {
                if (m_isTemplateTabSelected != value)
                {
                    RaisePropertyChanging(nameof(IsTemplateTabSelected));
                    m_isTemplateTabSelected = value;
                    RaisePropertyChanged(nameof(IsTemplateTabSelected));
                }
            }
        }

        public bool IsTemplateTabVisible
        {
            get => m_isTemplateTabVisible;
            set
            {
                if (m_isTemplateTabVisible != value)
                {
                    RaisePropertyChanging(nameof(IsTemplateTabVisible));
                    m_isTemplateTabVisible = value;
                    RaisePropertyChanged(nameof(IsTemplateTabVisible));
                }
            }
        }

        /// <summary>
        /// Starts true from its field initializer and changes only when a caller sets it.
        /// </summary>
        public bool IsLoading
        {
            get => m_isLoading;
            set
            {
                if (m_isLoading != value)
                {
                    m_isLoading = value;
                    RaisePropertyChanged(nameof(IsLoading));
                }
            }
        }

        /// <summary>
        /// Switches to the template tab state, with all three template flags on and the home tab
        /// disabled. CloseBackstage sets the exact opposite values, and each setter raises no
        /// notification when the value already matches.
        /// </summary>
        public void RefreshStatus()
        {
            IsTemplateTabEnabled = true;
            IsTemplateTabSelected = true;
            IsTemplateTabVisible = true;
            IsHomeTabEnabled = false;
        }

        public void CloseBackstage()
        {
            IsTemplateTabEnabled = false;
            IsTemplateTabSelected = false;
            IsTemplateTabVisible = false;
            IsHomeTabEnabled = true;
        }

        #endregion

        /// <summary>
        /// Returns early while no model is loaded. Otherwise it passes the model's design-code key
        /// through the facade's AvailableDesignCodes and writes the result to the status bar's
        /// DesignCode value.
        /// </summary>
        public void ResetLayout()
        {
            WallModel model = m_projectContext.Model;
            if (model == null) return;
            StatusBar.DesignCode.Value = m_facade.LocalizationFacade.AvailableDesignCodes.GetValue(model.ModelInfo.DesignCode); 
        }

        /// <summary>
        /// Shows the text in the status bar's Message value; ApplicationTitle is left unchanged.
        /// </summary>
        public void SetApplicationTitle(string message)
        {
            StatusBar.Message.Value = message;
        }

        #region Private Methods

        /// <summary>
        /// Fires for any undo-manager property, so each undo, redo or related state change re-reads
        /// the design code and unit system from the current model.
        /// </summary>
        private void UndoManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ResetLayout();
            UpdateUnitSystemStatusBarItems(m_projectContext.Model.ModelInfo.UnitSystem);
        }

        private void ProjectContext_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            ResetLayout();
            UpdateUnitSystemStatusBarItems(m_projectContext.Model.ModelInfo.UnitSystem);
        }

        /// <summary>
        /// Only checkable items are touched, which keeps the separator and the settings entry
        /// (whose CommandParameter is a SettingsPanelType) away from the UnitSystem cast. Example:
        /// with entries for two systems and ActiveUnit equal to the second, the first ends
        /// unchecked and the second checked.
        /// </summary>
        private void UpdateUnitSystemStatusBarItems(UnitSystem ActiveUnit)
        {
            UnitSystemStatusBarItems.Where(x => x.IsCheckable).ForEach(x => x.IsChecked = (UnitSystem)x.CommandParameter == ActiveUnit);
        }

        /// <summary>
        /// obj is the clicked entry's CommandParameter, a key from AvailableUnitSystems. The menu
        /// is rechecked at once with the chosen system instead of waiting for a model or undo
        /// event.
        /// </summary>
        private void UnitSystemItemCliCK(object obj)
        {
            var selectedUnitSystem = (UnitSystem)obj;
            m_unitsChangeHelper.ApplyUnits(selectedUnitSystem, null);
            UpdateUnitSystemStatusBarItems(selectedUnitSystem);
        }
        /// <summary>
        /// In command-line mode this returns before adding anything, so the menu stays empty.
        /// TryFindResource combined with "as Style" leaves Style null when the resource is missing,
        /// instead of throwing.
        /// </summary>
        private void m_initUnitSystemStatusBarItems()
        {
            if (m_settingsManager.RuntimeSettings.IsCommandline) return;
            // Each pair's Value becomes the header and its Key becomes the CommandParameter, which
            // UnitSystemItemCliCK and UpdateUnitSystemStatusBarItems cast back to UnitSystem.
            UnitSystemStatusBarItems.AddRange(m_facade.LocalizationFacade.AvailableUnitSystems.Select(c => new RadMenuItem
            {
                Header = c.Value,
                CommandParameter = c.Key,
                IsCheckable = true,
                Command = new DelegateCommand(UnitSystemItemCliCK),
                Style = Application.Current.TryFindResource("StatusBarRadMenuItemStyle") as Style
            }));
            // This entry is not checkable, so the check refresh skips it.
            UnitSystemStatusBarItems.Add(new RadMenuItem()
            {
                IsSeparator = true,
                IsCheckable = false,
                Margin = new System.Windows.Thickness(-5, 0, 10, 0)
            });

            // Opens settings on the engineering units and precisions panel through the shared
            // command; it is not checkable, so it is never checked.
            UnitSystemStatusBarItems.Add(new RadMenuItem
            {
                Header = "Units settings...",
                Command = m_commandsManager.OpenSettings,
                CommandParameter = SettingsPanelType.EngineeringUnitsAndPrecisions,
                IsCheckable = false,
                Style = Application.Current.TryFindResource("StatusBarRadMenuItemStyle") as Style
            });



        }

        

        #endregion

        #region Private Fields

        private readonly IWallProjectContext m_projectContext;
        private readonly ApplicationFacade m_facade;
        private readonly IUnitSystemSettings m_editionContext;
        private readonly IUnitConversionService m_unitsChangeHelper;

        private bool m_isBackstageOpen;
        /// <summary>
        /// Initial state: startup page shown, loading on, and the home tab enabled and selected
        /// while the template tab flags stay false, which matches the tab flags CloseBackstage
        /// sets.
        /// </summary>
        private bool m_isStartupPageOpen = true;
        private string m_applicationTitle;
        private bool m_isHomeTabEnabled = true;
        private bool m_isHomeTabSelected = true;
        private bool m_isTemplateTabEnabled;
        private bool m_isTemplateTabSelected;
        private bool m_isTemplateTabVisible;
        private bool m_isLoading = true;

        private readonly StatusBarViewModel m_statusBar;
        /// <summary>
        /// Created with the controller and filled once in the constructor. It is never replaced, so
        /// bindings to UnitSystemStatusBarItems keep pointing at the live collection.
        /// </summary>
        private readonly RadObservableCollection<RadMenuItem> m_unitSystemStatusBarItems = new RadObservableCollection<RadMenuItem>();
        private bool m_blockEntireUI;
        private readonly IMainCommands m_commandsManager;
        private readonly ISettingsManager m_settingsManager;

        #endregion
    }
}
