using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using Wall.SettingsPanels;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Settings
{
    /// <summary>
    /// The general view options page of the settings window.
    /// </summary>
    internal sealed partial class GeneralOptionsPanelView : BaseView, IDockLayoutHost, IPanelView, GeneralViewSettingsData
    {
        public GeneralOptionsPanelView()
        {
            InitializeComponent();
        }
    }
}
