using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad
{
    /// <summary>
    /// The contract the program registers LinearAreaLoadPropertiesEditor under.
    /// </summary>
    internal interface ILinearAreaLoadPropertiesEditor : IPanelView
    {
    }
}
