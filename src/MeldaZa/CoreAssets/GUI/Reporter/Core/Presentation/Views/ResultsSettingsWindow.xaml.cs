using System.Windows;
using MeldaZa.CoreAssets.GUI.Framework;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views
{
    /// <summary>The settings of the results tables; the view model is the report settings.</summary>
    public partial class ResultsSettingsWindow : Window, IView
    {
        public ResultsSettingsWindow()
        {
            InitializeComponent();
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
