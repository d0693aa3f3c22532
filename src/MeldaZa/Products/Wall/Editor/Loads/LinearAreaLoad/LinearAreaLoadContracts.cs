using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad
{
    /// <summary>
    /// The linear area load editor view placed in the plate properties panel.
    /// </summary>
    internal interface ILinearAreaLoadEditor : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers LinearAreaLoadPropertiesEditor under.
    /// </summary>
    internal interface ILinearAreaLoadPropertiesEditor : IPanelView
    {
    }
}
