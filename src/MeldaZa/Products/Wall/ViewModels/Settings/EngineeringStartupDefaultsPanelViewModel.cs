/*
 * Edits three startup defaults (a design code, a unit system and a template-loading flag) through
 * two combo lists and a flag, each announced by change notification. The constructor fills both
 * lists from the facade's localization data. InitializeData selects the entries matching the
 * settings manager's stored values, while OnPanelActivated later overwrites all three with
 * application defaults. HasChanges compares the current values with the settings manager, and
 * CommitChanges writes them back. Both read the Value of each selected item, so one of the two
 * loading paths must have set both selections first.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace MeldaZa.Products.Wall.ViewModels.Settings
{
    internal sealed class EngineeringStartupDefaultsPanelViewModel : 
        global::Wall.SettingsPanels.SettingsPanelBase<SettingsPanelView>, 
        System.ComponentModel.INotifyPropertyChanged, 
        WallInfrastructure.IPanelViewHost<SettingsPanelView>, 
        WallInfrastructure.IViewHost<SettingsPanelView>, 
        MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel, 
        MeldaZa.Products.Wall.ViewModels.API.IChangesInfo, 
        global::Wall.SettingsPanels.IStartupPanelViewModel
    {
        /// <summary>
        /// Current entry of DesignCodes. It stays null until a loading path picks one, and remains
        /// null after InitializeData when no entry matches the stored setting.
        /// </summary>
        private MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode> selectedDesignCode;
        
        private MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem> selectedUnitSystem;
        
        /// <summary>
        /// Flag value that is compared with, and committed to,
        /// StartupDefaultLoadDefinitionsFromTemplates.
        /// </summary>
        private bool loadDefaultDefinitionsFromTemplates;
        
        private readonly Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode>> 
            designCodes
                = new Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode>>();
        
        private readonly Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>> 
            unitSystems
                = new Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>>();
        
        public EngineeringStartupDefaultsPanelViewModel(
            System.Lazy<SettingsPanelView> view, 
            EditorServices.IServiceContainer services, 
            global::App.UnitDisplay.ApplicationFacade facade)
            : base(MeldaZa.CoreAssets.Localizer.Strings.StringStartupDefaults_CAMEL, view, services)
        {
            // The facade is checked before either list reads it, so a missing facade fails with an
            // argument exception.
            if (facade == null)
            {
                throw new System.ArgumentNullException("facade");
            }
            // Each key-value pair becomes an entry whose Value is the key and whose text is the
            // pair's string, kept in the facade's enumeration order. DesignCodes is filled the
            // same way below.
            UnitSystems.AddRange(System.Linq.Enumerable.Select(facade.LocalizationFacade.AvailableUnitSystems, (System.Collections.Generic.KeyValuePair<MeldaZa.CoreAssets.Units.UnitSystem, string> pair) => new MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>(pair.Key, pair.Value)));
            DesignCodes.AddRange(System.Linq.Enumerable.Select(facade.LocalizationFacade.AvailableDesignCodes, (System.Collections.Generic.KeyValuePair<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode, string> pair) => new MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode>(pair.Key, pair.Value)));
        }
        
        public Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode>> DesignCodes
        {
            get
            {
                return designCodes;
            }
        }
        
        public Telerik.Windows.Data.RadObservableCollection<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>> UnitSystems
        {
            get
            {
                return unitSystems;
            }
        }
        
        public MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode> SelectedDesignCode
        {
            get
            {
                return selectedDesignCode;
            }
            set
            {
                // Notification fires only when the new item differs under !=, so reassigning the
                // same entry raises nothing.
                if (selectedDesignCode != value)
                {
                    selectedDesignCode = value;
                    RaisePropertyChanged("SelectedDesignCode");
                }
            }
        }
        
        public MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem> SelectedUnitSystem
        {
            get
            {
                return selectedUnitSystem;
            }
            set
            {
                if (selectedUnitSystem != value)
                {
                    selectedUnitSystem = value;
                    RaisePropertyChanged("SelectedUnitSystem");
                }
            }
        }
        
        public bool LoadDefaultDefinitionsFromTemplates
        {
            get
            {
                return loadDefaultDefinitionsFromTemplates;
            }
            set
            {
                if (loadDefaultDefinitionsFromTemplates != value)
                {
                    loadDefaultDefinitionsFromTemplates = value;
                    RaisePropertyChanged("LoadDefaultDefinitionsFromTemplates");
                }
            }
        }
        
        /// <summary>
        /// Left empty; the selections reach the view through their own property setters.
        /// </summary>
        public override void RefreshView()
        {
        }
        
        public override void InitializeData()
        {
            base.InitializeData();
            // Runs after the base initialization and takes the selections from stored settings.
            LoadFromSettings();
        }
        
        public override void CommitChanges()
        {
            base.CommitChanges();
            // The base commit runs first. Each write then reads Value from a selection, which must
            // not be null here.
            this.Services.SettingsManager.StartupDefaultDesignCode = SelectedDesignCode.Value;
            this.Services.SettingsManager.StartupDefaultUnitSystem = SelectedUnitSystem.Value;
            this.Services.SettingsManager.StartupDefaultLoadDefinitionsFromTemplates = LoadDefaultDefinitionsFromTemplates;
        }
        
        public override void OnPanelActivated()
        {
            // First throws if no entry carries the application default, unlike the FirstOrDefault
            // lookups in LoadFromSettings. Activation replaces whatever InitializeData loaded, and
            // the flag is taken from ValidateOnLoad.
            SelectedDesignCode = System.Linq.Enumerable.First(DesignCodes, (MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode> item) => item.Value == EditorSupport.AppDefaults.DefaultDesignCode);
            SelectedUnitSystem = System.Linq.Enumerable.First(UnitSystems, (MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem> item) => item.Value == EditorSupport.AppDefaults.DefaultUnitSystem);
            LoadDefaultDefinitionsFromTemplates = EditorSupport.AppDefaults.ValidateOnLoad;
            // Base activation runs only after all three values are set.
            base.OnPanelActivated();
        }
        
        public bool HasChanges()
        {
            // True when any of the three values differs from the settings manager. For example, if
            // a design code other than the application default is stored, activation alone makes
            // this report a change.
            return !(this.Services.SettingsManager.StartupDefaultDesignCode == SelectedDesignCode.Value) || !(this.Services.SettingsManager.StartupDefaultUnitSystem == SelectedUnitSystem.Value) || !(this.Services.SettingsManager.StartupDefaultLoadDefinitionsFromTemplates == LoadDefaultDefinitionsFromTemplates);
        }
        
        private void LoadFromSettings()
        {
            // FirstOrDefault yields null when no entry matches the stored value, leaving the
            // selection empty instead of throwing.
            SelectedDesignCode = System.Linq.Enumerable.FirstOrDefault<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode>>(DesignCodes, new System.Func<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode>, bool>(IsStartupDesignCode));
            SelectedUnitSystem = System.Linq.Enumerable.FirstOrDefault<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>>(UnitSystems, new System.Func<MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem>, bool>(IsStartupUnitSystem));
            LoadDefaultDefinitionsFromTemplates = this.Services.SettingsManager.StartupDefaultLoadDefinitionsFromTemplates;
        }
        
        /// <summary>
        /// Predicate for LoadFromSettings that matches the entry whose Value equals the stored
        /// startup design code.
        /// </summary>
        private bool IsStartupDesignCode(MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode> item)
        {
            return item.Value == this.Services.SettingsManager.StartupDefaultDesignCode;
        }
        
        /// <summary>
        /// Same match for the stored startup unit system.
        /// </summary>
        private bool IsStartupUnitSystem(MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.Units.UnitSystem> item)
        {
            return item.Value == this.Services.SettingsManager.StartupDefaultUnitSystem;
        }
    }
}
