/*
 * Code-behind for a grid editor view that exposes its ColumnGrid as the definition grid, asks that
 * grid to recheck its scrollbars whenever the view resizes, and on scroll makes the last column
 * fill the remaining width.
 */
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Editor.Grid
{
    public partial class GridLinesEditorView : BaseView,
        global::VisualTree.IDockLayoutHost,
        global::WallInfrastructure.IPanelView,
        global::MeldaZa.Products.Wall.Views.Definitions.IDefinitionView,
        global::GridSizing.IColumnSizing
    {
        public GridLinesEditorView()
        {
            InitializeComponent();

            // The handler reads ColumnGrid, which InitializeComponent creates.
            SizeChanged += GridLinesEditorView_SizeChanged;
        }

        public global::MeldaZa.CoreAssets.GUI.DesktopControls.Grid.BaseGridControl DefinitionGrid => ColumnGrid;

        private void GridLinesEditorView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DefinitionGrid.InvalidateScrollbarsAsync();
        }

        private void ColumnGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (((ScrollViewer)e.OriginalSource).VerticalScrollBarVisibility == ScrollBarVisibility.Auto)
            {
                // A one-star width gives the last column all the leftover horizontal space.
                DefinitionGrid.Columns[DefinitionGrid.Columns.Count - 1].Width = new global::Telerik.Windows.Controls.GridViewLength(1d, global::Telerik.Windows.Controls.GridViewLengthUnitType.Star);
            }
        }
    }
}
