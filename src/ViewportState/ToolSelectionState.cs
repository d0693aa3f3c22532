/*
 * Holds a viewport's tool selection: the active editor scope, the last active tool for each
 * category and cached contour extremes, all as plain settable properties with no validation.
 */
using App.Diagrams;
using EditorContracts;
using ContourEngine;

namespace ViewportState
{
    internal sealed class ToolSelectionState
    {
        public IEditorScope ActiveScope { get; set; }
        public ToolWrapper LastActiveLoadsTool { get; set; }
        public ToolWrapper LastActiveResultsTool { get; set; }
        public ToolWrapper LastActiveRestraintsTool { get; set; }
        public ToolWrapper LastActiveNodesTool { get; set; }
        public ToolWrapper LastActivePlatesTool { get; set; }
        public ToolWrapper LastActiveStiffenersTool { get; set; }
        /// <summary>
        /// Source of the cached extremes; it is cleared together with ContourMinMax.
        /// </summary>
        public ContourExtremes LastMinMaxSource { get; set; }
        public ExtremeValueSet ContourMinMax { get; set; }

        /// <summary>
        /// A null source is ignored; the scope and the six tool slots are copied, while the min/max
        /// cache keeps its own values.
        /// </summary>
        public void CopyFrom(ToolSelectionState other)
        {
            if (other == null)
            {
                return;
            }
            ActiveScope = other.ActiveScope;
            LastActiveLoadsTool = other.LastActiveLoadsTool;
            LastActiveResultsTool = other.LastActiveResultsTool;
            LastActiveRestraintsTool = other.LastActiveRestraintsTool;
            LastActiveNodesTool = other.LastActiveNodesTool;
            LastActivePlatesTool = other.LastActivePlatesTool;
            LastActiveStiffenersTool = other.LastActiveStiffenersTool;
        }

        public void ClearMinMax()
        {
            LastMinMaxSource = default(ContourExtremes);
            ContourMinMax = default(ExtremeValueSet);
        }

        /// <summary>
        /// ActiveScope is left unchanged; only the tool slots and the min/max cache return to their
        /// defaults.
        /// </summary>
        public void ResetToDefault()
        {
            LastActiveLoadsTool = default(ToolWrapper);
            LastActiveResultsTool = default(ToolWrapper);
            LastActiveRestraintsTool = default(ToolWrapper);
            LastActiveNodesTool = default(ToolWrapper);
            LastActivePlatesTool = default(ToolWrapper);
            LastActiveStiffenersTool = default(ToolWrapper);
            ClearMinMax();
        }
    }
}
