/*
 * Event data carrying a ModelToolType tool value that is fixed at construction.
 */
using System;

namespace ToolEvents
{
    internal sealed class ToolEventArgs : EventArgs
    {
        private readonly ModelToolType tool;
        public ToolEventArgs(ModelToolType tool)
        {
            this.tool = tool;
        }
        public ModelToolType Tool { get => this.tool; }
    }
}
