using MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad;
using MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Editor.Plates
{
    /// <summary>
    /// The plate properties panel view (PlatePropertiesEditor): the two area load editors it holds.
    /// </summary>
    internal interface PlateEditorView : IPanelView
    {
        ILinearAreaLoadEditor LinearAreaLoadPropertiesEditor { get; }

        IUniformAreaLoadEditor UniformAreaLoadPropertiesEditor { get; }
    }
}
