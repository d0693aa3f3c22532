using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Wall.Core.Core;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Execute.SolverProcessingWindow
{
    /// <summary>
    /// Interaction logic for SolverProcessingWindowView.xaml
    /// </summary>
    public partial class SolverProcessingWindowView : WallBaseWindow, WallAnalysis.Presentation.ISolverProcessingWindowView, VisualTree.IDockLayoutHost
    {
        public event System.EventHandler<System.Windows.Controls.ValidationErrorEventArgs> BindingValidationOccurred;

        /// <summary>Whether the title bar offers maximising.</summary>
        public bool CanMaximize { get; set; } = true;

        /// <summary>Whether the title bar offers minimising.</summary>
        public bool CanMinimize { get; set; } = true;

        /// <summary>Whether Escape closes the window.</summary>
        public bool CloseWithEscape { get; set; } = true;

        public SolverProcessingWindowView()
        {
            InitializeComponent();
            
            // Runs after InitializeComponent so these settings replace any values the XAML sets
            // for the same properties.
            Setup();
        }

        /// <summary>
        /// Closing only collapses the window: the view is built once, so the next analysis shows it
        /// again (StartAnalysis skips a Hidden window, not a Collapsed one). The title bar's X during
        /// a run goes through the view model's closing button, which cancels the solve first (its
        /// own Close, made while this closing runs, throws and is ignored there).
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            var viewModel = DataContext as WallAnalysis.Presentation.AnalysisProgressViewModel;
            if (viewModel != null && !viewModel.ProcessingCompleted)
                viewModel.HandleCloseButtonCommand.Execute(null);
            Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Keeps the dialog at its fixed size and centred, with no maximise, minimise, resize or
        /// closing by Escape.
        /// </summary>
        private void Setup()
        {
            CanMaximize = false;
            CanMinimize = false;
            CloseWithEscape = false;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
        }
    }
}
