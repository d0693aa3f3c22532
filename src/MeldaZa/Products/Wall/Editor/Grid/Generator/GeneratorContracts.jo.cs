using MeldaZa.CoreAssets.GUI.Framework;
using WallInfrastructure;

namespace jo
{
    /// <summary>
    /// The contract the program registers GridGeneratorView under.
    /// </summary>
    internal interface IGridGeneratorView : IWindow, IPanelView
    {
        void ValidateControls();
    }

    /// <summary>
    /// The contract the program registers GridGeneratorViewModel under.
    /// </summary>
    internal interface IGridGeneratorViewModel
    {
    }
}
