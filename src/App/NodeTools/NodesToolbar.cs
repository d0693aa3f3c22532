/*
 * Declares the node tools' toolbar contract: wrappers for adding single, multiple and circular
 * nodes, a command that activates the nodes tool, and property-change notification.
 */
using System.ComponentModel;
using App.Diagrams;
using Telerik.Windows.Controls;

namespace EditorContracts
{
    /// <summary>
    /// The contract the program registers NodeToolsViewModel under.
    /// </summary>
    internal interface NodesToolbar : IActivatableTool, INotifyPropertyChanged
    {
        ToolWrapper AddSingleNodeWrapper { get; }

        ToolWrapper AddMultipleNodesWrapper { get; }

        ToolWrapper AddCircularNodesWrapper { get; }

        DelegateCommand ActivateNodesToolCommand { get; }
    }
}
