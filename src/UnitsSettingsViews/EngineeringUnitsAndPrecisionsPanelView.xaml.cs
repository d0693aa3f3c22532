using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall.ViewModels.Settings;
using VisualTree;
using WallInfrastructure;

namespace UnitsSettingsViews
{
    /// <summary>
    /// The units and precisions page of the settings window: the unit system, then each unit group
    /// with a unit and a precision per quantity.
    /// </summary>
    internal sealed partial class EngineeringUnitsAndPrecisionsPanelView : BaseView, IDockLayoutHost, IPanelView, UnitsPanelView
    {
        public EngineeringUnitsAndPrecisionsPanelView()
        {
            InitializeComponent();
        }
    }
}
