using System.Windows;
using MeldaZa.Products.Wall.Editor.Plates;
using StiffenerEditing;
using WallInfrastructure;

namespace SelectScopeViewModels
{
    /// <summary>
    /// The contract the program registers SelectEditorScopePanelView under.
    /// </summary>
    internal interface SelectToolView : IPanelView
    {
        PlatePropertiesEditor SlabPropertiesEditor { get; }

        IPropertiesEditor StiffenersPropertiesEditor { get; }

        event RoutedEventHandler Loaded;
    }
}
