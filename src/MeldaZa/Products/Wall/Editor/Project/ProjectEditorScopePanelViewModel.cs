/*
 * Backs the project settings panel by mirroring the model's ModelInfo in fields: name,
 * description, date and time, design code and unit system. Each setter pushes a user change back
 * into the model, mostly as an undoable editor action. LoadProjectInfo is subscribed to
 * ModelChanged in the constructor; it refills the fields directly and raises notifications without
 * going through the setters, so reloading writes nothing back. The date and the time of day are
 * edited separately and recombined by ChangeDate. Activation brings up the toolbar, syncs the
 * display options and applies project-scope render options to the active model viewport.
 */
namespace MeldaZa.Products.Wall.Editor.Project
{
    using global::App.Diagrams;
    using global::App.UnitDisplay;
    using global::Data.Validation;
    using EditorSupport;
    using EditorContracts;
    using EditorServices;
    using ProjectScope;
    using WallInfrastructure;
    using global::Wall.Editor.DisplayOptions;
    using global::Wall.SettingsPanels;
    using MeldaZa.Products.Wall.ViewModels;
    using MeldaZa.Products.Wall.ViewModels.Settings;
    using MeldaZa.Products.Wall.Viewports;
    using MeldaZa.Products.Wall.Viewports.API;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
    using MeldaZa.CoreAssets.GUI.Framework.Tools;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.CoreAssets.Units;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Data;
    using Windows = System.Windows;
    using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
    using MeldaZa.Products.Wall.Editor.Core;
    internal sealed class ProjectEditorScopePanelViewModel : ScopeBase<IProjectEditorScopePanel>, INotifyPropertyChanged, IScopeViewModel<IProjectEditorScopePanel>, IViewHost<IProjectEditorScopePanel>, IPanelViewModel, IProjectEditorPanel
    {
        // Fields
        private readonly IToolbarManager m_ToolbarManager;
        /// <summary>
        /// Both combo lists are filled once in the constructor from the localization facade and are
        /// not changed anywhere else in this class.
        /// </summary>
        private readonly Telerik.Windows.Data.RadObservableCollection<ComboItem<DesignCode>> m_DesignCodes;
        private readonly Telerik.Windows.Data.RadObservableCollection<ComboItem<UnitSystem>> m_UnitSystems;
        private readonly IDisplayOptions m_DisplayOptions;
        private readonly IUnitConversionService m_UnitsChangeHelper;
        private string m_ProjectName;
        private string m_ProjectDescription;
        /// <summary>
        /// Holds only the date part of ModelInfo.Date, while m_SelectedTime holds the time of day;
        /// ChangeDate adds the two to rebuild the stored value.
        /// </summary>
        private DateTime m_SelectedDate;
        private TimeSpan m_SelectedTime;
        private ComboItem<DesignCode> m_SelectedDesignCode;
        private ComboItem<UnitSystem> m_SelectedUnitSystem;
        private readonly ISettingsWindowViewModel m_SettingsWindowViewModel;
        private readonly DelegateCommand m_OpenUnitSettingsCommand;

        // Methods
        public ProjectEditorScopePanelViewModel(Lazy<IProjectEditorScopePanel> view, IServiceContainer services, IUnitConversionService unitsChangeHelper, ISettingsWindowViewModel settingsWindowViewModel, ApplicationFacade facade, IToolbarManager toolbarManager, IDisplayOptions displayOptions) : base(view, services)
        {
            this.m_ToolbarManager = toolbarManager;
            this.m_DisplayOptions = displayOptions;
            this.m_DesignCodes = new Telerik.Windows.Data.RadObservableCollection<ComboItem<DesignCode>>();
            this.m_UnitSystems = new Telerik.Windows.Data.RadObservableCollection<ComboItem<UnitSystem>>();
            this.m_UnitsChangeHelper = unitsChangeHelper;
            this.m_SettingsWindowViewModel = settingsWindowViewModel;
            // Each key/value pair becomes one combo item; LoadProjectInfo later finds the selected
            // item by comparing Value with the model.
            this.UnitSystems.AddRange(from keyValuePair in facade.LocalizationFacade.AvailableUnitSystems
                                      select new ComboItem<UnitSystem>(keyValuePair.Key, keyValuePair.Value));
            this.DesignCodes.AddRange(from keyValuePair in facade.LocalizationFacade.AvailableDesignCodes
                                      select new ComboItem<DesignCode>(keyValuePair.Key, keyValuePair.Value));
            this.m_OpenUnitSettingsCommand = new DelegateCommand(new Action<object>(OpenUnitSettings));
            // Until the first ModelChanged event arrives, every mirrored field keeps its default
            // value, so the panel shows nothing from the model.
            base.Services.ProjectContext.ModelChanged += new EventHandler<ModelChangedEventArgs>(this.LoadProjectInfo);
        }

