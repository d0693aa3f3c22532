/*
 * Code-behind for the spring panel view: the constructor builds its controls from XAML, and
 * DefinitionGrid then returns SpringGrid as a BaseGridControl.
 */
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
using Color = System.Windows.Media.Color;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     Interaction logic for SpringPanelView.xaml
	/// </summary>
	public sealed partial class SpringPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, ISpringPanel
	{
		#region Constructors

		public SpringPanelView()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the field itself each time, so it is null if read before InitializeComponent
		/// completes.
		/// </summary>
		public BaseGridControl DefinitionGrid => SpringGrid;

		#endregion
	}
}
