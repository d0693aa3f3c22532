namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// The contract the program registers ConcretePanelViewModel under.
    /// </summary>
    internal interface IConcretePanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }
}
