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

        hx.EditorMessage Grid { get; }

        IRestraintsRenderer RestraintsRenderer { get; }

        ISlabsRenderer SlabsRenderer { get; }

        IPointLoadsRenderer PointLoadsRenderer { get; }

        ILinearLoadsRenderer LinearLoadsRenderer { get; }

        /// <summary>
        /// Draws every renderer's content in every model viewport.
        /// </summary>
        void DrawAll();

        /// <summary>
        /// Rebuilds every renderer's content in every model viewport.
        /// </summary>
        void RebuildAll();

        /// <summary>
        /// Updates every renderer's content in every model viewport.
        /// </summary>
        void UpdateAll();
    }
}
