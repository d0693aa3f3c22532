namespace MeldaZa.Products.Wall
{
    /// <summary>
    /// The contract the program registers StiffenerCrackingCoefficientPanelViewModel under.
    /// </summary>
    internal interface IStiffenerCrackingCoefficientPanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }
}
