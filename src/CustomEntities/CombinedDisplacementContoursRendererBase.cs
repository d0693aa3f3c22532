namespace CustomEntities
{
    /// <summary>
    /// Draws the combined displacement contours of a model viewport (CombinedDisplacementContoursRenderer; ContoursViewportForwarder for all viewports).
    /// </summary>
    internal interface CombinedDisplacementContoursRendererBase : System.IDisposable
    {
        void RenderContours();
        void ClearContours();
    }
}
