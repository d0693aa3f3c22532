using System;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// A panel of the definitions window; it asks the window to check the panels' validity again.
    /// </summary>
    internal interface IDefinitionPanel
    {
        event EventHandler RequestRefreshValidState;
    }
}
