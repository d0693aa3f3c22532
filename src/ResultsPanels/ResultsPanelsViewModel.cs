/*
 * View model that hosts the results toolbar, the diagrams panel and the contours panel for
 * ResultsScope2. On activation it restores the viewport's last active results tool, or the
 * contours tool by default. It resets the editor action mode and refreshes all properties before
 * the base activation. Whenever the toolbar's ActiveTool changes, it activates the matching panel
 * and deactivates the other. It also builds the viewport label from whichever tool is active.
 */
#nullable enable

using System;
using System.ComponentModel;
using App.Diagrams;
using ContourViews;
using DiagramKinds;
using EditorContracts;
using EditorServices;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Results.Contours;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.Products.Wall.Viewports.API;
using Toolbars;
using WallInfrastructure;

namespace ResultsPanels
{
    internal sealed class ResultsPanelsViewModel : ScopeBase<ResultsScope2>, INotifyPropertyChanged, IScopeViewModel<ResultsScope2>, IViewHost<ResultsScope2>, IPanelViewModel, IResultsPanelsView
    {
        public ResultsPanelsViewModel(
            Lazy<ResultsScope2> scope,
            IServiceContainer services,
            IResultsToolbar toolbar,
            IDiagramsPanel diagramsPanel,
            IContourTreeView contoursPanel)
            : base(scope, services)
        {
            Toolbar = toolbar;
            DiagramsPanel = diagramsPanel;
            ContoursPanel = contoursPanel;
            // This subscription drives the panel switching done in OnToolbarPropChanged.
            Toolbar.PropertyChanged += OnToolbarPropChanged;
        }

        public IResultsToolbar Toolbar { get; }

        public IDiagramsPanel DiagramsPanel { get; }

        public IContourTreeView ContoursPanel { get; }

        public override void OnActivated()
        {
            EnsureViewCreated();

            Toolbar.OnActivated();

            Services.GuiController.StatusBar.ClearCoordinates();

            // ResultsToolbar stores LastActiveResultsTool per viewport; if there is no viewport or
            // nothing is stored yet, activation falls back to contours.
            var scopeSettings = Services.Viewports.ActiveViewport?.ScopeSettings.LastActiveResultsTool;

            ToolWrapper toolToActivate = scopeSettings ?? Toolbar.ContoursWrapper;

            Toolbar.ActivateTool(toolToActivate);
            
            ResetActiveEditorActionMode();
            
            RefreshAllProperties();            

            base.OnActivated();
        }

        public override void OnDeactivated()
        {
            ContoursPanel.OnDeactivated();
            DiagramsPanel.OnDeactivated();
            Toolbar.OnDeactivated();
            base.OnDeactivated();
        }

        public void Initialize()
        {
        }

        /// <summary>
        /// Returns the selected contour's title path or the selected diagram's display text, plus
        /// the current length unit. It falls back to the generic results string if the viewport is
        /// not an editor viewport, nothing matching is selected, or neither wrapper is active.
        /// </summary>
        public string GetActiveViewportLabel(IViewport viewport)
        {
            var editorViewport = viewport as IModelEditorViewport;

            if (Toolbar.ActiveTool == Toolbar.ContoursWrapper)
            {
                if (editorViewport?.EditorContext.Contours.SelectedItem is ContourTreeItem contour)
                {
                    return contour.GetTitlePath() + " " + UnitSystemHelper.GetCurrentLengthUnit(viewport);
                }
            }
            else if (Toolbar.ActiveTool == Toolbar.DiagramsWrapper)
            {
                if (editorViewport?.EditorContext.Diagrams.SelectedItem is DiagramTreeItem diagram)
                {
                    return diagram.GetDisplayText() + " " + UnitSystemHelper.GetCurrentLengthUnit(viewport);
                }
            }

            return Strings.StringResults;
        }

        private void OnToolbarPropChanged(object sender, PropertyChangedEventArgs e)
        {
            // Matches the property name as a literal string, so it must equal the toolbar's
            // ActiveTool property name.
            if (e.PropertyName == "ActiveTool")
            {
                if (Toolbar.ActiveTool == Toolbar.DiagramsWrapper)
                {
                    // The outgoing panel is deactivated before the incoming one is activated.
                    ContoursPanel.OnDeactivated();
                    DiagramsPanel.OnActivated();
                }
                else if (Toolbar.ActiveTool == Toolbar.ContoursWrapper)
                {
                    DiagramsPanel.OnDeactivated();
                    ContoursPanel.OnActivated();
                }
            }
        }
    }
}
