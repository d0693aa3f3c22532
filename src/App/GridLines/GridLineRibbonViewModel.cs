/*
 * View model of the grid-line ribbon panel. It keeps one ToolWrapper per button and switches tools
 * through ActivateGridToolCommand. Both add buttons share one placement tool, whose direction is
 * set just before activation. The move button only toggles the move tool's IsEnabled and leaves
 * the active tool unchanged. Grid selection events from the message bus keep the move and delete
 * buttons in step. Delete removes the selected lines, refreshes the snapping cache and redraws.
 */
using System;
using System.ComponentModel;
using System.Linq;
using App.Diagrams;
using EditorEvents;
using EditorSupport;
using EditorContracts;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Grid;
using Telerik.Windows.Controls;
using ViewEvents;

namespace App.GridLines
{
    internal sealed class GridLineRibbonViewModel : LoadSelectionToolBase, INotifyPropertyChanged, IActivatableTool, IGridLineRibbonViewModel
    {
        /// <summary>
        /// Kept for its Editor, which DeleteGridLine passes to WallGridHelper.
        /// </summary>
        private readonly ToolServices services;
        /// <summary>
        /// The move tool is switched through IsEnabled, not through base activation.
        /// </summary>
        private readonly MoveGridLineTool2 moveGridLineTool;
        /// <summary>
        /// Event source for grid selection changes and tool toggle requests, and the bus handed to
        /// WallGridHelper when deleting.
        /// </summary>
        private readonly IWallEditorEvents messageBus;

        private readonly ToolWrapper addVerticalWrapper;
        private readonly ToolWrapper addHorizontalWrapper;
        /// <summary>
        /// These wrappers are built without a tool argument.
        /// </summary>
        private readonly ToolWrapper generateWrapper = new ToolWrapper();
        private readonly ToolWrapper menuWrapper = new ToolWrapper();
        private readonly ToolWrapper offsetWrapper = new ToolWrapper();
        private readonly ToolWrapper copyWrapper = new ToolWrapper();
        private readonly ToolWrapper mirrorWrapper = new ToolWrapper();
        private readonly ToolWrapper rotateWrapper = new ToolWrapper();
        private readonly ToolWrapper moveWrapper;
        private readonly ToolWrapper deleteWrapper = new ToolWrapper();
        private readonly ToolWrapper selectWrapper;

        public GridLineRibbonViewModel(ToolServices services, IGridLineTool addGridLineTool, IGridToolOptions selectGridLineTool, 
            MoveGridLineTool2 moveGridLineTool, IWallEditorEvents messageBus) : base(services.Viewports, services.MessageBus)
        {
            // Each tool and the message bus are checked for null, which throws
            // ArgumentNullException.
            if (selectGridLineTool == null) throw new ArgumentNullException(nameof(selectGridLineTool));

            this.services = services;
            this.moveGridLineTool = moveGridLineTool ?? throw new ArgumentNullException(nameof(moveGridLineTool));
            this.messageBus = messageBus ?? throw new ArgumentNullException(nameof(messageBus));

            AddGridLineTool = addGridLineTool ?? throw new ArgumentNullException(nameof(addGridLineTool));
            // Both add buttons wrap the same tool instance. ActivateWrapper sets its direction before
            // activating it.
            addVerticalWrapper = new ToolWrapper((IEditorTool)addGridLineTool);
            addHorizontalWrapper = new ToolWrapper((IEditorTool)addGridLineTool);
            // The casts throw InvalidCastException if a passed tool does not implement
            // IEditorTool.
            moveWrapper = new ToolWrapper((IEditorTool)moveGridLineTool);
            selectWrapper = new ToolWrapper((IEditorTool)selectGridLineTool);

            DeleteGridLineCommand = new DelegateCommand(DeleteGridLine, CanDeleteGridLine);
            ActivateGridToolCommand = new DelegateCommand(ActivateWrapper);

            // These subscriptions drive RefreshSelectionState and the re-toggling in
            // OnActiveToolChanged.
            messageBus.GridSelectionChanged += OnEditorContextSelectionChanged;
            messageBus.ToggleToolRequested += OnActiveToolChanged;
        }

        public IGridLineTool AddGridLineTool { get; }

        public ToolWrapper AddVerticalWrapper => addVerticalWrapper;

        public ToolWrapper AddHorizontalWrapper => addHorizontalWrapper;

        public ToolWrapper GenerateWrapper => generateWrapper;

        public ToolWrapper MenuWrapper => menuWrapper;

        public ToolWrapper OffsetWrapper => offsetWrapper;

        public ToolWrapper CopyWrapper => copyWrapper;

        public ToolWrapper MirrorWrapper => mirrorWrapper;

        public ToolWrapper RotateWrapper => rotateWrapper;

        public ToolWrapper MoveWrapper => moveWrapper;

        public ToolWrapper DeleteWrapper => deleteWrapper;

        public ToolWrapper SelectWrapper => selectWrapper;

        public DelegateCommand DeleteGridLineCommand { get; }

        /// <summary>
        /// The grid panel's tool buttons: the parameter is the wrapper of the tool to turn on.
        /// </summary>
        public DelegateCommand ActivateGridToolCommand { get; }

