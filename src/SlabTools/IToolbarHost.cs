/*
 * Editor tool contract, also a child wall editor tool, holding a settable tool wrapper and toolbar
 * control.
 */
using App.Diagrams;
using EditorContracts;
using MeldaZa.Products.Wall.Editor.API;

namespace SlabTools
{
    internal interface IToolbarHost : IEditorTool, IChildWallEditorTool
    {
        ToolWrapper Wrapper
        {
            get;
            set;
        }

        ToolbarControl Toolbar
        {
            get;
            set;
        }
    }
}
