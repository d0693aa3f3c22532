using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad
{
    /// <summary>
    /// The uniform area loads editor view placed in the plate and select panels.
    /// </summary>
    public interface IUniformAreaLoadEditor : IPanelView
    {
    }
}
