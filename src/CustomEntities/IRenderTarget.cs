namespace CustomEntities
{
    /// <summary>
    /// The renderers of the model viewports (implemented by App.Rendering.ViewportRenderers).
    /// </summary>
    internal interface IRenderTarget
    {
        INodesRenderer NodesRenderer { get; }

        IStiffenersRenderer StiffenersRenderer { get; }

        DynamicDimensionsRendererBase DynamicDimensionsRenderer { get; }

        MeldaZa.Products.Wall.Viewports.Rendering.EditorMessage Grid { get; }

        IRestraintsRenderer RestraintsRenderer { get; }

        ISlabsRenderer SlabsRenderer { get; }

        IPointLoadsRenderer PointLoadsRenderer { get; }

        ILinearLoadsRenderer LinearLoadsRenderer { get; }

        IUniformAreaLoadsRenderer UniformAreaLoadsRenderer { get; }

        ILinearAreaLoadsRenderer LinearAreaLoadsRenderer { get; }

        /// <summary>
        /// Draws every renderer's content in every model viewport.
        /// </summary>
        void DrawAll();

        /// <summary>
        /// Hook run after an overlay (e.g. the selection rectangle) is drawn; does nothing.
        /// </summary>
        void EmptyHook();

        /// <summary>
        /// Batches the drawing of every model viewport until the returned scope is disposed.
        /// </summary>
        System.IDisposable BeginRenderScope();

        /// <summary>
        /// Rebuilds every renderer's content in every model viewport.
        /// </summary>
        void RebuildAll();

        /// <summary>
        /// Updates every renderer's content in every model viewport.
        /// </summary>
        void UpdateAll();

        /// <summary>
        /// Repaints every model viewport with the entities it already holds.
        /// </summary>
        void RefreshAll();

        /// <summary>
        /// Renders every model viewport anew (before another model is applied).
        /// </summary>
        void ResetAll();

        /// <summary>
        /// Clears every sub-renderer's entities in every model viewport.
        /// </summary>
        void PrepareAllRenderers();

        /// <summary>
        /// Renders every model viewport again so it follows the current model.
        /// </summary>
        void SyncAll();
    }
}
