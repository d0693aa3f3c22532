namespace CustomEntities
{
    /// <summary>
    /// Draws the uniform area loads of a model viewport (UniformAreaLoadRenderer; UniformAreaLoadsForwarder for all viewports).
    /// </summary>
    internal interface IUniformAreaLoadsRenderer : System.IDisposable
    {
        void Render();
        void Unrender();
    }
}
