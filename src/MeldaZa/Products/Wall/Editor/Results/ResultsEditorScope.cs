/*
 * Presents the results editor scope, backed by a panel view model that holds a contours panel and
 * a diagrams panel, and by the solver controller. The scope can be activated only once the solver
 * reports a solved state. Panel, view and creation status are forwarded from the panel view model.
 * The expanders and tree views the base scope works with are gathered from the visual tree of
 * whichever of the two panels is created and active. Activation and deactivation run the base
 * scope logic first and then notify the panel view model.
 */
using App.Diagrams;
using EditorSupport;
using EditorContracts;
using ResultsPanels;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.Products.Wall.Viewports.API;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Results
{
    /// <summary>
    /// The editor scope of the results, made of the contours and diagrams panels.
    /// </summary>
    internal sealed class ResultsEditorScope: EditorScope, IEditorScope, ResultsScope
    {
        private readonly IResultsPanelsView panelViewModel;
        private readonly ISolverController solverResultsService;

        /// <summary>
        /// The base scope receives the contours string and the project; the panel view model and
        /// solver controller are kept for forwarding and for the activation check.
        /// </summary>
        public ResultsEditorScope(IWallProjectContext project, IResultsPanelsView panelViewModel, ISolverController solverResultsService)
            : base(Strings.StringContours, project)
        {
            this.panelViewModel = panelViewModel;
            this.solverResultsService = solverResultsService;
        }

        public override IPanelViewModel PanelViewModel
        {
            get { return panelViewModel; }
        }

        public override IPanelView PanelView
        {
            get { return panelViewModel.View; }
        }

        public override bool IsPanelViewCreated
        {
            get { return panelViewModel.IsViewCreated; }
        }

        /// <summary>
        /// Activation is allowed only while the solver controller reports Solved; the parameters
        /// are not consulted, so any other state refuses the scope.
        /// </summary>
        public override bool CanActivate(ScopeActivationParameters parameters)
        {
            return solverResultsService.State == SolverState.Solved;
        }

        protected override List<Telerik.Windows.Controls.RadExpander> GetExpanders()
        {
            // Returns a new empty list rather than null when the panels' view is not built, so
            // callers can iterate the result without a check.
            if (!IsPanelViewCreated)
                return new List<Telerik.Windows.Controls.RadExpander>();

            //the expanders are taken from whichever panel is active
            if (panelViewModel.ContoursPanel.IsViewCreated && panelViewModel.ContoursPanel.IsActive)
                return ((DependencyObject)panelViewModel.ContoursPanel.View).ChildrenOfType<Telerik.Windows.Controls.RadExpander>().ToList();
            // Reached only when the contours panel is not both created and active; because
            // contours is tested first, it wins if both panels report active.
            if (panelViewModel.DiagramsPanel.IsViewCreated && panelViewModel.DiagramsPanel.IsActive)
                return ((DependencyObject)panelViewModel.DiagramsPanel.View).ChildrenOfType<Telerik.Windows.Controls.RadExpander>().ToList();
            return new List<Telerik.Windows.Controls.RadExpander>();
        }

        protected override List<Telerik.Windows.Controls.RadTreeView> GetTreeViews()
        {
            if (!IsPanelViewCreated)
                return new List<Telerik.Windows.Controls.RadTreeView>();
            //the tree views are taken from whichever panel is active
            if (panelViewModel.ContoursPanel.IsViewCreated && panelViewModel.ContoursPanel.IsActive)
                return ((DependencyObject)panelViewModel.ContoursPanel.View).ChildrenOfType<Telerik.Windows.Controls.RadTreeView>().ToList();
            if (panelViewModel.DiagramsPanel.IsViewCreated && panelViewModel.DiagramsPanel.IsActive)
                return ((DependencyObject)panelViewModel.DiagramsPanel.View).ChildrenOfType<Telerik.Windows.Controls.RadTreeView>().ToList();
            return new List<Telerik.Windows.Controls.RadTreeView>();
        }

        public override void ExpandPanels()
        {
            // Expanders come from the active panel only; with no active panel the list is empty,
            // yet Initialize on the panel view model still runs.
            var expanders = GetExpanders();
            expanders.ForEach(e => e.IsExpanded = true);
            panelViewModel.Initialize();
        }

        public override string GetViewportTitle(IViewport viewport)
        {
            return panelViewModel.GetActiveViewportLabel(viewport);
        }

        public override void Activate(ScopeActivationParameters parameters)
        {
            base.Activate(parameters);
            panelViewModel.OnActivated();
        }

        public override void Deactivate(ScopeActivationParameters parameters)
        {
            base.Deactivate(parameters);
            panelViewModel.OnDeactivated();
        }
    }
}
