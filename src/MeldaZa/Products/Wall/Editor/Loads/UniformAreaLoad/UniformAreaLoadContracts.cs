namespace MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad
{
    /// <summary>
    /// The contract the program registers UniformAreaLoadPanelView under.
    /// </summary>
    internal interface IUniformAreaLoadPanelView
    {
    }
}
