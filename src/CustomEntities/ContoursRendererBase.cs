namespace CustomEntities
{
    /// <summary>
    /// Draws the result contours of a model viewport (ContoursRenderer; MeshContoursForwarder for all viewports).
    /// </summary>
    internal interface ContoursRendererBase : System.IDisposable
    {
        void Render();
        void Clear();
    }
}
