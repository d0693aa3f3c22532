/*
 * Coordinates four load panels (point, linear, uniform area, linear area) through one shared tool
 * host. When the active tool changes, it resets the selected panel, commits or cancels pending
 * edits in the other three panels' views, and binds the newly active panel's data context. The
 * display options popup follows whichever tool wrapper is selected. Three display settings live in
 * the active viewport's render options, and changing any of them repaints every load renderer. A
 * model change that is not undo or redo sets a flag, so the next activation also executes the load
 * type command with the point load wrapper.
 */
using App.Diagrams;

using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.Products.Wall.Viewports.API;

using System;
using System.ComponentModel;

using EditorSupport;

using EditorContracts;

using LinearAreaLoads;

using EditorServices;

using Wall.Editor.DisplayOptions;

using WallInfrastructure;

namespace App.LoadsEditor;


  internal sealed class LoadsPanelViewModel : ScopeBase<ILoadsPanelView>, IScopeViewModel<ILoadsPanelView>, IViewHost<ILoadsPanelView>, IPanelViewModel, ILoadsPanelViewModel
  {
    /// <summary>
    /// Starts false. Project_ModelChanged sets it for changes that are not undo or redo, and
    /// OnActivated clears it after running the load type command once.
    /// </summary>
    private bool isFirstActivation;
    private readonly ILoadPanel pointLoadPanel;
    private readonly ILinearLoadPanel lineLoadPanel;
    private readonly IAreaLoadPanel uniformAreaLoadPanel;
    private readonly ILinearAreaLoadPanel linearAreaLoadPanel;
    private readonly ILoadToolHost toolbar;
    public LoadsPanelViewModel(Lazy<ILoadsPanelView> scopeModel, IServiceContainer events, ILoadPanel pointLoadPanel, ILinearLoadPanel lineLoadPanel, IAreaLoadPanel uniformAreaLoadPanel, ILinearAreaLoadPanel linearAreaLoadPanel, ILoadToolHost toolbar) : base(scopeModel, events)
    {
      this.pointLoadPanel = pointLoadPanel;
      this.lineLoadPanel = lineLoadPanel;
      this.uniformAreaLoadPanel = uniformAreaLoadPanel;
      this.linearAreaLoadPanel = linearAreaLoadPanel;
      this.toolbar = toolbar;
      // Toolbar reads the field assigned just above, so that assignment must come before these
      // subscriptions.
      Toolbar.PropertyChanged += Toolbar_PropertyChanged;
      Toolbar.ToolActivated += Toolbar_ToolActivated;
      // Project comes from the base class and is already available inside the constructor body.
      Project.ModelChanged += Project_ModelChanged;
    }
    public ILoadPanel PointLoadPanel => pointLoadPanel;
        public ILinearLoadPanel LinearLoadPanel => lineLoadPanel;

        public IAreaLoadPanel UniformAreaLoadPanel => uniformAreaLoadPanel;

        public ILinearAreaLoadPanel LinearAreaLoadPanel => linearAreaLoadPanel;

        /// <summary>
        /// The wrappers are checked in a fixed order (point, line, uniform area, linear area) and
        /// the first selected one wins. The result is null when none is selected. Bindings learn of
        /// changes through Toolbar_ToolActivated.
        /// </summary>
        public DisplayOptionsPopupViewModel? DisplayOptionsPopup
        {
            get
            {
                if (Toolbar.PointLoadWrapper.IsSelected) return PointLoadPanel.DisplayOptionsPopup;
                if (Toolbar.LineLoadWrapper.IsSelected) return LinearLoadPanel.DisplayOptionsPopup;
                if (Toolbar.UniformAreaLoadWrapper.IsSelected) return UniformAreaLoadPanel.DisplayOptionsPopup;
                if (Toolbar.LinearAreaLoadWrapper.IsSelected) return LinearAreaLoadPanel.DisplayOptionsPopup;
                return null;
            }
        }
        public ILoadToolHost Toolbar => toolbar;


    #region CustomDisplayOptions
    /// <summary>
    /// Reads and writes the point load size stored in the active viewport's render options. Writing
    /// the same value again skips the repaint and the change notification.
    /// </summary>
    public double LoadSize
        {
            get => ViewportRenderOptions.PointLoadSize;
            set
            {
                if (ViewportRenderOptions.PointLoadSize != value)
                {
                    ViewportRenderOptions.PointLoadSize = value;
                    RepaintPointLoads();
                    RaisePropertyChanged(nameof(LoadSize));
                }
            }
        }
        /// <summary>
        /// Uses the same pattern as LoadSize, but for the point load text flag stored in the active
        /// viewport's render options.
        /// </summary>
        public bool ShowLoadTexts
        {
            get => ViewportRenderOptions.ShowPointLoadTexts;
            set
            {
                if (ViewportRenderOptions.ShowPointLoadTexts != value)
                {
                    ViewportRenderOptions.ShowPointLoadTexts = value;
                    RepaintPointLoads();
                    RaisePropertyChanged(nameof(ShowLoadTexts));
                }
            }
        }
        /// <summary>
        /// Uses the same pattern for the unit display flag, and still repaints through
        /// RepaintPointLoads.
        /// </summary>
        public bool ShowLoadUnits
        {
            get => ViewportRenderOptions.ShowLoadUnits;
            set
            {
                if (ViewportRenderOptions.ShowLoadUnits != value)
                {
                    ViewportRenderOptions.ShowLoadUnits = value;
                    RepaintPointLoads();
                    RaisePropertyChanged(nameof(ShowLoadUnits));
                }
            }
        }
        #endregion CustomDisplayOptions

        /// <summary>
        /// Read fresh on every access, so the options always belong to whichever viewport is active
        /// at that moment. The cast to IModelEditorViewport is direct.
        /// </summary>
        private WallRenderOptions ViewportRenderOptions => ((IModelEditorViewport)Services.Viewports.ActiveViewport).EditorContext.RenderOptions;
        public override void OnActivated()
        {
            // The view is ensured before the toolbar activates, so the tool activation below has a
            // view to work against.
            EnsureViewCreated();
            Toolbar.OnActivated();
            Services.GuiController.StatusBar.ClearTempMessage();
            // The null-conditional yields null when there is no active viewport, and null also
            // falls back to the point load wrapper below.
            ToolWrapper tool = Services.Viewports.ActiveViewport?.ScopeSettings.LastActiveLoadsTool;
            var toolWrapper = tool;
            toolWrapper ??= Toolbar.PointLoadWrapper;
            Toolbar.ActivateTool(toolWrapper);
            SetActiveViewportRegularDisplay();
            ResetActiveEditorActionMode();
            RefreshAllProperties();
            // This runs after the restored tool has been activated, so on the first pass after a
            // non-undo model change the point load type command executes last.
            if (isFirstActivation)
            {
                isFirstActivation = false;
                Toolbar.ActivateLoadTypeCommand.Execute(Toolbar.PointLoadWrapper);
            }
            base.OnActivated();
        }
        public override void OnDeactivated()
        {
            // Pending input in the panel view is committed or cancelled before the panels are
            // reset, so no edit is left open against cleared panel state.
            Services.MouseAndKeyboard.CommitOrCancelEdition(View, true);
            PointLoadPanel.Reset();
            LinearLoadPanel.Reset();
            UniformAreaLoadPanel.Reset();
            LinearAreaLoadPanel.Reset();
            EnsureViewCreated();
            Toolbar.OnDeactivated();
            base.OnDeactivated();
        }
        private void Project_ModelChanged(object sender, ModelChangedEventArgs e)
        {
            // Undo and redo leave the flag as it is, so only direct edits trigger the extra
            // command on the next activation.
            if (!e.IsUndoRedo)
                isFirstActivation = true;
        }
        #region DynamicInput
        /// <summary>
        /// Raising change notifications makes bindings re-read the popup and size for the newly
        /// active tool. The base class's pending edit is then committed.
        /// </summary>
        private void Toolbar_ToolActivated(object sender, ToolActivatedEventArgs e)
        {
            RaisePropertyChanged(nameof(DisplayOptionsPopup));
            RaisePropertyChanged(nameof(LoadSize));
            CommitPendingEdit();
        }
        #endregion DynamicInput
        #region Commitable tools
        /// <summary>
        /// Only ActiveTool changes are handled. The IsSelected checks are independent, so every
        /// selected wrapper's panel is reset. Then, matched by reference to ActiveTool, the other
        /// three views are committed or cancelled and the active panel's data context is set. For
        /// example, switching to the line load tool closes edits in the point, linear area and
        /// uniform area views and then binds the linear load panel. An ActiveTool that matches no
        /// wrapper commits nothing.
        /// </summary>
        private void Toolbar_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Toolbar.ActiveTool))
            {
                if (Toolbar.PointLoadWrapper.IsSelected)
                    PointLoadPanel.Reset();
                if (Toolbar.LineLoadWrapper.IsSelected)
                    LinearLoadPanel.Reset();
                if (Toolbar.LinearAreaLoadWrapper.IsSelected)
                    LinearAreaLoadPanel.Reset();
                if (Toolbar.UniformAreaLoadWrapper.IsSelected)
                    UniformAreaLoadPanel.Reset();
                if (Toolbar.ActiveTool == Toolbar.PointLoadWrapper)
                {
                    Services.MouseAndKeyboard.CommitOrCancelEdition(LinearLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(LinearAreaLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(UniformAreaLoadPanel.View, true);
                    PointLoadPanel.SetDataContext();
                }
                else if (Toolbar.ActiveTool == Toolbar.LineLoadWrapper)
                {
                    Services.MouseAndKeyboard.CommitOrCancelEdition(PointLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(LinearAreaLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(UniformAreaLoadPanel.View, true);
                    LinearLoadPanel.SetDataContext();
                }
                else if (Toolbar.ActiveTool == Toolbar.LinearAreaLoadWrapper)
                {
                    Services.MouseAndKeyboard.CommitOrCancelEdition(LinearLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(PointLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(UniformAreaLoadPanel.View, true);
                    LinearAreaLoadPanel.SetDataContext();
                }
                else if (Toolbar.ActiveTool == Toolbar.UniformAreaLoadWrapper)
                {
                    Services.MouseAndKeyboard.CommitOrCancelEdition(LinearLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(LinearAreaLoadPanel.View, true);
                    Services.MouseAndKeyboard.CommitOrCancelEdition(PointLoadPanel.View, true);
                    UniformAreaLoadPanel.SetDataContext();
                }
            }
        }
        #endregion Commitable tools
        /// <summary>
        /// Renders nodes, point loads, stiffeners and the other three load kinds inside one render
        /// scope, then invalidates the editor. The display option setters above call it after
        /// changing a render option.
        /// </summary>
        private void RepaintPointLoads()
        {
            var viewport = (IModelEditorViewport)Services.Viewports.ActiveViewport;
            using (viewport.Renderer.BeginRenderScope())
            {
                viewport.Renderer.NodesRenderer.Render();
                viewport.Renderer.PointLoadsRenderer.Render();
                viewport.Renderer.StiffenersRenderer.Render();
                viewport.Renderer.LinearLoadsRenderer.Render();
                viewport.Renderer.UniformAreaLoadsRenderer.Render();
                viewport.Renderer.LinearAreaLoadsRenderer.Render();
                viewport.Renderer.InvalidateEditor();
            }
        }
    }
