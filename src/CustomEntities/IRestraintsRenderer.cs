namespace CustomEntities
{
    /// <summary>
    /// Draws the supports and springs of a model viewport (RestraintsRenderer2; RestraintsForwarder for all viewports).
    /// </summary>
    internal interface IRestraintsRenderer
    {
        void Render();
        void Unrender();
    }
}
