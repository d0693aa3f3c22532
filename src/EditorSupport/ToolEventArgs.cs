/*
 * Event arguments that expose a ProjectSettings value as Tool, set once at construction and
 * allowed to be null.
 */
using System;
using SelectScopeViewModels;

namespace EditorSupport
{
    internal sealed class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(ProjectSettings tool)
        {
            Tool = tool;
        }

        public ProjectSettings Tool { get; }
    }
}
