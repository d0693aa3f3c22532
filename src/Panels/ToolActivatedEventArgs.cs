using System;
using App.Diagrams;

namespace EditorContracts
{
    /// <summary>
    /// A toolbar tool was switched on or off.
    /// </summary>
    internal sealed class ToolActivatedEventArgs : EventArgs
    {
        public ToolActivatedEventArgs(ToolWrapper tool)
        {
            Tool = tool;
        }

        public ToolWrapper Tool { get; }
    }
}
