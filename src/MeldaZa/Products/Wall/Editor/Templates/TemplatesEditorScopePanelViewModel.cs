/*
 * Drives the templates side panel. It exposes render toggles and load-case navigation tied to the
 * active FixedViewport, and it reruns the template script when a runtime parameter changes. Most
 * members read through the active viewport, so they give null or skip work when no FixedViewport
 * is active. Activation rewires the handlers and reloads the load cases. A parameter change then
 * flows through ExecuteScriptOnTemplate: it pushes values into the engine, evaluates, replaces the
 * project model, rebuilds geometry and reselects the load case before rendering. OnViewReady
 * refreshes the enabled state of the navigation commands after each load-case change.
 */
namespace MeldaZa.Products.Wall.Editor.Templates
{
    using FluentValidation.Results;

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;

    using CoreAssets.AppManager.Wall.Templates;
    using CoreAssets.AppManager.Wall.Templates.Engine;
    using CoreAssets.AppManager.Wall.Templates.Engine.Runtime;
    using CoreAssets.GUI.Framework.Collections;
    using CoreAssets.Wall.Core.Rendering.Core;
    using CoreAssets.Wall.Core.ViewModels.Templates;

    using Model.Entities.Definitions;

    using Telerik.Windows.Controls;

    using CoreAssets.GUI.DesktopControls.Basic;
    using CoreAssets.GUI.Framework.Core;

    using CoreAssets.Infrastructure.Extensions;

    using CoreAssets.Localizer;

    using CoreAssets.GUI.DesktopControls.Editor;

    using Model;

    using global::App.Diagrams;
    using CustomEntities;
    using EditorContracts;
    using EditorSupport;
    using EditorServices;
    using TemplateParsing;
    using TemplateResults;
    using TemplatesScope;
    using ViewportState;
    using WallDefinitions;
    using WallInfrastructure;

    /// <summary>
    /// Implements ITemplatesScopeView, the interface through which TemplatesEditorScope forwards
    /// Activate and Deactivate to OnActivated and OnDeactivated.
    /// </summary>
    internal sealed class TemplatesEditorScopePanelViewModel : ScopeBase<ITemplatesPanelView>, INotifyPropertyChanged, IScopeViewModel<ITemplatesPanelView>, IViewHost<ITemplatesPanelView>, IPanelViewModel, ITemplatesScopeView
    {
        /// <summary>
        /// Bound list of the current model's load case definitions. It is cleared and refilled, not
        /// replaced, on activation and after each template run.
        /// </summary>
        private CustomObservableCollection<LoadCaseDefinitionModel> _loadCases = new CustomObservableCollection<LoadCaseDefinitionModel>();

        /// <summary>
        /// Backing field. InitializeLoadCases writes it directly, which skips the setter's
        /// re-render and command refresh.
        /// </summary>
        private LoadCaseDefinitionModel _loadCase;

        private readonly DelegateCommand _goToNextLoadCommand;

        private readonly DelegateCommand _goToPreviousLoadCommand;

        /// <summary>
        /// The extrude toolbar handler is subscribed once here. The parameter and validation
        /// handlers, by contrast, are wired only while the panel is active.
        /// </summary>
        public TemplatesEditorScopePanelViewModel(Lazy<ITemplatesPanelView> view, IServiceContainer services) : base(view, services)
        {
            this._goToNextLoadCommand = new DelegateCommand(this.GoToNextLoadCommandExecute, this.GoToNextLoadCommandCanExecute);
            this._goToPreviousLoadCommand = new DelegateCommand(this.GoToPreviousLoadCommandExecute, this.GoToPreviousLoadCommandCanExecute);

            this.Services.Viewports.ExtrudeButtonClicked += this.OnExtrudeButtonClickHandler;
        }

        public DelegateCommand GoToNextLoadCommand => this._goToNextLoadCommand;

        public CustomObservableCollection<LoadCaseDefinitionModel> LoadCases
        {
            get
            {
                return this._loadCases;
            }
            set
            {
                SetProperty(ref this._loadCases, value, nameof(this.LoadCases));
            }
        }

        public DelegateCommand GoToPreviousLoadCommand => this._goToPreviousLoadCommand;

