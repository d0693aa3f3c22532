/*
 * View model for the add-nodes panel: it holds the add type, node count and spacing used by the
 * multi-node tools and shows or hides node ID labels in the active viewport. Each change to those
 * values is sent through MessageBus.ChangeMultipleNodes, together with change notifications for
 * the tool-dependent minimum and maximum count. When a toolbar tool is activated, the count is
 * clamped to those limits and any pending edit is committed. Count and spacing go back to 2 and
 * 12.5 when a project is loaded and after any model change that is not an undo or redo.
 */
using System;
using System.ComponentModel;
using App.Diagrams;
using PlateDesign;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Editor.Nodes;
using MeldaZa.Products.Wall.ViewModels.DisplayOptions;
using MeldaZa.Products.Wall.Viewports.API;
using UnitFormatting;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace NodesEditing
{
    internal sealed class AddNodesPanelViewModel : ScopeBase<EditorContracts.NodesEditor>, INotifyPropertyChanged, IScopeViewModel<EditorContracts.NodesEditor>, IViewHost<EditorContracts.NodesEditor>, EditorContracts.IPanelViewModel, EditorContracts.INodesScopePanelViewModel
    {
        private MultipleNodesType addType;
        private int addNodesCount;
        private double addNodesSpacing;
        private readonly IWallLimits wallLimits;

        public AddNodesPanelViewModel(
            Lazy<EditorContracts.NodesEditor> view,
            EditorServices.IServiceContainer services,
            EditorContracts.NodesToolbar toolbar,
            DisplayOptionsViewModelFactory2 displayOptionsViewModelFactory, IWallLimits wallLimits)
            : base(view, services)
        {
            this.wallLimits = wallLimits;
            // The factory is checked for null only to build the display-options popup for the
            // nodes scope; it is not kept.
            var displayOptionsViewModelFactory1 = displayOptionsViewModelFactory ?? throw new ArgumentNullException(nameof(displayOptionsViewModelFactory));
            this.Toolbar = toolbar ?? throw new ArgumentNullException(nameof(toolbar));
            this.DisplayOptionsPopup = displayOptionsViewModelFactory1.Create(ScopeType.Nodes);
            this.Toolbar.ToolActivated += this.ToolbarToolActivated;

            this.EnableBindingValidationErrorsHandling = true;

            // The constructor sets defaults without notifications; the later calls from project
            // load and model change pass true.
            this.SetDefaultValues(raisePropertyChanged: false);

            this.Project.ModelChanged += this.OnModelChanged;
            this.Services.MessageBus.ProjectLoaded += this.MessageBusOnProjectLoaded;
        }

        EditorContracts.NodesEditor IViewHost<EditorContracts.NodesEditor>.View => this.View;

        public EditorContracts.NodesToolbar Toolbar { get; }

        public DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }

        public MultipleNodesType AddType
        {
            get => this.addType;
            set
            {
                // SetProperty returns true only when the value actually changed, so unchanged
                // values are not broadcast.
                if (this.SetProperty(ref this.addType, value))
                {
                    this.NotifyAddMultipleNodesPropertiesChanged();
                }
            }
        }

        public int AddNodesCount
        {
            get => this.addNodesCount;
            set
            {
                if (this.SetProperty(ref this.addNodesCount, value))
                {
                    this.NotifyAddMultipleNodesPropertiesChanged();
                    this.RaisePropertyChanged(nameof(this.AddNodesCount));
                }
            }
        }

        public double AddNodesSpacing
        {
            get => this.addNodesSpacing;
            set
            {
                // The lower limit is the minimum mesh size from the model's design boundaries, or
                // 0 when none is set, and the upper limit is fixed at 65000; a rejected value is
                // not stored and leaves an error on the property.
                var numericDeformationLimit = DesignDefaults.CreateBoundaries(this.Project.Model.CreateReportContext()).SolverOptions.MeshSize.Min ?? 0;
                if (this.ValidateInputValue(numericDeformationLimit, 65000d, true, true, value, nameof(this.AddNodesSpacing))
                    && this.SetProperty(ref this.addNodesSpacing, value))
                {
                    this.NotifyAddMultipleNodesPropertiesChanged();
                    this.RaisePropertyChanged(nameof(this.AddNodesSpacing));
                }
            }
        }

        public bool ShowNodeId
        {
            // Reads and writes the node-label option of the active viewport, so the value follows
            // whichever viewport is active.
            get => this.ViewportRenderOptions.ShowNodeLabels;
            set
            {
                if (this.ViewportRenderOptions.ShowNodeLabels != value)
                {
                    this.ViewportRenderOptions.ShowNodeLabels = value;
                    this.ApplyNodeRenderOptions();
                    this.RaisePropertyChanged(nameof(this.ShowNodeId));
                }
            }
        }

        /// <summary>
        /// A direct cast, so an active viewport that is not an IModelEditorViewport throws
        /// InvalidCastException.
        /// </summary>
        private WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)this.Services.Viewports.ActiveViewport).EditorContext.RenderOptions;

        /// <summary>
        /// The multiple-nodes tool needs at least 2 nodes; other tools need at least 1.
        /// </summary>
        public int MinimumNodesCount => this.Toolbar.AddMultipleNodesWrapper.IsSelected ? 2 : 1;

        public int MaximumNodesCount => this.CreateMaximumAllowedNodesCount();

        /// <summary>
        /// The current values are broadcast and all properties refreshed before viewport display
        /// and scope display options are applied; the base handler runs last.
        /// </summary>
        public override void OnActivated()
        {
            this.EnsureViewCreated();
            this.Toolbar.OnActivated();
            this.NotifyAddMultipleNodesPropertiesChanged();
            this.RefreshAllProperties();
            this.SetActiveViewportRegularDisplay();
            this.ResetActiveEditorActionMode();
            DisplayOptionApplier.ApplyScopeOptions(this.ViewportRenderOptions, this.Services.Renderer, ScopeType.Nodes, true);

            base.OnActivated();
        }

        public override void OnDeactivated()
        {
            this.EnsureViewCreated();
            // Any edit in progress in the view is cancelled before the toolbar deactivates.
            this.Services.MouseAndKeyboard.CancelEdition(this.View);
            this.Toolbar.OnDeactivated();

            base.OnDeactivated();
        }

        public void ResetToolbar()
        {
            this.Toolbar.ActivateTool(this.Toolbar.AddSingleNodeWrapper);
        }

        private void MessageBusOnProjectLoaded(object sender, ViewEvents.ModelChangedEventArgs e)
        {
            this.SetDefaultValues(true);
        }

        private void OnModelChanged(object sender, EditorSupport.ModelChangedEventArgs e)
        {
            // Undo and redo keep the user's current count and spacing; other model changes reset
            // them.
            if (!e.IsUndoRedo)
            {
                this.SetDefaultValues(true);
            }
        }

        private void ToolbarToolActivated(object sender, EditorContracts.ToolActivatedEventArgs e)
        {
            // Choosing the circular tool forces the count-based add type; afterwards the values
            // are broadcast, the count is clamped to the new tool's limits and any pending edit is
            // committed.
            if ((object)e.Tool == this.Toolbar.AddCircularNodesWrapper)
            {
                this.AddType = MultipleNodesType.NodesCount;
            }

            this.NotifyAddMultipleNodesPropertiesChanged();
            this.EnsureAddTypeProperties();
            this.CommitPendingEdit();
        }

        /// <summary>
        /// Writes the fields directly, so spacing is not validated and nothing is broadcast; with
        /// raisePropertyChanged true only the two property notifications are raised.
        /// </summary>
        private void SetDefaultValues(bool raisePropertyChanged)
        {
            this.addNodesCount = 2;
            this.addNodesSpacing = 12.5;
            if (raisePropertyChanged)
            {
                this.RaisePropertyChanged(nameof(this.AddNodesCount));
                this.RaisePropertyChanged(nameof(this.AddNodesSpacing));
            }
        }

        private void NotifyAddMultipleNodesPropertiesChanged()
        {
            this.Services.MessageBus.ChangeMultipleNodes(this.AddType, this.AddNodesCount, this.AddNodesSpacing);
            this.RaisePropertyChanged(nameof(this.MinimumNodesCount));
            this.RaisePropertyChanged(nameof(this.MaximumNodesCount));
        }

        private void ApplyNodeRenderOptions()
        {
            ((IModelEditorViewport)this.Services.Viewports.ActiveViewport).Renderer.UpdateAll();
            this.ApplyRenderOptionsUpdates();
        }

        /// <summary>
        /// Repaints the active viewport so changed render options show.
        /// </summary>
        private void ApplyRenderOptionsUpdates()
        {
            this.Services.Viewports.InvalidateActiveViewport();
        }

        private bool ValidateInputValue(
            double minValue,
            double maxValue,
            bool lowLimitCheck,
            bool highLimitCheck,
            double value,
            string propertyName)
        {
            var intervalComputer = new RangeValidator(minValue, maxValue, lowLimitCheck, highLimitCheck);
            var formatter = this.Project.Model.Units.Metadata.DimensionStructureFormatter;
            // A valid result clears the property's error; an invalid one adds an error that shows
            // both limits formatted in the model's units; a null result returns false without
            // adding an error.
            var computerResult = intervalComputer.FormatValue(formatter, value, string.Empty);
            if (computerResult?.IsValid == true)
            {
                this.RemoveError(propertyName);
                return true;
            }

            if (computerResult != null)
            {
                var min = formatter.CreateDisplayValue(minValue);
                var max = formatter.CreateDisplayValue(maxValue);
                var error = Strings.StringTheValueShallBeGreaterOrEqualToXAndSmallerOrEqualToY.FormatString(min, max);
                this.AddError(propertyName, error);
            }

            return false;
        }

        private void EnsureAddTypeProperties()
        {
            // Clamps the count into the current tool's range; e.g. a limit of 100 turns 300 into
            // 100 and returns at once, and 1 under the multiple-nodes tool becomes 2.
            if (this.AddNodesCount > this.MaximumNodesCount)
            {
                this.AddNodesCount = this.MaximumNodesCount;
                return;
            }

            if (this.AddNodesCount < this.MinimumNodesCount)
            {
                this.AddNodesCount = this.MinimumNodesCount;
            }
        }

        /// <summary>
        /// The circular tool uses the circular generated-nodes limit; any other tool uses the
        /// linear one.
        /// </summary>
        private int CreateMaximumAllowedNodesCount() => this.Toolbar.AddCircularNodesWrapper.IsSelected
            ? this.wallLimits.CircularGeneratedNodes
            : this.wallLimits.LinearGeneratedNodes;
    }
}
