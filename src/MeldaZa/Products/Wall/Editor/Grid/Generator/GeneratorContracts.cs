using MeldaZa.CoreAssets.GUI.Framework;
using WallInfrastructure;

namespace EditorContracts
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
        /// <summary>
        /// Opens the grid generator with spacings for the model's length unit.
        /// </summary>
        void RefreshSpacingForUnits();
    }
}
