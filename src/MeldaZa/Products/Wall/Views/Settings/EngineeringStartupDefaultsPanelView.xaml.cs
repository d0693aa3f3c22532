using MeldaZa.CoreAssets.Wall.Core.Core.App;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Settings
{
    /// <summary>
    /// The startup defaults page of the settings window.
    /// </summary>
    internal sealed partial class EngineeringStartupDefaultsPanelView : BaseView, IDockLayoutHost, IPanelView, MeldaZa.Products.Wall.ViewModels.Settings.SettingsPanelView
    {
        public EngineeringStartupDefaultsPanelView()
        {
            InitializeComponent();
        }
    }
}
