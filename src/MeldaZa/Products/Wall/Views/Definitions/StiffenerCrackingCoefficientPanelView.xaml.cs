/*
 * Code-behind for a panel view of stiffener cracking coefficients: the constructor loads the XAML
 * layout, and the DefinitionGrid property returns the grid named StiffenerCrackingCoefficientsGrid
 * in that layout.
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
	///     Interaction logic for StiffenerCrackingCoefficientPanelView.xaml
	/// </summary>
	public sealed partial class StiffenerCrackingCoefficientPanelView : BaseDefinitionView, IDockLayoutHost, IPanelView, IDefinitionView, StiffenerCrackingCoefficientPanel
	{
		#region Constructors

		public StiffenerCrackingCoefficientPanelView()
		{
			InitializeComponent();
		}

		#endregion

		#region Properties

		/// <summary>
		/// The grid name has a plural "Coefficients", and it must match the name given in the XAML,
		/// since the field is generated from that markup.
		/// </summary>
		public BaseGridControl DefinitionGrid => StiffenerCrackingCoefficientsGrid;

		#endregion
	}
}
