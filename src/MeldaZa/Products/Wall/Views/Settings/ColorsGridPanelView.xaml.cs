using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using Wall.SettingsPanels;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Settings
{
    /// <summary>
    /// The grid line colours page of the settings window.
    /// </summary>
    internal sealed partial class ColorsGridPanelView : BaseView, IDockLayoutHost, IPanelView, GridLinesSettingsItem
    {
        public ColorsGridPanelView()
        {
            InitializeComponent();
        }
    }
}