        /// <summary>
        /// Only a FixedViewport counts. Any other active viewport type gives null, which carries
        /// through the ?. chains below.
        /// </summary>
        private FixedViewport Viewport => this.Services.Viewports.ActiveViewport as FixedViewport;

        private IWallProjectContext ProjectContext => Viewport?.Project;

        private EditorContext2 EditorContext => Viewport?.EditorContext;

        public TemplateRuntimeViewModel RuntimeViewModel => Viewport?.RuntimeViewModel;

        private TemplateEngine Engine => Viewport?.Engine;

        /// <summary>
        /// Like the other members, this returns null when no FixedViewport is active.
        /// </summary>
        public WallModel CurrentModel => ProjectContext?.Model;

        /// <summary>
        /// The setter points the render filter at the chosen case before storing it, then
        /// re-renders and refreshes command state. Setting null clears the filter.
        /// </summary>
        public LoadCaseDefinitionModel LoadCase
        {
            get
            {
                return this._loadCase;
            }
            set
            {
                if (this._loadCase != value)
                {
                    RaisePropertyChanging(nameof(this.LoadCase));

                    this.Options.NodesLoadCasePointLoadColorFilter = value?.Case;

                    this._loadCase = value;

                    this.UpdateRenderers();
                    this.OnViewReady();
                    RaisePropertyChanged(nameof(this.LoadCase));
                }
            }
        }

        /// <summary>
        /// ShowGrid, ShowDimensions and Extrude read this without a null check, so they need an
        /// active FixedViewport.
        /// </summary>
        private WallRenderOptions Options => Viewport?.EditorContext.RenderOptions;

        /// <summary>
        /// Writes straight into the shared render options and re-renders. The flag lives only in
        /// the options, not in this class.
        /// </summary>
        public bool ShowGrid
        {
            get => this.Options.ShowGrid;
            set
            {
                if (this.Options.ShowGrid != value)
                {
                    this.RaisePropertyChanging(nameof(this.ShowGrid));
                    this.Options.ShowGrid = value;
                    this.UpdateRenderers();
                    this.RaisePropertyChanged(nameof(this.ShowGrid));
                }
            }
        }

        public bool ShowDimensions
        {
            get => this.Options.ShowGridDimensions;
            set
            {
                if (this.Options.ShowGridDimensions != value)
                {
                    this.RaisePropertyChanging(nameof(this.ShowDimensions));
                    this.Options.ShowGridDimensions = value;
                    this.UpdateRenderers();
                    this.RaisePropertyChanged(nameof(this.ShowDimensions));
                }
            }
        }

        /// <summary>
        /// Also syncs the toolbar button state. Only turning extrusion on zooms to fit, because
        /// value itself is passed as zoomFit.
        /// </summary>
        public bool Extrude
        {
            get => this.Options.Extrude;
            set
            {
                if (this.Options.Extrude != value)
                {
                    RaisePropertyChanging(nameof(this.Extrude));

                    this.Options.Extrude = value;

                    this.Viewport?.Editor.SetExtrudeButtonState(value);
                    this.UpdateRenderers(zoomFit: value);
                    this.RaisePropertyChanged(nameof(this.Extrude));
                }
            }
        }

        #region override

        /// <summary>
        /// Unwiring before wiring keeps repeated activations from subscribing the handlers twice.
        /// Load cases are reloaded last, from whichever viewport is active at that moment.
        /// </summary>
        public override void OnActivated()
        {
            this.UnWireParameterValueChanged();
            this.UnWireValidationRequested();
            this.WireParameterValueChanged();
            this.WireValidationRequested();
            this.OnViewModelRuntimeVMPropertyChanged();
            this.InitializeLoadCases();
            base.OnActivated();
        }

        /// <summary>
        /// Detaches only the parameter and validation handlers. The extrude button subscription
        /// stays in place.
        /// </summary>
        public override void OnDeactivated()
        {
            this.UnWireParameterValueChanged();
            this.UnWireValidationRequested();
            base.OnDeactivated();
        }

        /// <summary>
        /// Re-evaluates CanExecute on both navigation commands, since both depend on the current
        /// LoadCase.
        /// </summary>
        protected override void OnViewReady()
        {
            this._goToPreviousLoadCommand.InvalidateCanExecute();
            this._goToNextLoadCommand.InvalidateCanExecute();
            base.OnViewReady();
        }

        #endregion

