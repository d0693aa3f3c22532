using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Reporting
{
    /// <summary>The view of the element and node ranges.</summary>
    internal interface IRangesView : IPanelView
    {
    }
}
