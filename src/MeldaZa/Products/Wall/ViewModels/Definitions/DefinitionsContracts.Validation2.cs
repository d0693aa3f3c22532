namespace Validation2
{
    /// <summary>
    /// The contract the program registers ConcretePanelViewModel under.
    /// </summary>
    internal interface IConcretePanel : MeldaZa.Products.Wall.ViewModels.Core.API.IProjectDataPanel
    {
    }
}