        /// <summary>
        /// The button toggles extrusion only while the template tab is visible.
        /// </summary>
        private void OnExtrudeButtonClickHandler(object sender, ToolbarButtonClickEventArgs e)
        {
            if (this.Services.GuiController.IsTemplateTabVisible)
            {
                Extrude = !Extrude;
            }
        }

        /// <summary>
        /// For a load-type list parameter, finds the option whose value matches the new serialized
        /// value and takes its display text. ExecuteScriptOnTemplate later uses that text to
        /// reselect the load case by label. If the view shows errors, a commit is queued on the
        /// dispatcher, so it runs after the script below.
        /// </summary>
        private void OnParameterValueChanged(object sender, TemplateParameterValueChangedEventArgs e)
        {
            string oldValue = null;

            if (e.Parameter.Definition.Type == TemplateParameterType.LoadTypeList)
            {
                oldValue = e.Parameter.SelectOptions.FirstOrDefault(x => string.Equals(x.Value?.ToString(), e.SerializedValue))?.DisplayValue;
            }

            if (this.Services.MouseAndKeyboard.HasErrors(this.View as DependencyObject, checkParentsVisibility: false, excludeRootFromVisibilityCheck: false, onlyBindingErrors: false, commitEditionBeforeCheck: true))
            {
                LayoutHelper.BeginInvoke(() => this.Services.MouseAndKeyboard.CommitEdition(this.View, false));
            }

            this.ExecuteScriptOnTemplate(true, oldValue);
        }

        private void OnValidationParametersRequested(object sender, ValidationEventArgs2 e)
        {
            e.IsValid = this.ValidateView(e.CommitEdition);
        }

        /// <summary>
        /// Resets the runtime tab to the first one and selects the model's first load case by
        /// writing the field and filter directly. It then raises the option properties later on the
        /// application thread, so bindings reread them after activation completes.
        /// </summary>
        private void InitializeLoadCases()
        {
            this.LoadCases.Clear();
            if (this.RuntimeViewModel != null)
            {
                this.RuntimeViewModel.SelectedTabIndex = TemplateRuntimeViewModel.NumberZero;
            }

            var viewport = this.Viewport;
            if (viewport != null)
            {
                this.LoadCases.AddRange(viewport.Project.Model.LoadCaseDefinitions);
                var options = viewport.EditorContext.RenderOptions;
                options.NodesLoadCasePointLoadColorFilter = this.LoadCases.FirstOrDefault()?.Case;
                this._loadCase = this.LoadCases.FirstOrDefault();
            }

            LayoutHelper.BeginInvokeOnApplicationThread(() => this.RaiseViewOptionsChanged());
        }

        private void RaiseViewOptionsChanged()
        {
            this.RaisePropertyChanged(nameof(this.ShowGrid));
            this.RaisePropertyChanged(nameof(this.ShowDimensions));
            this.RaisePropertyChanged(nameof(this.Extrude));
            this.RaisePropertyChanged(nameof(this.LoadCase));
            this.OnViewReady();
        }

        private void OnViewModelRuntimeVMPropertyChanged()
        {
            RaisePropertyChanged(nameof(this.RuntimeViewModel));
        }

        private void UnWireParameterValueChanged()
        {
            if (this.RuntimeViewModel != null)
            {
                this.RuntimeViewModel.ParameterValueChanged -= this.OnParameterValueChanged;
            }
        }

        private void WireParameterValueChanged()
        {
            if (this.RuntimeViewModel != null)
            {
                this.RuntimeViewModel.ParameterValueChanged += this.OnParameterValueChanged;
            }
        }

        /// <summary>
        /// Subscribes on the message bus, yet only when a RuntimeViewModel exists, the same
        /// condition used by the parameter wiring.
        /// </summary>
        private void UnWireValidationRequested()
        {
            if (this.RuntimeViewModel != null)
            {
                this.Services.MessageBus.TemplateParametersValidationRequested -= this.OnValidationParametersRequested;
            }
        }

        private void WireValidationRequested()
        {
            if (this.RuntimeViewModel != null)
            {
                this.Services.MessageBus.TemplateParametersValidationRequested += this.OnValidationParametersRequested;
            }
        }

