using System.Windows;
using MeldaZa.CoreAssets.GUI.Framework;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views
{
    /// <summary>The print / export dialog of one view.</summary>
    public partial class GraphicalReporterWindow : Window, IView
    {
        public GraphicalReporterWindow()
        {
            InitializeComponent();
        }

        public IViewModel ViewModel { get; private set; }

        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
        }

        /// <summary>Closing only hides the window, so it can be shown again.</summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }
    }
}
