using System.ComponentModel;
using App.Diagrams;

namespace Toolbars
{
    /// <summary>
    /// The results toolbar: the contours and diagrams tools, one of them active.
    /// </summary>
    internal interface IResultsToolbar : INotifyPropertyChanged
    {
        ToolWrapper ContoursWrapper { get; }

        ToolWrapper DiagramsWrapper { get; }

        ToolWrapper ActiveTool { get; }

        void ActivateTool(ToolWrapper tool);

        void OnActivated();

        void OnDeactivated();
    }

    /// <summary>The tool that reads contour values under the cursor.</summary>
    internal interface IContoursPointingTool
    {
    }

    /// <summary>The tool that reads diagram values under the cursor.</summary>
    internal interface IDiagramsPointingTool
    {
    }
}