        public override void OnActivated()
        {
            base.OnActivated();
            // Every activation of the panel starts with the select tool.
            ActivateWrapper(SelectWrapper);
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            // After cancelling, the active wrapper is passed back through ActivateWrapper, the
            // same branches as a button press; for the move wrapper that flips IsSelected and
            // disables the move tool.
            ActiveTool?.Tool?.Cancel();

            if (ActiveTool != null)
                ActivateWrapper(ActiveTool);
        }

        protected override void ActivateWrapper(object commandParameter)
        {
            // Anything other than a ToolWrapper is ignored.
            if (!(commandParameter is ToolWrapper viewModel))
                return;

            // Move is a toggle: base.ActivateWrapper is not called, so the active tool stays and
            // the move tool works alongside it.
            if (viewModel == MoveWrapper)
            {
                viewModel.IsSelected = !viewModel.IsSelected;
                moveGridLineTool.IsEnabled = viewModel.IsSelected;
                Viewports.Renderer.DrawAll();
                Viewports.Renderer.Grid.RefreshGrid();
                EditorViewport.Editor.Focus();
            }
            else if (viewModel == AddVerticalWrapper)
            {
                ((IGridLineTool)viewModel.Tool).Horizontal = false;
                base.ActivateWrapper(commandParameter);
            }
            else if (viewModel == AddHorizontalWrapper)
            {
                ((IGridLineTool)viewModel.Tool).Horizontal = true;
                base.ActivateWrapper(commandParameter);
            }
            else
            {
                base.ActivateWrapper(commandParameter);
            }

            // Listeners are notified for every wrapper, including the move toggle.
            NotifyToolActivated(new ToolActivatedEventArgs(viewModel));

            // Falls back to select when nothing is active; the base call avoids recursion and a
            // second notification.
            if (IsActive && ActiveTool == null)
                base.ActivateWrapper(SelectWrapper);
        }

        protected override void RefreshSelectionState()
        {
            // These four buttons show only in select mode but are always disabled below.
            OffsetWrapper.IsVisible = IsInSelectMode;
            CopyWrapper.IsVisible = IsInSelectMode;
            MirrorWrapper.IsVisible = IsInSelectMode;
            RotateWrapper.IsVisible = IsInSelectMode;

            MoveWrapper.IsVisible = true;
            // Move and delete need a context with at least one selected grid line.
            MoveWrapper.IsEnabled = Context != null && Context.Selection.Grid.Any;
            RefreshWrapperProperties(MoveWrapper);

            DeleteWrapper.IsVisible = true;
            DeleteWrapper.IsEnabled = Context != null && Context.Selection.Grid.Any;

            OffsetWrapper.IsEnabled = false;
            CopyWrapper.IsEnabled = false;
            MirrorWrapper.IsEnabled = false;
            RotateWrapper.IsEnabled = false;
        }

        private void OnActiveToolChanged(object sender, ViewEvents.ToolEventArgs e)
        {
            // A toggle request for a tool whose button is selected is routed back through
            // ActivateWrapper; for move this flips it off, and for add it reapplies the direction.
            if ((object)e.Tool == moveGridLineTool && MoveWrapper.IsSelected)
            {
                ActivateWrapper(MoveWrapper);
            }
            else if ((object)e.Tool == AddGridLineTool && AddVerticalWrapper.IsSelected)
            {
                ActivateWrapper(AddVerticalWrapper);
            }
            else if ((object)e.Tool == AddGridLineTool && AddHorizontalWrapper.IsSelected)
            {
                ActivateWrapper(AddHorizontalWrapper);
            }
        }

        private void OnEditorContextSelectionChanged(object sender, GridLinesChangedEventArgs e)
        {
            RefreshSelectionState();
        }

        private bool CanDeleteGridLine(object obj)
        {
            // Always true, so the command always runs and DeleteGridLine does its own guarding.
            return true;
        }

        private void DeleteGridLine(object obj)
        {
            if (IsInSelectMode)
            {
                // In select mode an enabled move tool is cancelled before anything is deleted.
                if (MoveWrapper?.Tool is IChildWallEditorTool tool && tool.IsEnabled)
                {
                    tool.Cancel();
                }
            }

            if (Context == null)
                return;

            // Copied to a list so deletion does not act on a live selection.
            var selectedGridLines = Context.Selection.Grid.SelectedObjects.ToList();

            if (!selectedGridLines.Any())
                return;

            // Toggles the move wrapper, which sets the move tool's IsEnabled from the flipped
            // IsSelected before the lines are removed.
            if (moveGridLineTool.IsEnabled)
            {
                ActivateWrapper(MoveWrapper);
            }

            WallGridHelper.DeleteGridLines(Context, messageBus, services.Editor, selectedGridLines);

            // Rebuilds the snapping cache from the project so snaps follow the model after the
            // delete.
            EditorViewport.EditorContext.SnappingCache.UpdateFromModelArgs(EditorViewport.EditorContext.ProjectContext);
            Draw();
        }

        /// <summary>
        /// The same redraw pair as the move branch of ActivateWrapper.
        /// </summary>
        private void Draw()
        {
            Viewports.Renderer.DrawAll();
            Viewports.Renderer.Grid.RefreshGrid();
        }
    }
}
