/*
 * Toolbar contract exposing wrappers for the rectangle, circle and polygon slab tools, the circle
 * tool host, and a plates-tool activation command; it notifies changes and is activatable.
 */
using App.Diagrams;
using EditorContracts;
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace SlabTools
{
    internal interface ToolbarControl : INotifyPropertyChanged, IActivatableTool
    {
        ToolWrapper AddRectangleSlabWrapper
        {
            get;
        }

        ToolWrapper AddCircleSlabWrapper
        {
            get;
        }

        ToolWrapper AddPolygonSlabWrapper
        {
            get;
        }

        ICircleToolHost CircleTool
        {
            get;
        }

        DelegateCommand ActivatePlatesToolCommand
        {
            get;
        }
    }
}
