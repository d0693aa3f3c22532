using App.Diagrams;
using CustomEntities;
using MeldaZa.Products.Wall.Editor.Core;

namespace ViewportState
{
    /// <summary>
    /// A viewport showing the model editor: its editor control, editing context and renderer
    /// (implemented by the model editor viewports and ResultsViewport).
    /// </summary>
    internal interface EditorViewport2
    {
        WallEditor Editor { get; }

        EditorContext2 EditorContext { get; }

        ViewportRenderer Renderer { get; }
    }
}
