using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.DisplayOptions
{
    /// <summary>
    /// The display options popup view of a scope.
    /// </summary>
    internal interface IDisplayOptionsView : IPanelView
    {
    }
}
