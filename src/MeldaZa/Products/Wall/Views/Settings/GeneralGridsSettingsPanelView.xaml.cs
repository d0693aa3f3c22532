using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using Wall.SettingsPanels;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Settings
{
    /// <summary>
    /// The grid labels page of the settings window.
    /// </summary>
    internal sealed partial class GeneralGridsSettingsPanelView : BaseView, IDockLayoutHost, IPanelView, GridsSettingsData
    {
        public GeneralGridsSettingsPanelView()
        {
            InitializeComponent();
        }
    }
}
