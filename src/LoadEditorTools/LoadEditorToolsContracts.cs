/*
 * Declares the load tool host: an activatable tool that raises property changes and exposes one
 * wrapper per load tool, plus a command that activates a load type.
 */
using System.ComponentModel;
using Telerik.Windows.Controls;
using EditorContracts;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers LoadTypeSelectorTool under.
    /// </summary>
    internal interface ILoadToolHost : IActivatableTool, INotifyPropertyChanged
    {
        ToolWrapper UniformAreaLoadWrapper { get; }

        ToolWrapper LinearAreaLoadWrapper { get; }

        ToolWrapper LineLoadWrapper { get; }

        ToolWrapper PointLoadWrapper { get; }

        DelegateCommand ActivateLoadTypeCommand { get; }
    }
}
