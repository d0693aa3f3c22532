using App.Diagrams;
using WallInfrastructure;
using EditorContracts;

namespace PlateEditing
{
    /// <summary>
    /// The contract the program registers PlatesScopeViewModel under.
    /// </summary>
    internal interface IPlatesViewModel : IScopeViewModel<PlatesView>, IViewHost<PlatesView>, IPanelViewModel
    {
        bool IsViewCreated { get; }
    }

    /// <summary>
    /// The contract the program registers the plates scope panel view under.
    /// </summary>
    internal interface PlatesView : IPanelView
    {
        MeldaZa.Products.Wall.Editor.Plates.PlateEditorView PropertiesEditor { get; }
    }
}