        /// <summary>
        /// Finds the current case by its Case value. Example: with 3 definitions and the current
        /// one at index 1, index 2 is selected; at index 2 nothing happens. If the current case is
        /// not found, FindIndex gives -1 and the first definition is selected.
        /// </summary>
        private void GoToNextLoadCommandExecute(object p)
        {
            var model = this.CurrentModel;

            if (model == null)
            {
                return;
            }

            var idx = model.LoadCaseDefinitions.FindIndex(x => x.Case == this.LoadCase?.Case);
            if (idx < model.LoadCaseDefinitions.Count - 1)
            {
                LoadCase = model.LoadCaseDefinitions[idx + 1];
            }
        }

        /// <summary>
        /// Matches the execute logic, so it is also true for index -1 when the list is not empty.
        /// </summary>
        private bool GoToNextLoadCommandCanExecute(object p)
        {
            var model = this.CurrentModel;

            if (model == null)
            {
                return false;
            }

            var idx = model.LoadCaseDefinitions.FindIndex(x => x.Case == this.LoadCase?.Case);
            return idx < model.LoadCaseDefinitions.Count - 1;
        }

        /// <summary>
        /// At index 0, or when the current case is not found (-1), nothing happens. The matching
        /// CanExecute below is then false.
        /// </summary>
        private void GoToPreviousLoadCommandExecute(object p)
        {
            var model = this.CurrentModel;

            if (model == null)
            {
                return;
            }

            var idx = model.LoadCaseDefinitions.FindIndex(x => x.Case == this.LoadCase?.Case);
            if (idx > 0)
            {
                LoadCase = model.LoadCaseDefinitions[idx - 1];
            }
        }

        private bool GoToPreviousLoadCommandCanExecute(object p)
        {
            var model = this.CurrentModel;

            if (model == null)
            {
                return false;
            }

            var idx = model.LoadCaseDefinitions.FindIndex(x => x.Case == this.LoadCase?.Case);
            return idx > 0;
        }

        /// <summary>
        /// Runs after the model is replaced. It refills LoadCases and reselects: by label,
        /// case-insensitive, when text is given; otherwise by the Case of the previous selection if
        /// that had display text. If the filter is then empty, the first case is picked. Example:
        /// if the text "Dead" matches no label, LoadCase becomes null, the filter clears, and the
        /// first case is selected.
        /// </summary>
        private void LoadModelLoadCaseDefinition(string newOldLoadCase)
        {
            var oldLoadCase = LoadCase;
            this.LoadCases.Clear();
            this.LoadCases.AddRange(this.CurrentModel.LoadCaseDefinitions);

            if (!string.IsNullOrWhiteSpace(newOldLoadCase))
            {
                LoadCase = this.LoadCases.FirstOrDefault(x => string.Equals(x.Label, newOldLoadCase, StringComparison.OrdinalIgnoreCase));
            }

            if (string.IsNullOrWhiteSpace(newOldLoadCase))
            {
                if (!string.IsNullOrWhiteSpace(oldLoadCase?.DisplayValue))
                {
                    LoadCase = this.LoadCases.FirstOrDefault(x => x.Case == oldLoadCase.Case);
                }
            }

            if (string.IsNullOrWhiteSpace(this.Options.NodesLoadCasePointLoadColorFilter))
            {
                LoadCase = this.LoadCases.FirstOrDefault();
            }

            // LoadCase is raised again, queued on the application thread, in addition to the
            // immediate notifications from the setter.
            LayoutHelper.BeginInvokeOnApplicationThread(() => this.RaisePropertyChanged(nameof(this.LoadCase)));
            
            this.OnViewReady();
        }

