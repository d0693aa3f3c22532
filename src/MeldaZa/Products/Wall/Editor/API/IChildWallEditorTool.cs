/*
 * Declares an editor tool that can be switched on or off.
 */
using EditorContracts;

namespace MeldaZa.Products.Wall.Editor.API
{
    interface IChildWallEditorTool : IEditorTool
    {
        bool IsEnabled { get; set; }
    }
}
