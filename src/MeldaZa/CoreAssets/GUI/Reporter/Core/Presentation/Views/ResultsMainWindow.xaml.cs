using System.Windows;
using App.WallReports;
using MeldaZa.CoreAssets.GUI.Framework;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views
{
    /// <summary>
    /// The results tables window: the tree of tables on the left, the chosen table on the right.
    /// </summary>
    public partial class ResultsMainWindow : Window, IResultsModel
    {
        public ResultsMainWindow()
        {
            InitializeComponent();
        }

        /// <summary>Raised when a table is chosen in the tree.</summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedTableChanged;

        public IViewModel ViewModel { get; private set; }

        /// <summary>Closing only hides the window, so it can be shown again.</summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }

        public Size MainContentGridSize
        {
            get
            {
                var grid = (FrameworkElement)FindName("MainContentGrid");
                return new Size(grid.ActualWidth, grid.ActualHeight);
            }
        }

        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
        }

        public void BringToFront()
        {
            if (WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            Activate();
        }

        private void ExplorerTree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            SelectedTableChanged?.Invoke(this, e);
        }
    }
}