        /// <summary>
        /// Does nothing unless both engine and viewport exist. Model context items are registered
        /// for undo before any value or model changes.
        /// </summary>
        private void ExecuteScriptOnTemplate(bool zoomFit, string oldValue = null)
        {
            try
            {
                if (this.Engine != null && this.Viewport != null)
                {
                    this.Viewport.RegisterModelContextItemsToUpdateUndoCommands();

                    this.SetValuesToTemplateEngine();

                    var executionResult = this.Engine.Evaluate(false);
                    // On errors the stored execution result is cleared and the view re-rendered,
                    // but the current model is left in place.
                    if (!this.VerifyTheExecutionResult(executionResult))
                    {
                        this.ProjectContext.TemplateExecutionResult = null;
                        ((ViewportRenderer)this.Services.Renderer).RenderView(zoomFit, false, true);
                        return;
                    }

                    this.ProjectContext.TemplateExecutionResult = executionResult;

                    this.RuntimeViewModel.UpdateParameterNames(executionResult.ParameterNames);

                    this.RuntimeViewModel.ClearColoredZones();

                    // The evaluated model is wrapped in a new WallModel. Geometry is rebuilt
                    // before load cases are reloaded from it and the view is rendered.
                    ProjectContext.TryReplaceModel(new WallModel(executionResult.Model), false);

                    this.EditorContext.ModelContext.Geometry.RebuildGeometries();

                    this.LoadModelLoadCaseDefinition(oldValue);
                    ((ViewportRenderer)this.Services.Renderer).RenderView(zoomFit, false, true);
                }
            }
            catch (Jint.Runtime.JavaScriptException sx)
            {
                var msg = Strings.StringCouldNotRunTheTemplate.Localize();
                // Script errors from the Jint engine get their stack trace appended only on
                // development machines. Other exceptions get the plain localized message.
                if (DevelopmentHelper.ExecutesOnDevelopmentMachine())
                {
                    msg += Environment.NewLine + sx.StackTrace;
                }

                this.Services.ErrorsHandler.HandleException(msg, sx);
            }
            catch (Exception ex)
            {
                this.Services.ErrorsHandler.HandleException(Strings.StringCouldNotRunTheTemplate.Localize(), ex);
            }
        }

        /// <summary>
        /// Checks only visible group sets, and any failure returns false. Otherwise the result
        /// depends on the view having no errors; that check does not commit again, since committing
        /// is optionally done at the start.
        /// </summary>
        private bool ValidateView(bool commitEdition)
        {
            if (commitEdition)
            {
                this.Services.MouseAndKeyboard.CommitEditionOfFocusedInputElement();
            }

            var groupSetsValidation = new List<bool>();
            foreach (var vm in this.RuntimeViewModel.GroupSets)
            {
                if (vm.IsVisible)
                {
                    groupSetsValidation.Add(vm.Validate());
                }
            }

            if (groupSetsValidation.Any())
            {
                if (groupSetsValidation.All(x => x) == false)
                {
                    return false;
                }
            }

            return this.Services.MouseAndKeyboard.HasErrors(this.View as DependencyObject, checkParentsVisibility: false, excludeRootFromVisibilityCheck: false, onlyBindingErrors: false, commitEditionBeforeCheck: false) == false;
        }

        /// <summary>
        /// Each parameter's string value goes to the engine under its key. The parameter's typed
        /// Value is updated only when that string parses for its type; otherwise the earlier typed
        /// value stays.
        /// </summary>
        private void SetValuesToTemplateEngine()
        {
            foreach (var vm in this.RuntimeViewModel.AllParameters)
            {
                Engine.SetParameterValue(vm.Parameter.Definition.Key, vm.GetValueAsString());
                if (TemplateValueParser.TryParseParameterValue(vm.Parameter.Definition.Type, vm.GetValueAsString(), out ParameterValue value))
                {
                    vm.Parameter.Value = value;
                }
            }
        }

        /// <summary>
        /// Collects script errors and result validation failures into one error dialog, one message
        /// per line. Returns false if there was any.
        /// </summary>
        private bool VerifyTheExecutionResult(TemplateRunResult executionResult)
        {
            var list = new List<string>();
            list.AddRange(executionResult.Errors.Select(x => x.FullMessage));
            list.AddRange(executionResult.ResultValidationFailures.Select(x => x.ErrorMessage));

            if (list.Any())
            {
                var s = string.Join(Environment.NewLine, list);
                this.Services.DialogService.Error(this.Services.DialogService.ActiveWindow, "Template execution finished with errors".Localize() + Environment.NewLine + Environment.NewLine + s);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Re-renders the active viewport, and with zoomFit also fits the 3D view.
        /// </summary>
        private void UpdateRenderers(bool zoomFit = false)
        {
            var viewport = this.Viewport;
            if (viewport != null)
            {
                viewport.Renderer.RenderView(true, false, true);
                if (zoomFit)
                {
                    viewport.Editor.ZoomFit3D(null, false, true);
                }
            }
        }
    }
}
