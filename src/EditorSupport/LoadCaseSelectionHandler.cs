/*
 * Keeps the selected load case and the active viewport's point-load color filter in step. Activate
 * subscribes to viewport switches and load-case changes. It then picks the definition whose case
 * matches the active editor's filter text, falling back to the model's first definition, and
 * passes it to the loads context. The change handler writes the selected case back into the render
 * options, resynchronizes selection and re-renders. Each viewport switch runs Activate again.
 */
using LoadCaseSelection;
using System.Linq;
using App.Diagrams;
using SelectScopeViewModels;
using ViewportState;
using MeldaZa.Products.Wall.Viewports.API;

namespace EditorSupport
{
    internal sealed class LoadCaseSelectionHandler : IEditorLifecycle
    {
        private readonly IWallProjectContext projectContext;

        private readonly ViewportManager viewportManager;

        private readonly LoadsContext2 loadsContext;

        private readonly SelectStateInvalidator selectStateInvalidator;

        #region Constructor

        public LoadCaseSelectionHandler(IWallProjectContext projectContext, ViewportManager viewportManager,
            LoadsContext2 loadsContext, SelectStateInvalidator selectStateInvalidator)
        {
            this.projectContext = projectContext;
            this.viewportManager = viewportManager;
            this.loadsContext = loadsContext;
            this.selectStateInvalidator = selectStateInvalidator;
        }

        #endregion

        #region Methods

        public void Activate()
        {
            // Unsubscribing before subscribing keeps each handler attached only once, because
            // Activate runs again on every viewport change.
            viewportManager.ActiveViewportChanged -= OnActiveViewportChanged;
            viewportManager.ActiveViewportChanged += OnActiveViewportChanged;
            loadsContext.SelectedLoadCaseChanged -= OnSelectedLoadCaseChanged;
            loadsContext.SelectedLoadCaseChanged += OnSelectedLoadCaseChanged;
            var viewPortController = viewportManager.ActiveEditor;
            // The subscriptions stay in place even without a usable editor, so a later viewport
            // change can try again.
            if (viewPortController == null || viewPortController.Editor.IsDisposed)
            {
                return;
            }

            var textFilter = viewPortController.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter;

            // An empty or whitespace filter falls back to the first definition's case; with no
            // definitions, textFilter becomes null.
            if (string.IsNullOrWhiteSpace(textFilter))
            {
                var firstLoadCaseDefinitionModel = projectContext.Model.LoadCaseDefinitions
                    .FirstOrDefault();

                textFilter = firstLoadCaseDefinitionModel?.Case;
            }

            // If no definition matches, the first one is used; if the model has none, null is
            // passed to SelectLoadCase.
            var selectedLoadCase = projectContext.Model.LoadCaseDefinitions
                .FirstOrDefault(loadCaseDefinitionModel => loadCaseDefinitionModel.Case == textFilter) ??
                                   projectContext.Model.LoadCaseDefinitions
                                       .FirstOrDefault();

            loadsContext.SelectLoadCase(selectedLoadCase);
        }

        /// <summary>
        /// Handlers subscribed in Activate are removed here.
        /// </summary>
        public void Deactivate()
        {
            viewportManager.ActiveViewportChanged -= OnActiveViewportChanged;
            loadsContext.SelectedLoadCaseChanged -= OnSelectedLoadCaseChanged;
        }

        private void OnSelectedLoadCaseChanged(object sender, LoadCaseChangedEventArgs e)
        {
            // The geometry cache is refreshed before the editor check, so it runs even when no
            // live editor exists.
            viewportManager.RefreshActiveMeldaZaGeometryCache();
            var viewPortController = viewportManager.ActiveEditor;
            if (viewPortController == null || viewPortController.Editor.IsDisposed)
            {
                return;
            }

            // A null load case sets the filter to null.
            viewPortController.EditorContext.RenderOptions.NodesLoadCasePointLoadColorFilter = e.LoadCase?.Case;
            selectStateInvalidator.SynchronizeSelection(viewPortController.EditorContext, false, true);
            viewPortController.Renderer.PrepareAllRenderers();
            viewPortController.Renderer.RenderView(true);
        }

        private void OnActiveViewportChanged(object sender, ViewportChangedEventArgs e)
        {
            // Applies the selection logic again for the newly active viewport; the paired -= and
            // += in Activate stop handlers from stacking.
            Activate();
        }

        #endregion
    }
}
