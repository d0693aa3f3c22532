using System;
using System.Windows;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views
{
    /// <summary>The settings of the report viewer; the view model is the report settings.</summary>
    public partial class ReporterSettingsWindow : Window, IView
    {
        public ReporterSettingsWindow()
        {
            InitializeComponent();
            ((System.Windows.Controls.ComboBox)FindName("FontSizeComboBox")).ItemsSource = Enum.GetValues(typeof(ReportFontSizes));
        }

        public IViewModel ViewModel { get; private set; }

        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        /// <summary>Closing only hides the window, so it can be shown again.</summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
