using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad
{
    /// <summary>
    /// The linear area loads editor view placed in the plate and select panels.
    /// </summary>
    public interface ILinearAreaLoadEditor : IPanelView
    {
    }
}
