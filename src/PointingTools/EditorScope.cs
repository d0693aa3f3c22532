/*
 * Pairs a load-selection controller with a pointing tool. The constructor builds the tool from the
 * tool services and wraps it. Each activation runs the base activation before making that wrapped
 * tool the active one. The pointing tool only inherits the black-arrow cursor behavior.
 */
using App.Diagrams;
using System.ComponentModel;

namespace PointingTools
{
    internal sealed class PointingToolController : LoadSelectionToolBase, INotifyPropertyChanged, EditorContracts.IActivatableTool, EditorContracts.EditorToolbar
    {
        public PointingToolController(EditorContracts.ToolServices iToolInfo) : base(iToolInfo.Viewports, iToolInfo.MessageBus)
        {
            // The tool receives the full services object, while the base controller takes only its
            // viewports and message bus.
            var pointingTool = new PointingTool(iToolInfo);
            PointingWrapper = new ToolWrapper(pointingTool);
        }

        public ToolWrapper PointingWrapper { get; }

        public override void OnActivated()
        {
            base.OnActivated();

            ActivateTool(PointingWrapper);
        }
    }

    internal sealed class PointingTool : CursorTools.CustomCursorTool
    {
        public PointingTool(EditorContracts.ToolServices iToolInfo) : base(iToolInfo)
        {
        }
    }
}
