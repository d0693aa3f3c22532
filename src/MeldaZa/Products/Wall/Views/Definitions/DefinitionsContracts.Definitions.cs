using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Definitions
{
    /// <summary>
    /// The contract the program registers StiffenerCrackingCoefficientPanelView under.
    /// </summary>
    internal interface IStiffenerCrackingCoefficientPanelView : IPanelView
    {
    }
}
