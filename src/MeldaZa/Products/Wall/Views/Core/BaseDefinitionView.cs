using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Views.Core
{
    /// <summary>
    /// Base of the definitions panel views, each showing one definitions grid.
    /// </summary>
    public class BaseDefinitionView : BaseView
    {
    }
}
