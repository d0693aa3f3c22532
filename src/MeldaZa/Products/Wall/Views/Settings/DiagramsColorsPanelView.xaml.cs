using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using Wall.SettingsPanels;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Settings
{
    /// <summary>
    /// The diagram colours page of the settings window.
    /// </summary>
    internal sealed partial class DiagramsColorsPanelView : BaseView, IDockLayoutHost, IPanelView, DiagramsSettingsItem
    {
        public DiagramsColorsPanelView()
        {
            InitializeComponent();
        }
    }
}
