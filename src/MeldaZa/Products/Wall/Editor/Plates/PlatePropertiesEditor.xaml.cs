/*
 * Builds a panel view from its XAML markup and exposes two child controls from that markup through
 * the linear and uniform area load editor interfaces, so callers reach them without using the
 * element names.
 */
namespace MeldaZa.Products.Wall.Editor.Plates;

using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using global::App.AreaLoadEditing;
using Gui.Wall.Selection;
using PlateEditing;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad;
using MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad;
using VisualTree;
using WallInfrastructure;

/// <summary>
/// Interaction logic for PlatePropertiesEditor.xaml
/// </summary>
internal sealed partial class PlatePropertiesEditor : BaseView, IDockLayoutHost, IPanelView, PlateEditorView
{
    public PlatePropertiesEditor()
    {
        // Loads the markup and assigns the named elements that both properties below return.
        this.InitializeComponent();
    }

    /// <summary>
    /// Returns the element itself on each read, not a copy.
    /// </summary>
    public ILinearAreaLoadEditor LinearAreaLoadPropertiesEditor => this.MyLinearAreaLoadsEditor;

    public IUniformAreaLoadEditor UniformAreaLoadPropertiesEditor => this.MyUniformAreaLoadsEditor;
}
