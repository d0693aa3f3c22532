using System;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Printing.Presentation;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views
{
    /// <summary>The print options of the report viewer: printer, paper and orientation.</summary>
    public partial class OptionsPanelView : UserControl
    {
        public OptionsPanelView()
        {
            InitializeComponent();
        }

        /// <summary>The printer, paper or orientation was changed in the panel.</summary>
        public event EventHandler PageSetupChanged;

        /// <summary>The print options chosen in the panel; set again for each model's unit system.</summary>
        public PrintOptionsViewModel PrintOptions { get; private set; }

        public void InitializePrintOptions(InitialPrintOptions printOptions)
        {
            // The options bring the dialog service of the print dialogs; the panel reads no report
            // settings, fonts or log.
            PrintOptions = new PrintOptionsViewModel(null, null, null, printOptions.DialogService);
            PrintOptions.Load(printOptions);
            PrintOptions.PropertyChanged += (sender, e) => PageSetupChanged?.Invoke(this, EventArgs.Empty);
            ((FrameworkElement)FindName("PrintOptionsPanel")).DataContext = PrintOptions;
        }
    }
}
