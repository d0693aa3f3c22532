namespace CustomEntities
{
    /// <summary>
    /// Draws the result diagrams of a model viewport (DiagramsRenderer; DiagramsForwarder for all viewports).
    /// </summary>
    internal interface IDiagramsRenderer : System.IDisposable
    {
        void RefreshDiagrams();
        void ClearDiagrams();
    }
}
