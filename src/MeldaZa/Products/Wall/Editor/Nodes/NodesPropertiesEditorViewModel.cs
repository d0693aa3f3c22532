/*
 * Drives the properties panel for selected nodes: it shows the selected node's ID and X/Y position
 * and turns edits of X or Y into a move of the selected nodes. Node selection changes and model
 * changes rebuild the panel, node-moved messages refresh only the location, and viewport changes
 * re-notify EditorContext. The X/Y setters range-check the value, then start an undoable move only
 * when the value changed beyond the formatter's tolerance. While values are being copied from the
 * model, the isSettingValuesFromSelection flag stops those writes from being checked or moved
 * again. It also owns the point-load and restraints sub-editors, which ActivateSelectMode and
 * DeactivateSelectMode attach and detach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Diagrams;
using App.Restraints.Editors;
using EditorSupport;
using PlateDesign;
using PointLoadContexts;
using SelectScopeViewModels;
using EditorServices;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Select.Tools;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.Products.Wall.Editor.Restraints;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Viewports.API;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Nodes
{
    internal sealed class NodesPropertiesEditorViewModel : EditorViewModelBase
    {
        private readonly ILoadValidator pointLoadEditorContext;
        private readonly SelectStateInvalidator contextsSelectStateInvalidator;
        /// <summary>
        /// True only while the panel writes values taken from the model or resets them; the X/Y
        /// setters then skip validation and the move, so a refresh never feeds back into a model
        /// change.
        /// </summary>
        private bool isSettingValuesFromSelection;
        private bool positionExpanderVisibility;
        private double singleSelectedNodeXPosition;
        private double singleSelectedNodeYPosition;
        private bool areAnyNodesSelected;
        private string selectedNodeId;
        private readonly PointLoadPropertiesEditor pointLoadPropertiesEditorViewModel;
        private readonly RestraintsPropertiesEditorViewModel restraintsPropertiesEditorViewModel;

        public NodesPropertiesEditorViewModel(
            IServiceContainer services,
            ILoadValidator pointLoadEditorContext,
            RestraintsEditorContext restraintsEditorContext,
            SelectStateInvalidator contextsSelectStateInvalidator,
            IPanelView view)
            : base(services)
        {
            this.pointLoadEditorContext = pointLoadEditorContext;
            this.contextsSelectStateInvalidator = contextsSelectStateInvalidator;
            // Selection and model changes rebuild the whole panel, while a node move only re-reads
            // the location of a single selected node.
            this.Services.MessageBus.EditorNodesSelectionChanged += this.OnEditorNodesSelectionChanged;
            this.Services.MessageBus.EditorNodeMoved += this.MessageBusOnEditorNodeMoved;
            this.Services.Viewports.ActiveViewportChanged += this.OnActiveViewportChanged;
            this.Services.ProjectContext.ModelChanged += this.OnModelChanged;

            // Both sub-editors share this panel's services and view; the point-load editor also
            // gets the same validator that select mode switches to auto-apply.
            this.pointLoadPropertiesEditorViewModel = new PointLoadPropertiesEditor(this.Services, pointLoadEditorContext, view);
            this.restraintsPropertiesEditorViewModel = new RestraintsPropertiesEditorViewModel(this.Services, restraintsEditorContext, view);
        }

        public bool AreAnyNodesSelected
        {
            get => this.areAnyNodesSelected;
            set => this.SetProperty(ref this.areAnyNodesSelected, value);
        }

        public string SelectedNodeId
        {
            get => this.selectedNodeId;
            set
            {
                if (this.selectedNodeId != value)
                {
                    this.selectedNodeId = value;
                    this.RaisePropertyChanged(nameof(this.SelectedNodeId));
                }
            }
        }

        public bool PositionExpanderVisibility
        {
            get => this.positionExpanderVisibility;
            set => this.SetProperty(ref this.positionExpanderVisibility, value);
        }

        /// <summary>
        /// The getter reads the active editor every time, so the setter ignores its value and only
        /// raises the change notification that makes bindings read the getter again.
        /// </summary>
        public EditorContext2 EditorContext
        {
            get => this.Services.Viewports.ActiveEditor?.EditorContext;
            set => this.RaisePropertyChanged(nameof(this.EditorContext));
        }

        public double SingleSelectedNodeXPosition
        {
            get => this.singleSelectedNodeXPosition;
            set
            {
                // Range checks apply only to user edits made while nodes are selected; a rejected
                // value returns before storing, so the field keeps its old value and the error
                // recorded by ValidatePositionComponent stays.
                if (this.AreAnyNodesSelected && !this.isSettingValuesFromSelection && !this.ValidatePositionComponent(nameof(this.SingleSelectedNodeXPosition), value))
                {
                    return;
                }

                // The comparison uses the old field value, so it must come before SetProperty; a
                // value within the formatter tolerance is still stored but triggers no move.
                var changed = !this.Project.Model.Units.Metadata.DimensionStructureFormatter.IsWithinTolerance(this.singleSelectedNodeXPosition, value);
                this.SetProperty(ref this.singleSelectedNodeXPosition, value);

                if (changed && !this.isSettingValuesFromSelection && this.IsValid)
                {
                    // The target point always pairs the new X with the currently stored Y.
                    this.ApplyPositionChangeForSelectedNodes(new MeldaZa.CoreAssets.Infrastructure.Data.Point(this.SingleSelectedNodeXPosition, this.SingleSelectedNodeYPosition));
                }
            }
        }

        public double SingleSelectedNodeYPosition
        {
            get => this.singleSelectedNodeYPosition;
            set
            {
                if (this.AreAnyNodesSelected && !this.isSettingValuesFromSelection && !this.ValidatePositionComponent(nameof(this.SingleSelectedNodeYPosition), value))
                {
                    return;
                }

                var changed = !this.Project.Model.Units.Metadata.DimensionStructureFormatter.IsWithinTolerance(this.singleSelectedNodeYPosition, value);
                this.SetProperty(ref this.singleSelectedNodeYPosition, value);

                if (changed && !this.isSettingValuesFromSelection && this.IsValid)
                {
                    // The target point always pairs the stored X with the new Y.
                    this.ApplyPositionChangeForSelectedNodes(new MeldaZa.CoreAssets.Infrastructure.Data.Point(this.SingleSelectedNodeXPosition, this.SingleSelectedNodeYPosition));
                }
            }
        }

        public PointLoadPropertiesEditor PointLoadPropertiesEditor { get => this.pointLoadPropertiesEditorViewModel; }

        public RestraintsPropertiesEditorViewModel RestraintsPropertiesEditor { get => this.restraintsPropertiesEditorViewModel; }

        /// <summary>
        /// IsInSelectMode is copied to both sub-editors before the point-load editor is attached
        /// and the restraints editor activated, so they start in the right mode.
        /// </summary>
        public void ActivateSelectMode()
        {
            this.pointLoadPropertiesEditorViewModel.IsInSelectMode = this.IsInSelectMode;
            this.pointLoadEditorContext.SetAutoApply(true);
            this.Services.GuiController.StatusBar.Message.Value = Strings.StringSelect + " " + Strings.StringNode;

            this.restraintsPropertiesEditorViewModel.IsInSelectMode = this.IsInSelectMode;
            this.pointLoadPropertiesEditorViewModel.Attach();
            this.restraintsPropertiesEditorViewModel.Activate();
        }

        /// <summary>
        /// Reverses activation: select mode and auto-apply are switched off before the point-load
        /// editor detaches and the restraints editor deactivates.
        /// </summary>
        public void DeactivateSelectMode()
        {
            this.pointLoadPropertiesEditorViewModel.IsInSelectMode = false;
            this.pointLoadEditorContext.SetAutoApply(false);
            this.pointLoadPropertiesEditorViewModel.Detach();
            this.restraintsPropertiesEditorViewModel.Deactivate();
        }

        private void OnModelChanged(object sender, ModelChangedEventArgs e)
        {
            this.UpdatePropertiesFromSelection();
        }

        private void OnEditorNodesSelectionChanged(object sender, EventArgs e)
        {
            this.UpdatePropertiesFromSelection();
        }

        private void OnActiveViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // The assigned value is not kept; the assignment only raises the notification, and the
            // getter then reads the new active editor.
            this.EditorContext = (e.NewViewport as IModelEditorViewport)?.EditorContext;
        }

        private void MessageBusOnEditorNodeMoved(object sender, EventArgs e)
        {
            this.UpdateLocationFromFirstSelectedObject();
        }

        /// <summary>
        /// The flag lets the zero writes go through the setters without range checks and without
        /// moving any node.
        /// </summary>
        private void ClearCurrentProperties()
        {
            this.isSettingValuesFromSelection = true;
            const double zero = 0;
            this.SingleSelectedNodeYPosition = zero;
            this.SingleSelectedNodeXPosition = zero;
            this.isSettingValuesFromSelection = false;
        }

        /// <summary>
        /// With no selection the panel shows the none marker and clears errors. With one node it
        /// shows that node's position. With several nodes the position fields stay at the zero set
        /// by ClearCurrentProperties, the position expander is hidden and the ID becomes the
        /// variable marker.
        /// </summary>
        private void UpdatePropertiesFromSelection()
        {
            var selectedNodes = this.EditorContext.Selection.Nodes.SelectedObjects;
            this.AreAnyNodesSelected = selectedNodes.Any();

            this.ClearCurrentProperties();

            if (selectedNodes.Count == 0)
            {
                this.PositionExpanderVisibility = true;
                this.SelectedNodeId = Strings.StringHyphenNoneHyphen;
                this.ClearErrorsIfAny();

                return;
            }

            this.PositionExpanderVisibility = selectedNodes.Count == 1;
            this.UpdateLocationFromFirstSelectedObject();
        }

        private void ApplyPositionChangeForSelectedNodes(MeldaZa.CoreAssets.Infrastructure.Data.Point position)
        {
            // ToList copies the selection as it is now, so the move works on the nodes selected
            // before the move, whatever the merge does to the selection.
            var selectedNodes = this.EditorContext.Selection.Nodes.SelectedObjects.ToList();
            var insertedNodes = new List<NodeModel>();

            if (!selectedNodes.Any())
            {
                return;
            }

            IDictionary<NodeModel, NodeModel> originalToMovedPointMap = null;

            Func<bool> applyChanges = () =>
            {
                // Performa the move
                var vectorFromMainNode = position - selectedNodes.First().Location;
                originalToMovedPointMap = MoveObjectsHelper.MergeCoincidentNodes(this.EditorContext, selectedNodes, vectorFromMainNode.AsPoint());

                // Returning false makes RunUndoableAction return false as well, and the refresh
                // steps below are then skipped.
                if (!this.Services.ExtentsValidation.Validate(true, false))
                {
                    return false;
                }

                return true;
            };

            WallModelHelper.ApplyDefinitionChanges(this.Project);

            if (this.Services.Editor.RunUndoableAction(applyChanges))
            {
                // Check if we actually moved nodes
                var hasMovedNodes = originalToMovedPointMap.Any(x => x.Key != x.Value);
                if (hasMovedNodes)
                {
                    this.contextsSelectStateInvalidator.SynchronizeSelection(this.EditorContext, force: false, notify: true);

                    this.Services.MessageBus.OnEditorNodeMoved();
                }

                if (insertedNodes.Count > 0)
                {
                    this.EditorContext.Selection.Nodes.SelectObjects(insertedNodes, true);
                }

                // Refreshes the snapping cache from the changed model first, then redraws all
                // viewports and resets geometry and editor state.
                this.EditorContext.SnappingCache.UpdateFromModelArgs(this.Project);
                this.Services.Viewports.Renderer.UpdateAll();
                WallModelHelper.ResetGeometryState(this.Project.Model, this.Services.Renderer);
                SelectToolHelper.ResetEditorState(this.EditorContext);
            }
        }

        /// <summary>
        /// Writes the fields directly, so neither setter runs and no move starts; both values are
        /// still checked so an out-of-range model position shows an error, and a single refresh
        /// then notifies both properties.
        /// </summary>
        private void UpdatePositionProperties(double positionX, double positionY)
        {
            this.ClearErrorsIfAny();

            this.singleSelectedNodeXPosition = positionX;
            this.singleSelectedNodeYPosition = positionY;
            this.ValidatePositionComponent(nameof(this.SingleSelectedNodeXPosition), positionX);
            this.ValidatePositionComponent(nameof(this.SingleSelectedNodeYPosition), positionY);

            this.RefreshProperties(nameof(this.SingleSelectedNodeXPosition), nameof(this.SingleSelectedNodeYPosition));
        }

        private void UpdateLocationFromFirstSelectedObject()
        {
            var selectedNodes = this.EditorContext.Selection.Nodes.SelectedObjects;
            // Position values change only for exactly one selected node; with several the ID
            // becomes the variable marker, and with none it becomes the none marker.
            if (selectedNodes.Count == 1)
            {
                this.isSettingValuesFromSelection = true;
                var node = selectedNodes.First();
                this.UpdatePositionProperties(node.Location.X, node.Location.Y);
                this.SelectedNodeId = node.DisplayId;
                this.isSettingValuesFromSelection = false;
            }
            else if (selectedNodes.Count > 0)
            {
                this.SelectedNodeId = Strings.StringHyphenVarHyphen;
            }
            else
            {
                this.SelectedNodeId = Strings.StringHyphenNoneHyphen;
            }
        }

        /// <summary>
        /// Accepts values in the closed range from minus to plus the bound from
        /// GetLengthLowerBound; e.g. with a bound of 100, both -100 and 100 pass, while 100.01
        /// fails and records a message showing -100 and 100 formatted in the model's units.
        /// </summary>
        private bool ValidatePositionComponent(string propertyName, double value)
        {
            // The old error is removed first, so a valid value clears any earlier error for that
            // coordinate.
            this.RemoveError(propertyName);

            var maximum = DesignDefaults.GetLengthLowerBound(this.Project.Model.Units.DimensionStructure);
            var formatter = this.Project.Model.Units.Metadata.DimensionStructureFormatter;

            if (value <= maximum && value >= -maximum)
            {
                return true;
            }

            var errorMessage = Strings.StringValueShallBeBetweenAAndB.FormatString(
                formatter.CreateDisplayValue(-maximum),
                formatter.CreateDisplayValue(maximum));

            this.AddError(propertyName, $"{errorMessage}");
            return false;
        }
    }
}
