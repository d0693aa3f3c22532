/*
 * Edits the open project's units and precisions, shown through a UnitsViewModel that LoadUnits
 * rebuilds from scratch on every change of source. InitializeData loads the project's current
 * units, and switching the unit system loads the project's stored units for that system.
 * Activation and three commands swap in saved user defaults, factory defaults, or save the shown
 * units as user defaults for the selected system. LoadUnits always pairs the shown units with the
 * user defaults of the same system. CommitChanges hands the units to the conversion service only
 * when they differ from the project's.
 */
using System;

namespace MeldaZa.Products.Wall.ViewModels.Settings
{
    internal sealed class EngineeringUnitsAndPrecisionsPanelViewModel : 
        global::Wall.SettingsPanels.SettingsPanelBase<UnitsPanelView>, 
        System.ComponentModel.INotifyPropertyChanged, 
        WallInfrastructure.IPanelViewHost<UnitsPanelView>, 
        WallInfrastructure.IViewHost<UnitsPanelView>, 
        MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel, 
        MeldaZa.Products.Wall.ViewModels.API.IChangesInfo, 
        global::Wall.SettingsPanels.IUnitsPanelViewModel
    {
        /// <summary>
        /// Used only by CommitChanges to apply edited units to the project.
        /// </summary>
        private readonly EditorSupport.IUnitConversionService unitConversionService;
        
        /// <summary>
        /// Replaced wholesale by LoadUnits. The expand, collapse, save, compare and commit paths
        /// all dereference it, so InitializeData or activation must have run first.
        /// </summary>
        private MeldaZa.Products.Wall.ViewModels.Settings.Units.UnitsViewModel units;
        
        private MeldaZa.CoreAssets.Units.UnitSystem selectedUnitSystem;
        
        private readonly Telerik.Windows.Controls.DelegateCommand collapseCommand;
        
        private readonly Telerik.Windows.Controls.DelegateCommand expandCommand;
        
        private readonly Telerik.Windows.Controls.DelegateCommand saveUserDefaultUnitsCommand;
        
        private readonly Telerik.Windows.Controls.DelegateCommand setDefaultUnitsCommand;
        
        private readonly Telerik.Windows.Controls.DelegateCommand setUserDefaultUnitsCommand;
        
        private readonly Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>> 
            unitSystems
                = new Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>>();
        
        public EngineeringUnitsAndPrecisionsPanelViewModel(
            System.Lazy<UnitsPanelView> view, 
            EditorServices.IServiceContainer services, 
            EditorSupport.IUnitConversionService unitsChangeHelper)
            : base(MeldaZa.CoreAssets.Localizer.Strings.StringUnitsPrecisions, view, services)
        {
            unitConversionService = unitsChangeHelper;
            // Every can-execute predicate below returns true, so all five commands are always
            // enabled.
            setUserDefaultUnitsCommand = new Telerik.Windows.Controls.DelegateCommand(new System.Action<object>(SetUserDefaultUnits), new System.Predicate<object>(CanSetUserDefaultUnits));
            setDefaultUnitsCommand = new Telerik.Windows.Controls.DelegateCommand(new System.Action<object>(SetDefaultUnits), new System.Predicate<object>(CanSetDefaultUnits));
            saveUserDefaultUnitsCommand = new Telerik.Windows.Controls.DelegateCommand(new System.Action<object>(SaveUserDefaultUnits), new System.Predicate<object>(CanSaveUserDefaultUnits));
            expandCommand = new Telerik.Windows.Controls.DelegateCommand(new System.Action<object>(ExpandAll), new System.Predicate<object>(CanExpandAll));
            collapseCommand = new Telerik.Windows.Controls.DelegateCommand(new System.Action<object>(CollapseAll), new System.Predicate<object>(CanCollapseAll));
            // The unit system list is fixed to these two entries, unlike the startup panel's list
            // taken from the facade.
            UnitSystems.Add(new MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>(MeldaZa.CoreAssets.Units.UnitSystem.USCustomary, MeldaZa.CoreAssets.Localizer.Strings.StringEnglish));
            UnitSystems.Add(new MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>(MeldaZa.CoreAssets.Units.UnitSystem.SIMetric, MeldaZa.CoreAssets.Localizer.Strings.StringMetric));
        }
        
        public Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>> UnitSystems
        {
            get
            {
                return unitSystems;
            }
        }
        
        public Telerik.Windows.Controls.DelegateCommand CollapseCommand
        {
            get
            {
                return collapseCommand;
            }
        }
        
        public Telerik.Windows.Controls.DelegateCommand ExpandCommand
        {
            get
            {
                return expandCommand;
            }
        }
        
        public Telerik.Windows.Controls.DelegateCommand SaveUserDefaultUnitsCommand
        {
            get
            {
                return saveUserDefaultUnitsCommand;
            }
        }
        
        public Telerik.Windows.Controls.DelegateCommand SetDefaultUnitsCommand
        {
            get
            {
                return setDefaultUnitsCommand;
            }
        }
        
        public Telerik.Windows.Controls.DelegateCommand SetUserDefaultUnitsCommand
        {
            get
            {
                return setUserDefaultUnitsCommand;
            }
        }
        
        public MeldaZa.Products.Wall.ViewModels.Settings.Units.UnitsViewModel Units
        {
            get
            {
                return units;
            }
            set
            {
                if (units != value)
                {
                    // Changing is raised before the field is replaced and Changed after, so
                    // listeners see both the old and the new view model.
                    RaisePropertyChanging("Units");
                    units = value;
                    RaisePropertyChanged("Units");
                }
            }
        }
        
        public MeldaZa.CoreAssets.Units.UnitSystem SelectedUnitSystem
        {
            get
            {
                return selectedUnitSystem;
            }
            set
            {
                if (selectedUnitSystem != value)
                {
                    RaisePropertyChanging("SelectedUnitSystem");
                    selectedUnitSystem = value;
                    // The units are reloaded between the two notifications. The order is
                    // SelectedUnitSystem changing, Units changing, Units changed, then
                    // SelectedUnitSystem changed, so Units already matches the new system when the
                    // last notification fires.
                    LoadProjectUnits(value);
                    RaisePropertyChanged("SelectedUnitSystem");
                }
            }
        }
        
        public override void OnPanelActivated()
        {
            // Discards the project units loaded by InitializeData and shows the saved user
            // defaults for the current system, or factory defaults when none are saved.
            SetUserDefaultUnits(null);
            base.OnPanelActivated();
        }
        
        public override void CommitChanges()
        {
            base.CommitChanges();
            // Units are applied only when they differ from the project's, so an unchanged panel
            // triggers no conversion. HasChanges uses the same comparison.
            if (!Conversions.WallUnitHelpers.AreUnitsEqual(Project.Model.Units, this.Units.Units, true))
            {
                unitConversionService.ApplyUnits(SelectedUnitSystem, this.Units.Units);
            }
        }
        
        public override void InitializeData()
        {
            base.InitializeData();
            // Writes the field directly to bypass the setter, which would load per-system stored
            // units. The project's current units are loaded instead, and the change is announced
            // by hand afterwards.
            selectedUnitSystem = Project.Model.ModelInfo.UnitSystem;
            LoadUnits(Project.Model.Units.ToWallUnits(), selectedUnitSystem);
            RaisePropertyChanged("SelectedUnitSystem");
        }
        
        public bool HasChanges()
        {
            return !Conversions.WallUnitHelpers.AreUnitsEqual(Project.Model.Units, this.Units.Units, true);
        }
        
        private void CollapseAll(object parameter)
        {
            // Sets IsExpanded to false on every group of the current Units. ExpandAll does the
            // same with true.
            Fclp.Internals.Extensions.UsefulExtension.ForEach<MeldaZa.Products.Wall.ViewModels.Settings.Units.UnitsGroup>(this.Units.UnitGroups, group => group.IsExpanded = false);
        }
        
        private bool CanCollapseAll(object parameter)
        {
            return true;
        }
        
        private void ExpandAll(object parameter)
        {
            Fclp.Internals.Extensions.UsefulExtension.ForEach<MeldaZa.Products.Wall.ViewModels.Settings.Units.UnitsGroup>(this.Units.UnitGroups, group => group.IsExpanded = true);
        }
        
        private bool CanExpandAll(object parameter)
        {
            return true;
        }
        
        private void SaveUserDefaultUnits(object parameter)
        {
            // Stores the shown units by selected system: SIMetric goes to the metric slot, and any
            // other value goes to the US customary slot.
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.WallUnits userUnits = new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.WallUnits(this.Units.Units);
            if (SelectedUnitSystem == MeldaZa.CoreAssets.Units.UnitSystem.SIMetric)
            {
                this.Services.SettingsManager.UserDefaultSIMetricUnits = userUnits;
                return;
            }
            this.Services.SettingsManager.UserDefaultUSCustomaryUnits = userUnits;
        }
        
        private bool CanSaveUserDefaultUnits(object parameter)
        {
            return true;
        }
        
        private void SetDefaultUnits(object parameter)
        {
            // Uses the force-per-area factory variant, the same one that serves as fallback when
            // user defaults are missing.
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.WallUnits defaultUnits = global::App.UnitDisplay.WallUnitsFactory.GetWallUnitsWithForcePerArea(SelectedUnitSystem);
            LoadUnits(defaultUnits, SelectedUnitSystem);
        }
        
        private bool CanSetDefaultUnits(object parameter)
        {
            return true;
        }
        
        private void SetUserDefaultUnits(object parameter)
        {
            // Here the test is on USCustomary, so any other system reads the metric slot. Example:
            // with SIMetric selected and no metric defaults saved, the slot is null and the units
            // become GetWallUnitsWithForcePerArea(SIMetric).
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits userUnits = SelectedUnitSystem == MeldaZa.CoreAssets.Units.UnitSystem.USCustomary ? this.Services.SettingsManager.UserDefaultUSCustomaryUnits : this.Services.SettingsManager.UserDefaultSIMetricUnits;
            userUnits = userUnits ?? global::App.UnitDisplay.WallUnitsFactory.GetWallUnitsWithForcePerArea(SelectedUnitSystem);
            LoadUnits(userUnits, SelectedUnitSystem);
        }
        
        private bool CanSetUserDefaultUnits(object parameter)
        {
            return true;
        }
        
        private void LoadProjectUnits(MeldaZa.CoreAssets.Units.UnitSystem unitSystem)
        {
            // Picks the project's stored units for the requested system. When the project holds
            // none, it falls back to GetWallUnits rather than the force-per-area variant used for
            // defaults.
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits projectUnits = unitSystem == MeldaZa.CoreAssets.Units.UnitSystem.SIMetric ? Project.Model.MetricUnits : Project.Model.EnglishUnits;
            projectUnits = projectUnits ?? global::App.UnitDisplay.WallUnitsFactory.GetWallUnits(unitSystem);
            LoadUnits(projectUnits, unitSystem);
        }
        
        private void LoadUnits(MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.IWallUnits currentUnits, MeldaZa.CoreAssets.Units.UnitSystem unitSystem)
        {
            // Resolves the user defaults for the same system apart from currentUnits, with the
            // force-per-area fallback, and passes both to the new view model.
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.WallUnits userUnits = unitSystem == MeldaZa.CoreAssets.Units.UnitSystem.SIMetric ? this.Services.SettingsManager.UserDefaultSIMetricUnits : this.Services.SettingsManager.UserDefaultUSCustomaryUnits;
            userUnits = userUnits ?? global::App.UnitDisplay.WallUnitsFactory.GetWallUnitsWithForcePerArea(unitSystem);
            // Assigns through the property, so each call raises Units changing and changed for a
            // newly built view model.
            this.Units = new MeldaZa.Products.Wall.ViewModels.Settings.Units.UnitsViewModel(currentUnits, userUnits, unitSystem);
        }
    }
}
