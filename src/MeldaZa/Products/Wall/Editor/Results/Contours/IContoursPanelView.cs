using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Results.Contours
{
    /// <summary>The view of the contours panel.</summary>
    internal interface IContoursPanelView : IPanelView
    {
    }
}
