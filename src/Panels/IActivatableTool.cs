using System;
using App.Diagrams;

namespace EditorContracts
{
    /// <summary>
    /// A toolbar of tool wrappers with one active tool at a time; activated and deactivated with
    /// its scope.
    /// </summary>
    internal interface IActivatableTool
    {
        ToolWrapper ActiveTool { get; }

        /// <summary>
        /// Raised when a tool of this toolbar became the active one.
        /// </summary>
        event EventHandler<ToolActivatedEventArgs> ToolActivated;

        void ActivateTool(ToolWrapper tool);

        void OnActivated();

        void OnDeactivated();
    }
}
