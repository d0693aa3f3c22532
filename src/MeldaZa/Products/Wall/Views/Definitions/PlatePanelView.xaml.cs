/*
 * Code-behind for an internal panel view of plates: the constructor loads the XAML layout, after
 * which DefinitionGrid gives callers the plate grid as a BaseGridControl.
 */
using System.Windows;
using Telerik.Windows.Controls.GridView;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.Products.Wall.Views.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using VisualTree;
using WallInfrastructure;
using Color = System.Windows.Media.Color;
namespace MeldaZa.Products.Wall.Views.Definitions
{
	/// <summary>
	///     Interaction logic for PlatePanelView.xaml
	/// </summary>
	internal sealed partial class PlatePanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, IPlatePanelView
	{
		#region Constructors

		public PlatePanelView()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// This is read on each access, so it reflects the PlateGrid field that InitializeComponent
		/// assigns.
		/// </summary>
		public BaseGridControl DefinitionGrid => PlateGrid;

		#endregion
	}
}
