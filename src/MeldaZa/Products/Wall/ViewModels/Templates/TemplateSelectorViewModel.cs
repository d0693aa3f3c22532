/*
 * Runs the modal template-picking dialog, where wall templates are grouped, filtered by unit
 * system and design code, and checked before they are accepted. ShowDialog resets the result,
 * picks default filter values, starts a background load of template groups through the templates
 * service, and then shows the view. The loaded groups are handed back on the application thread,
 * where they replace TemplatesGroups, restore the last-used group from settings and get filtered.
 * Changing either filter re-filters every group. The OK command accepts a template only if it
 * passes validation, and ShowDialog returns true only in that case.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using App.UnitDisplay;
using Helpers;
using Panels;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Windows;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using WallDefinitions;
using WallInfrastructure;
using WallViews;
using ComboItem = MeldaZa.CoreAssets.GUI.DesktopControls.Data.ComboItem<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.DesignCode>;

namespace MeldaZa.Products.Wall.ViewModels.Templates
{
    internal sealed class TemplateSelectorViewModel : ViewModel2<ITemplateSelectorView>, INotifyPropertyChanged, IViewHost<ITemplateSelectorView>, ITemplateSelector
    {
        private TemplateViewModel selectedTemplate;

        private RadObservableCollection<TemplatePackageGroupViewModel> templatesGroups = new RadObservableCollection<TemplatePackageGroupViewModel>();

        private ComboItem selectedDesignCode;

        private ComboItem<UnitSystem> selectedUnitSystem;

        private bool isBusy;

        private readonly RadObservableCollection<ComboItem> designCodes = new RadObservableCollection<ComboItem>();

        private readonly RadObservableCollection<ComboItem<UnitSystem>> unitSystems = new RadObservableCollection<ComboItem<UnitSystem>>();

        private readonly ITemplatesService templatesService;
        
        private readonly DelegateCommand okCommand;

        private readonly DelegateCommand cancelCommand;

        /// <summary>
        /// Result returned by ShowDialog. It is cleared at the start of every ShowDialog and on
        /// Cancel, and set to true only after OK passes validation.
        /// </summary>
        private bool hasSelectedCreationMethod;

        public TemplateSelectorViewModel(Lazy<ITemplateSelectorView> view, IServiceContainer services, ITemplatesService templatesService, ApplicationFacade facade)
            : base(view, services)
        {
            this.templatesService = templatesService;
            this.okCommand = new DelegateCommand(this.OnOKCommandExecuted);
            this.cancelCommand = new DelegateCommand(this.OnCancelCommandExecuted);
            // Both combo lists are filled once, here, from the localization facade. ShowDialog
            // picks its default selections from these lists, so they must be populated before it
            // runs.
            this.UnitSystems.AddRange(facade.LocalizationFacade.AvailableUnitSystems.Select(s => new ComboItem<UnitSystem>(s.Key, s.Value)));
            this.DesignCodes.AddRange(facade.LocalizationFacade.AvailableDesignCodes.Select(s => new ComboItem<DesignCode>(s.Key, s.Value)));
        }

        public DelegateCommand OkCommand => this.okCommand;

        public DelegateCommand CancelCommand => this.cancelCommand;

        public RadObservableCollection<TemplatePackageGroupViewModel> TemplatesGroups 
        {
            get => this.templatesGroups;
            private set
            {
                if (this.templatesGroups != value)
                {
                    this.RaisePropertyChanging(nameof(this.TemplatesGroups));
                    this.templatesGroups = value;
                    if (value != null)
                    {
                        // Restores the group named in settings. If the stored name is blank or no
                        // group has it, the first group is used, or null for an empty collection.
                        // Example: a stored name "B" with groups "A" and "B" selects "B", while a
                        // stored name "C" selects "A".
                        this.SelectedGroup = string.IsNullOrEmpty(this.Services.SettingsManager.LastSelectedTemplateGroup) || string.IsNullOrWhiteSpace(this.Services.SettingsManager.LastSelectedTemplateGroup) || this.templatesGroups.Count(x => x.Name == (string)this.Services.SettingsManager.LastSelectedTemplateGroup) == 0
                                                 ? this.templatesGroups.FirstOrDefault()
                                                 : this.templatesGroups.FirstOrDefault(x => x.Name == (string)this.Services.SettingsManager.LastSelectedTemplateGroup);
                    }

                    this.RaisePropertyChanged(nameof(this.TemplatesGroups));
                }
            }
        }

        private TemplatePackageGroupViewModel _selectedGroup;
        public TemplatePackageGroupViewModel SelectedGroup
        {
            get => this._selectedGroup;
            set
            {
                if (this._selectedGroup != value)
                {
                    this.RaisePropertyChanging(nameof(this.SelectedGroup));
                    this._selectedGroup = value;
                    // Only a non-null name is written back. Clearing the selection, as
                    // InitializeTemplates does by assigning an empty collection, keeps the stored
                    // name, so the later real load can still restore it.
                    if (this._selectedGroup?.Name != null)
                    {
                        this.Services.SettingsManager.LastSelectedTemplateGroup = this._selectedGroup?.Name;
                    }

                    this.RaisePropertyChanged(nameof(this.SelectedGroup));
                }
            }
        }

        public RadObservableCollection<ComboItem> DesignCodes => this.designCodes;

        public RadObservableCollection<ComboItem<UnitSystem>> UnitSystems => this.unitSystems;

        public TemplateViewModel SelectedTemplate
        {
            get => this.selectedTemplate;

            set
            {
                if (this.selectedTemplate != value)
                {
                    this.RaisePropertyChanging(nameof(this.SelectedTemplate));
                    this.selectedTemplate = value;
                    // Re-evaluates the OK and Cancel CanExecute state whenever the selection
                    // changes.
                    this.OnViewReady();
                    this.RaisePropertyChanged(nameof(this.SelectedTemplate));
                }
            }
        }

        public bool IsBusy
        {
            get => this.isBusy;

            private set
            {
                if (this.isBusy != value)
                {
                    this.RaisePropertyChanging(nameof(this.IsBusy));
                    this.isBusy = value;
                    this.RaisePropertyChanged(nameof(this.IsBusy));
                }
            }
        }

        public ComboItem SelectedDesignCode 
        { 
            get => this.selectedDesignCode;
            set
            {
                // Unlike the other setters, this one raises no PropertyChanging. It filters before
                // notifying, so bindings see already filtered groups.
                if (selectedDesignCode != value)
                {
                    this.selectedDesignCode = value;
                    // ApplyFilters reads both SelectedUnitSystem and SelectedDesignCode, so a null
                    // in either one makes it throw.
                    this.ApplyFilters();
                    this.RaisePropertyChanged(nameof(this.SelectedDesignCode));
                }
            }
        }

        public ComboItem<UnitSystem> SelectedUnitSystem
        {
            get => this.selectedUnitSystem;
            set
            {
                if (selectedUnitSystem != value)
                {
                    this.selectedUnitSystem = value;
                    this.ApplyFilters();
                    this.RaisePropertyChanged(nameof(this.SelectedUnitSystem));
                }
            }
        }

        /// <summary>
        /// Blocks on the view's ShowDialog and returns whatever OK or Cancel left in
        /// hasSelectedCreationMethod once the view closes.
        /// </summary>
        public bool ShowDialog(IPanelView owner)
        {
            this.hasSelectedCreationMethod = false;
            // Keeps a selection from an earlier opening. Otherwise it uses the startup default
            // from settings, then USCustomary. First throws if USCustomary is not in the list.
            // Writing the field directly skips ApplyFilters and change notification, and filtering
            // happens once the templates finish loading.
            this.selectedUnitSystem = this.selectedUnitSystem ?? this.UnitSystems.FirstOrDefault(x => x.Value == this.Services.SettingsManager.StartupDefaultUnitSystem) 
                                      ?? this.UnitSystems.First(x => x.Value == UnitSystem.USCustomary);
            // Same fallback chain as for the unit system, ending at ACI14.
            this.selectedDesignCode = this.selectedDesignCode ?? this.DesignCodes.FirstOrDefault(x => x.Value == this.Services.SettingsManager.StartupDefaultDesignCode)
                                      ?? this.DesignCodes.First(x => x.Value == DesignCode.ACI14);
            this.View.SetOwner(owner);
            // Templates are reloaded from the service on every opening of the dialog.
            this.InitializeTemplates();
            this.View.ShowDialog();
            return this.hasSelectedCreationMethod;
        }

        protected override void OnViewReady()
        {
            // The base call runs first, then both commands re-query whether they can execute.
            base.OnViewReady();
            this.cancelCommand.InvalidateCanExecute();
            this.okCommand.InvalidateCanExecute();
        }

        private void ApplyFilters()
        {
            // Both selections are non-null after ShowDialog, which sets them before any templates
            // load.
            var currentUnitSystem = SelectedUnitSystem.Value;
            var currentDesignCode = SelectedDesignCode.Value;
            // Each group filters its own templates. If no groups are loaded yet there is nothing
            // to do.
            this.TemplatesGroups?.ForEach(group => group.ApplyFilter(currentUnitSystem, currentDesignCode));
        }

        public bool ValidateTemplate(WallTemplateDefinition templateDefinition)
        {
            if (templateDefinition == null)
            {
                return false;
            }

            // Only the selected unit system is passed to the validator; the design code plays no
            // part here.
            var tempErrors = TemplatesValidator.Validate(templateDefinition, this.SelectedUnitSystem.Value);
            if (tempErrors.Any())
            {
                // Example: two errors "X" and "Y" produce the heading, a blank line, then "X" and
                // "Y" on separate lines.
                var message = string.Join(Environment.NewLine, tempErrors.Select(x => x.Message));
                DialogService.Error(this.DialogService.ActiveWindow, Strings.StringCouldNotLoadTheTemplate.NotNull() + Environment.NewLine + Environment.NewLine + message);
                return false;
            }

            return true;
        }

        private void InitializeTemplates()
        {
            // Busy is shown, the old selection is dropped, and an empty collection replaces the
            // stale groups while loading runs on a thread-pool task.
            this.IsBusy = true;
            this.SelectedTemplate = null;
            this.TemplatesGroups = new RadObservableCollection<TemplatePackageGroupViewModel>();
            System.Threading.Tasks.Task.Factory.StartNew(this.AsyncLoadTemplates);
        }

        private void OnCancelCommandExecuted(object parameter)
        {
            this.hasSelectedCreationMethod = false;
            this.View.Close();
        }

        private void OnOKCommandExecuted(object parameter)
        {
            // A template passed as the command parameter becomes the selection. Without one, the
            // current selection is used.
            if (parameter is TemplateViewModel templateViewModel)
            {
                this.SelectedTemplate = templateViewModel;
            }

            // A null selection fails validation, so the dialog stays open and the result stays
            // false.
            if (!this.ValidateTemplate(this.SelectedTemplate?.Definition))
            {
                return;
            }

            this.hasSelectedCreationMethod = true;
            this.View.Close();
        }

        private void AsyncLoadTemplates()
        {
            try
            {
                // Reading the packages happens off the application thread. The resulting
                // collection is assigned on that thread because assigning it raises property
                // notifications and changes the selected group.
                var groups = this.templatesService.LoadTemplateGroups();
                LayoutHelper.BeginInvokeOnApplicationThread(() =>
                                                            {
                                                                this.TemplatesGroups = new RadObservableCollection<TemplatePackageGroupViewModel>(groups);
                                                                this.ApplyFilters();
                                                            });
            }
            catch (Exception exception)
            {
                // On failure the error is reported and the groups stay as the empty collection set
                // by InitializeTemplates.
                this.Services.ErrorsHandler.HandleUnexpectedException(Strings.StringCouldNotLoadTemplates.NotNull(), exception, this.Services.ApplicationInfo.AppInfo());
            }

            // Queued after both the success and the failure path, so the busy state is cleared
            // however the load ends.
            LayoutHelper.BeginInvokeOnApplicationThread(
                () =>
                {
                    this.IsBusy = false;
                });
        }
    }
}
