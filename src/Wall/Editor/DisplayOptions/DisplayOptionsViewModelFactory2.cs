using MeldaZa.Products.Wall.ViewModels.DisplayOptions;

namespace Wall.Editor.DisplayOptions
{
    /// <summary>
    /// Creates the display options popup of a scope (implemented by
    /// MeldaZa.Products.Wall.ViewModels.DisplayOptions.DisplayOptionsViewModelFactory).
    /// </summary>
    internal interface DisplayOptionsViewModelFactory2
    {
        DisplayOptionsPopupViewModel Create(ScopeType scopeType);
    }
}
