/*
 * Keeps a set of checkbox display options in step with the render options of the active model
 * editor viewport. On activation it reads each option's value from the render options by property
 * path, with write-back suppressed, and then applies the parent/child and scope rules that lock
 * options on or off. While the panel is active, checking or unchecking an option writes the value
 * back, resynchronizes the selection, re-renders the view and enables or disables that option's
 * children. On deactivation it resets the controller's object states and stops writing back. A
 * separate command turns on extrude through the message bus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using App.Diagrams;
using EditorServices;
using Palettes;
using Panels;
using SelectScopeViewModels;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Helpers;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Core.UI;
using MeldaZa.Products.Wall.Editor.ModelDisplay;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Views.DisplayOptions;
using static MeldaZa.CoreAssets.Localizer.Strings;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.ViewModels.DisplayOptions
{
    internal sealed class DisplayOptionsViewModel : RibbonViewModel<IDisplayOptionsView>, INotifyPropertyChanged, IValidatable<IDisplayOptionsView>, IViewHost<IDisplayOptionsView>, DisplayOptionsPopupViewModel
    {
        private readonly SelectStateInvalidator selectStateInvalidator;

        private readonly ScopeType _scopeType;

        /// <summary>
        /// When true, OnDisplayOptionChanged returns at once, so IsChecked changes stay local; it
        /// is set during bulk loading and after deactivation, and starts false.
        /// </summary>
        private bool _suppressNotifications;

        private readonly ScopeType scopeType;
        private readonly DisplayOptionsController controller;
        private readonly DisplayOption gridOption;
        private readonly DisplayOption platesOption;
        private readonly DisplayOption stiffenersOption;
        private readonly DisplayOption nodesOption;

        private readonly DisplayOption linearLoadsOption;
        private readonly DisplayOption fixedSlavedOption; 
        private readonly DisplayOption springOption;
        private readonly DisplayOption pointLoadsOption;
        private readonly DisplayOption uniformAreaLoadsOption;
        private readonly DisplayOption linearAreaLoadsOption;  
        /// <summary>
        /// Holds all ten options, children included, so the bulk loops in
        /// ResubscribeForRenderOptionsChanges and the scope passes reach every option.
        /// </summary>
        private readonly List<DisplayOption> allOptions = new List<DisplayOption>();

        private readonly DelegateCommand showExtrudeCommand;

        public DisplayOptionsViewModel(Lazy<IDisplayOptionsView> view, IServiceContainer services, SelectStateInvalidator contextsSelectStateInvalidator, ScopeType scopeType)
            : base(view, services, StringDisplayOptions)
        {
            selectStateInvalidator = contextsSelectStateInvalidator;
            _scopeType = scopeType;
            this.scopeType = scopeType;
            controller = new DisplayOptionsController(services, false);
            // Each option stores a WallRenderOptions property name, which is the path
            // ReflectionHelper uses to read and write that render option.
            gridOption = new DisplayOption(nameof(WallRenderOptions.ShowGrid));
            platesOption = new DisplayOption(nameof(WallRenderOptions.ShowPlates));
            stiffenersOption = new DisplayOption(nameof(WallRenderOptions.ShowStiffeners));
            nodesOption = new DisplayOption(nameof(WallRenderOptions.ShowNodes));
            fixedSlavedOption = new DisplayOption(nameof(WallRenderOptions.ShowSupports));
            springOption = new DisplayOption(nameof(WallRenderOptions.ShowSprings));
            linearAreaLoadsOption = new DisplayOption(nameof(WallRenderOptions.ShowLinearAreaLoads));
            uniformAreaLoadsOption = new DisplayOption(nameof(WallRenderOptions.ShowUniformAreaLoads));
            linearLoadsOption = new DisplayOption(nameof(WallRenderOptions.ShowUniformLinearLoads));
            pointLoadsOption = new DisplayOption(nameof(WallRenderOptions.ShowPointLoads));

            allOptions.AddRange(platesOption, stiffenersOption, nodesOption, fixedSlavedOption, springOption, pointLoadsOption, gridOption, uniformAreaLoadsOption, linearLoadsOption, linearAreaLoadsOption);
            allOptions.ForEach(SubscribeOption);

            // Children are enabled only while their parent is checked: Nodes owns supports,
            // springs and point loads, Stiffeners owns linear loads, and Plates owns both area
            // load kinds.
            nodesOption.ChildOptions.AddRange(fixedSlavedOption, springOption, pointLoadsOption);
            stiffenersOption.ChildOptions.AddRange(linearLoadsOption);
            platesOption.ChildOptions.AddRange(uniformAreaLoadsOption);
            platesOption.ChildOptions.AddRange(linearAreaLoadsOption);

            showExtrudeCommand = new DelegateCommand(OnExtrudeCommandExecuted);
        }

        public ScopeType ScopeType => scopeType;

        public DisplayOptionsController Controller => controller;

        public DisplayOption GridOption => gridOption;

        public DisplayOption PlatesOption => platesOption;

        public DisplayOption StiffenersOption => stiffenersOption;

        public DisplayOption NodesOption => nodesOption;

        public DisplayOption LinearLoadsOption => linearLoadsOption;
        public DisplayOption FixedSlavedOption => fixedSlavedOption;
        public DisplayOption SpringOption => springOption;
        public DisplayOption PointLoadsOption => pointLoadsOption;
        public DisplayOption UniformAreaLoadsOption => uniformAreaLoadsOption;
        public DisplayOption LinearAreaLoadsOption => linearAreaLoadsOption;
        public List<DisplayOption> AllOptions => allOptions;

        public DelegateCommand ShowExtrudeCommand => showExtrudeCommand;

        /// <summary>
        /// Null when there is no active editor, which makes HideGrid false.
        /// </summary>
        private global::App.Diagrams.EditorContext2 EditorContext => Services.Viewports.ActiveEditor?.EditorContext;

        /// <summary>
        /// True only in Diagrams scope, with diagrams shown and a shear force or cross-sectional
        /// force diagram item selected; for example, selecting a shear force diagram with diagrams
        /// visible hides the grid.
        /// </summary>
        private bool HideGrid
        {
            get
            {
                if (ScopeType == ScopeType.Diagrams)
                {
                    var item = EditorContext?.Diagrams.SelectedItem as DiagramTreeItem;
                    if (item != null && EditorContext.RenderOptions.ShowDiagrams)
                    {
                        return item.Category == DiagramCategory.WallConcreteShearForce ||
                               item.Category == DiagramCategory.WallCrossSectionalForce;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The grid is never offered in Results scope.
        /// </summary>
        public bool CanShowGrid => scopeType != ScopeType.Results && !HideGrid;

        public event EventHandler PopupOpened;

        protected override void OnActivated()
        {
            base.OnActivated();
            // Options are reloaded before PopupOpened fires, so listeners see current values.
            ResubscribeForRenderOptionsChanges();
            PopupOpened?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnDeactivated()
        {
            base.OnDeactivated();
            controller.ResetObjectStates();
            // Only the suppression flag is set; the option handlers stay attached but ignore
            // changes until the next activation.
            UnsubscribeFromRenderOptionsChanges();
        }

        private void SubscribeOption(DisplayOption displayOption)
        {
            displayOption.PropertyChanged += OnDisplayOptionChanged;
        }

        private void OnDisplayOptionChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_suppressNotifications)
            {
                return;
            }

            // Only IsChecked changes reach the render options; other property changes are ignored.
            if (e.PropertyName == nameof(DisplayOption.IsChecked))
            {
                // Without an active model editor viewport the change stays local and nothing is
                // rendered.
                if (Services.Viewports.ActiveViewport is IModelEditorViewport editorViewport)
                {
                    var option = (DisplayOption) sender;
                    ReflectionHelper.SetPathValue(editorViewport.EditorContext.RenderOptions, option.RenderOptionProperty, option.IsChecked);

                    // After visibility changes, the selection is cleared, its state recomputed and
                    // the invalidator synchronized, and only then is the view re-rendered and the
                    // dynamic dimensions updated.
                    editorViewport.EditorContext.Selection.TryClearSelection();
                    editorViewport.EditorContext.Selection.State.UpdateSelection();
                    selectStateInvalidator.SynchronizeSelection(editorViewport.EditorContext, true, true);

                    editorViewport.Renderer.RenderView(true, true, true);
                    editorViewport.Renderer.DynamicDimensionsRenderer.Update();

                    // A child is enabled only when the parent is checked and the child is not in
                    // the scope's contour list; unchecking Nodes disables supports, springs and
                    // point loads but leaves their IsChecked values unchanged.
                    var options = ScopeOptionTable.GetContourOptions(_scopeType);
                    option.ChildOptions.ForEach(child =>
                    {
                        var optionForceHidden = DisplayOptionMapper.IsDisplayOptionIncluded(child, options);
                        child.IsEnabled = !optionForceHidden && option.IsChecked;
                    });
                }
            }
        }

        private void ResubscribeForRenderOptionsChanges()
        {
            controller.RefreshFromViewport();
            // Suppression stops each IsChecked assignment below from writing back and re-rendering
            // once per option.
            _suppressNotifications = true;
            RaisePropertyChanged(nameof(CanShowGrid));

            if (Services.Viewports.ActiveViewport is IModelEditorViewport editorViewport)
            {
                var wallRenderOptions = editorViewport.EditorContext.RenderOptions;
                AllOptions.ForEach(option =>
                {
                    option.IsEnabled = true;
                    // The cast requires every mapped render option to hold a bool; any other value
                    // throws InvalidCastException.
                    option.IsChecked = (bool)ReflectionHelper.GetPathValue(wallRenderOptions, option.RenderOptionProperty);
                });

                // Runs after all values are loaded, so each parent's IsChecked is already current
                // when its children are enabled.
                AllOptions.ForEach(option => { option.ChildOptions.ForEach(child => child.IsEnabled = option.IsChecked); });

                // The scope pass locks matching options on, then the contour pass locks matching
                // options off; an option in both lists ends disabled and unchecked.
                var options = ScopeOptionTable.GetScopeOptions(_scopeType);
                DisableDisplayOptionsForSelectedResult(AllOptions, options);
                UpdateDisplayOptionsBasedOnContext(AllOptions, ScopeOptionTable.GetContourOptions(_scopeType));
            }
            // Cleared even when no editor viewport is active.
            _suppressNotifications = false;
        }
        /// <summary>
        /// While the panel is closed, option changes are no longer written to the render options;
        /// ResubscribeForRenderOptionsChanges turns that back on.
        /// </summary>
        private void UnsubscribeFromRenderOptionsChanges()
        {
            _suppressNotifications = true;
        }

        /// <summary>
        /// The filter keeps only listed options, so each one handled here ends disabled and
        /// unchecked; options not in the list are left as they were.
        /// </summary>
        private void UpdateDisplayOptionsBasedOnContext(List<DisplayOption> displayOptions, List<RenderContextKey> forceHiddenOptions)
        {
            displayOptions
                .Where(option => DisplayOptionMapper.IsDisplayOptionIncluded(option, forceHiddenOptions))
                .ToList()
                .ForEach(option =>
                {
                    var optionForceHidden = DisplayOptionMapper.IsDisplayOptionIncluded(option, forceHiddenOptions);
                    option.IsEnabled = !optionForceHidden;
                    if (!option.IsEnabled)
                    {
                        option.IsChecked = false;
                    }
                });
        }

        /// <summary>
        /// Options in the list end disabled but checked, so they are locked on; all other options
        /// are left as they were.
        /// </summary>
        private void DisableDisplayOptionsForSelectedResult(List<DisplayOption> displayOptions, List<RenderContextKey> disabled)
        {
            displayOptions
                .Where(option => DisplayOptionMapper.IsDisplayOptionIncluded(option, disabled))
                .ToList()
                .ForEach(option =>
                {
                    var optionForceHidden = DisplayOptionMapper.IsDisplayOptionIncluded(option, disabled);
                    option.IsEnabled = !optionForceHidden;
                    option.IsChecked = optionForceHidden;
                });
        }

        private void OnExtrudeCommandExecuted(object parameter)
        {
            // Does nothing when there is no active editor.
            var editorContext = Services.Viewports?.ActiveEditor?.EditorContext;
            if (editorContext != null)
            {
                // Flags the render options before the activation message is sent.
                editorContext.RenderOptions.WasExtrudePreviouslyEnabled = true;
                Services.MessageBus.HandleSlabSelection(new ModelDisplayScopeActivationParameters
                {
                    ActivateExtrude = true,
                    SwitchToView3D = Services.Viewports.ActiveEditor?.Editor.IsCameraInDefaultPosition() == true,
                });
            }
        }

        /// <summary>
        /// The explicit interface member forwards to the inherited IsValid.
        /// </summary>
        bool IValidatable<IDisplayOptionsView>.IsValid => IsValid;
    }
}
