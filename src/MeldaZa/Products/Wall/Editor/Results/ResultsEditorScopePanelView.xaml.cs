/*
 * WPF code-behind for the results editor scope panel; its constructor only loads the view's
 * XAML-defined layout.
 */
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core.App;

namespace MeldaZa.Products.Wall.Editor.Results
{
    /// <summary>
    /// Interaction logic for ResultsEditorScopePanelView.xaml
    /// </summary>
    internal sealed partial class ResultsEditorScopePanelView : BaseView, VisualTree.IDockLayoutHost, WallInfrastructure.IPanelView, ResultsPanels.ResultsScope2
    {
        public ResultsEditorScopePanelView()
        {
            // Loads the XAML markup and connects its named elements, which stay unset until this
            // call returns.
            InitializeComponent();
        }
    }
}
