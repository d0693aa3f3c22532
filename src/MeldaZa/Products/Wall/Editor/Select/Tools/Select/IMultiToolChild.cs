/*
 * Declares a child of a multi-part tool that is activated, deactivated, reset and told when its
 * state changes.
 */
using EditorContracts;
using MeldaZa.Products.Wall.Editor.API;

namespace MeldaZa.Products.Wall.Editor.Select.Tools.Select
{
    interface IMultiToolChild : IEditorTool
    {
        bool IsWorking { get; }

        void HandleChangedState();

        void OnActivated();

        void OnDeactivated();

        void Reset();
    }
}