        // Properties
        public IToolbarManager Toolbar
        {
            get
            {
                return this.m_ToolbarManager;
            }
        }

        public IDisplayOptions DisplayOptions
        {
            get
            {
                return this.m_DisplayOptions;
            }
        }

        public Telerik.Windows.Data.RadObservableCollection<ComboItem<DesignCode>> DesignCodes
        {
            get
            {
                return this.m_DesignCodes;
            }
        }

        public Telerik.Windows.Data.RadObservableCollection<ComboItem<UnitSystem>> UnitSystems
        {
            get
            {
                return this.m_UnitSystems;
            }
        }
        public ComboItem<DesignCode> SelectedDesignCode
        {
            get
            {
                return this.m_SelectedDesignCode;
            }
            set
            {
                // Setting the same item again skips both the warning and the model write.
                if (this.m_SelectedDesignCode != value)
                {
                    this.m_SelectedDesignCode = value;
                    // A null selection only updates the field. A different code first shows a
                    // modal warning telling the user to verify load combinations, and only then
                    // writes the code in a single undoable action.
                    if ((value != null) && (value.Value != base.Project.Model.ModelInfo.DesignCode))
                    {
                        DialogService.Show(base.Services.WindowLocator.GetMainWindow(), Strings.StringTheCodeHasChanged.FormatString() + Environment.NewLine + Strings.StringPleaseVerifyLoadCombinations.FormatString(), base.Services.ApplicationInfo.ApplicationName, Windows.MessageBoxButton.OK, Windows.MessageBoxImage.Exclamation, Windows.MessageBoxResult.OK, Windows.MessageBoxOptions.None);
                        // The lambda captures value, so the action writes the item that was chosen
                        // when the setter ran.
                        base.Services.Editor.RunUndoableAction(delegate {
                            base.Project.Model.ModelInfo.DesignCode = value.Value;
                        });
                    }
                    this.RaisePropertyChanged("SelectedDesignCode");
                }
            }
        }
        public ComboItem<UnitSystem> SelectedUnitSystem
        {
            get
            {
                return this.m_SelectedUnitSystem;
            }
            set
            {
                if (this.m_SelectedUnitSystem != value)
                {
                    this.m_SelectedUnitSystem = value;
                    // Unit changes go through the conversion service, not through a direct
                    // ModelInfo write. If ApplyUnits throws, the error goes to the error handler,
                    // and the field still keeps the new selection and raises its notification.
                    if ((value != null) && (value.Value != base.Project.Model.ModelInfo.UnitSystem))
                    {
                        try
                        {
                            this.m_UnitsChangeHelper.ApplyUnits(value.Value, null);
                        }
                        catch (Exception ex)
                        {
                            base.Services.ErrorsHandler.HandleUnexpectedException("Could not change unit system".FormatString(), ex, new OperationSourceInfo(base.Services.ApplicationInfo.ApplicationName));
                        }
                    }
                    this.RaisePropertyChanged("SelectedUnitSystem");
                }
            }
        }
        public string ProjectName
        {
            get
            {
                return this.m_ProjectName;
            }
            set
            {
                if (this.m_ProjectName != value)
                {
                    this.m_ProjectName = value;
                    if (value != base.Project.Model.ModelInfo.Project)
                    {
                        // The undoable write runs inside the scope returned by
                        // DisableAnalyticalChangesDetection(true), and that scope is disposed once
                        // the action returns. The design code setter does not open this scope.
                        using (base.Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
                        {
                            base.Services.Editor.RunUndoableAction(delegate {
                                base.Project.Model.ModelInfo.Project = value;
                            });
                        }
                    }
                    this.RaisePropertyChanged("ProjectName");
                }
            }
        }

        public string ProjectDescription
        {
            get
            {
                return this.m_ProjectDescription;
            }
            set
            {
                if (this.m_ProjectDescription != value)
                {
                    this.m_ProjectDescription = value;
                    // Same pattern as ProjectName: the write happens only when the text differs
                    // from the model, and it runs inside the change-detection scope.
                    if (value != base.Project.Model.ModelInfo.Description)
                    {
                        using (base.Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
                        {
                            base.Services.Editor.RunUndoableAction(delegate {
                                base.Project.Model.ModelInfo.Description = value;
                            });
                        }
                    }
                    this.RaisePropertyChanged("ProjectDescription");
                }
            }
        }
        public DateTime SelectedDate
        {
            get
            {
                return this.m_SelectedDate;
            }
            set
            {
                if (this.m_SelectedDate != value)
                {
                    this.m_SelectedDate = value;
                    // The field must be stored before ChangeDate runs, because ChangeDate reads
                    // both SelectedDate and SelectedTime to build the combined value.
                    this.ChangeDate();
                    this.RaisePropertyChanged("SelectedDate");
                }
            }
        }

        public TimeSpan SelectedTime
        {
            get
            {
                return this.m_SelectedTime;
            }
            set
            {
                if (this.m_SelectedTime != value)
                {
                    this.m_SelectedTime = value;
                    // Same ordering as SelectedDate: store the time first, then rebuild the full
                    // date from both parts.
                    this.ChangeDate();
                    this.RaisePropertyChanged("SelectedTime");
                }
            }
        }

        public DelegateCommand OpenUnitSettingsCommand
        {
            get
            {
                return this.m_OpenUnitSettingsCommand;
            }
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // The toolbar and display options are prepared before the render options are applied,
            // and the viewport switches to regular display last.
            this.Toolbar.OnActivated();
            this.DisplayOptions.SyncEditorContext();
            IModelEditorViewport activeViewport = base.Services.Viewports.ActiveViewport as IModelEditorViewport;
            if (activeViewport != null)
            {
                // Only an IModelEditorViewport receives the project-scope render options; any
                // other active viewport skips straight to the regular display.
                DisplayOptionApplier.ApplyScopeOptions(activeViewport.EditorContext.RenderOptions, base.Services.Renderer, ScopeType.Project, true);
            }

            this.SetActiveViewportRegularDisplay();
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // Any edit still open in this panel's view is committed or cancelled before the
            // toolbar is deactivated.
            base.Services.MouseAndKeyboard.CommitOrCancelEdition(this.View, true);
            this.Toolbar.OnDeactivated();
        }

        private void LoadProjectInfo(object sender, ModelChangedEventArgs e)
        {
            // FirstOrDefault yields null when no item matches the model's value, which leaves the
            // combo box without a selection.
            this.m_SelectedDesignCode = this.DesignCodes.FirstOrDefault((ComboItem<DesignCode> x) => x.Value == base.Services.ProjectContext.Model.ModelInfo.DesignCode);
            this.m_SelectedUnitSystem = this.UnitSystems.FirstOrDefault((ComboItem<UnitSystem> x) => x.Value == base.Services.ProjectContext.Model.ModelInfo.UnitSystem);
            this.m_ProjectName = base.Services.ProjectContext.Model.ModelInfo.Project;
            this.m_ProjectDescription = base.Services.ProjectContext.Model.ModelInfo.Description;
            // The stored value is split in two. For example, day D at 14:30 becomes D at midnight
            // in m_SelectedDate and 14:30 in m_SelectedTime.
            this.m_SelectedDate = base.Services.ProjectContext.Model.ModelInfo.Date.Date;
            this.m_SelectedTime = base.Services.ProjectContext.Model.ModelInfo.Date.TimeOfDay;
            // The notifications are raised only after every field is set, so a binding that reads
            // one property already sees all the others reloaded. Because the setters are bypassed,
            // no warning appears and no undo entry is recorded.
            this.RaisePropertyChanged("SelectedDate");
            this.RaisePropertyChanged("SelectedTime");
            this.RaisePropertyChanged("SelectedUnitSystem");
            this.RaisePropertyChanged("SelectedDesignCode");
            this.RaisePropertyChanged("ProjectName");
            this.RaisePropertyChanged("ProjectDescription");
        }

        private void ChangeDate()
        {
            WallSettingsModel item = base.Services.ProjectContext.Model.ModelInfo;
            // Adds the time of day to the date: D at midnight plus 14:30 gives D at 14:30, which
            // is then compared with the stored Date.
            DateTime date = this.SelectedDate.Add(this.SelectedTime);
            // When the combined value already equals the stored date, nothing is written and no
            // undoable action is recorded.
            if (date != item.Date)
            {
                using (base.Services.UndoManagerScopeService.DisableAnalyticalChangesDetection(true))
                {
                    base.Services.Editor.RunUndoableAction(delegate {
                        item.Date = date;
                    });
                }
            }
        }

        private void OpenUnitSettings(object obj)
        {
            // Opens the settings window directly on its engineering units and precisions panel.
            this.m_SettingsWindowViewModel.OpenPanel(new SettingsPanelType?(SettingsPanelType.EngineeringUnitsAndPrecisions));
        }
    }

}
