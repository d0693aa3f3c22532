namespace CustomEntities
{
    /// <summary>
    /// Draws the point loads of a model viewport (PointLoadRenderer; PointLoadsForwarder for all viewports).
    /// </summary>
    internal interface IPointLoadsRenderer : System.IDisposable
    {
        void Render();
        void Unrender();
    }
}
