using System.Windows;
using MeldaZa.Products.Wall.Editor.Plates;
using StiffenerEditing;
using WallInfrastructure;

namespace SelectScopeViewModels
{
    /// <summary>
    /// The contract the program registers SelectScopeDisplayOptionsView under.
    /// </summary>
    internal interface ISelectScopeDisplayOptionsViewHost : IPanelView
    {
    }
}
