/*
 * Static helpers the select scope uses to restore editor snapping state and to push model changes
 * out to renderers, message bus listeners and load editors after the selection changes.
 */
namespace SelectScopeViewModels
{
    internal static class SelectToolHelper
    {
        /// <summary>
        /// Drops temporary extended lines and disabled intersections from the snapping cache, then
        /// recomputes the selection bounding box; RefreshViewports calls this only when an active
        /// editor exists.
        /// </summary>
        public static void ResetEditorState(App.Diagrams.EditorContext2 editorContext)
        {
            editorContext.SnappingCache.TemporaryExtendedLines.Clear();
            editorContext.SnappingCache.ClearDisabledIntersections();
            editorContext.Selection.RefreshBoundingBox();
        }

        /// <summary>
        /// Pushes pending definition changes to the model and redraws every view that shows the
        /// selection; without an active editor only the shared views are refreshed.
        /// </summary>
        public static void RefreshViewports(EditorServices.IServiceContainer services, SelectStateInvalidator invalidator)
        {
            MeldaZa.Products.Wall.Viewports.API.IModelEditorViewport activeEditor = services.Viewports.ActiveEditor;
            // The returned flag decides later whether the shared renderer redraws the full view.
            bool wallAssigned = MeldaZa.Products.Wall.Model.WallModelHelper.ApplyDefinitionChanges(services.ProjectContext);
            // Temporary assignments are cleared after being applied on every call, even with no
            // active editor.
            services.ProjectContext.TemporaryAssignments.ClearAll();
            if (activeEditor != null)
            {
                activeEditor.EditorContext.Selection.State.UpdateSelection();
                activeEditor.EditorContext.Selection.ClearExcludedTypes();
                SelectToolHelper.ResetEditorState(activeEditor.EditorContext);
            }
            // With no active editor the using expression is null, which C# allows: no scope is
            // opened and nothing is disposed.
            using (services.Viewports.ActiveEditor?.Renderer.BeginRenderScope())
            {
                if (wallAssigned)
                {
                    ((CustomEntities.ViewportRenderer)services.Viewports.Renderer).RenderView(true, false, true);
                }
                services.Viewports.ActiveEditor?.Renderer.NodesRenderer.Render();
                services.Viewports.ActiveEditor?.Renderer.InvalidateEditor();
                services.MessageBus.OnEditorNodesSelectionChanged();
                services.MessageBus.InvalidateLoads(new ViewEvents.InvalidateLoadsEventArgs
                {
                    InvalidateLoads = false
                });
                services.Renderer.StiffenersRenderer.Refresh();
                services.MessageBus.RefreshToolbar();
                services.Renderer.SlabsRenderer.Render();
                // A null invalidator skips load editor synchronization without affecting the other
                // refreshes.
                if (activeEditor != null && invalidator != null)
                {
                    invalidator.SynchronizeSelection(activeEditor.EditorContext, false, true);
                }
                if (!(activeEditor == null))
                {
                    activeEditor.Renderer.DynamicDimensionsRenderer.Update();
                }
                if (activeEditor == null)
                {
                    // Returning inside the using block still disposes the render scope.
                    return;
                }
                activeEditor.Renderer.InvalidateEditor();
            }
        }
    }
}
