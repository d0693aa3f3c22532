/*
 * Code-behind of the general reports settings panel view; the constructor only loads its
 * XAML-defined content.
 */
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using Wall.SettingsPanels;

namespace SettingsViews
{
    internal sealed partial class GeneralReportsPanelView : BaseView, VisualTree.IDockLayoutHost, ReporterSettingsData
    {
        public GeneralReportsPanelView()
        {
            InitializeComponent();
        }
    }
}
