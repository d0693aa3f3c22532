namespace CustomEntities
{
    /// <summary>
    /// Draws the slabs of a model viewport (SlabsRenderer; SlabsForwarder for all viewports).
    /// </summary>
    internal interface ISlabsRenderer
    {
        void Render();
        void Unrender();
        void Reset();
    }
}
