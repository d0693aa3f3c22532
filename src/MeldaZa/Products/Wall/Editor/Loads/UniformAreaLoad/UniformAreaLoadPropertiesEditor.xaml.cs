/*
 * Code-behind for a WPF view whose only logic here is building its XAML-declared content when
 * constructed.
 */
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;
using App.AreaLoadEditing;
using System.Windows;

namespace MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad {
    /// <summary>Interaction logic for UniformAreaLoadPropertiesEditor.xaml</summary>
    public sealed partial class UniformAreaLoadPropertiesEditor : BaseView, IDockLayoutHost, IPanelView, IUniformAreaLoadEditor {
        /// <summary>Constructor</summary>
		public UniformAreaLoadPropertiesEditor() {
			// Loads the XAML markup; named elements stay null until this call returns, so it must
			// run first.
			InitializeComponent();
		}
	}
}
