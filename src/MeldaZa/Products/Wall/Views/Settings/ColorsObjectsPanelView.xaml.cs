using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using Wall.SettingsPanels;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Settings
{
    /// <summary>
    /// The object colours page of the settings window.
    /// </summary>
    internal sealed partial class ColorsObjectsPanelView : BaseView, IDockLayoutHost, IPanelView, ObjectsSettingsItem
    {
        public ColorsObjectsPanelView()
        {
            InitializeComponent();
        }
    }
}
