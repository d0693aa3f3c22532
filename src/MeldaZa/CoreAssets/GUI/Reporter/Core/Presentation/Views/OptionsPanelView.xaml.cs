using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views
{
    /// <summary>The print options of the report viewer: printer, paper and orientation.</summary>
    public partial class OptionsPanelView : UserControl
    {
        public OptionsPanelView()
        {
            InitializeComponent();
        }

        /// <summary>The print options shown; set for each model's unit system.</summary>
        public InitialPrintOptions PrintOptions { get; private set; }

        public void InitializePrintOptions(InitialPrintOptions printOptions)
        {
            PrintOptions = printOptions;
            ((FrameworkElement)FindName("PrintOptionsPanel")).DataContext = printOptions;
        }
    }
}
