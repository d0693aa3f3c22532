using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.Options.App;
using MeldaZa.CoreAssets.Wall.Core.Core;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.CoreAssets.Wall.Core.Core.Results;
using MeldaZa.CoreAssets.Wall.Core.Drawing;
using Telerik.Windows.Controls;
using static MeldaZa.CoreAssets.Wall.Core.Core.App.WallBaseViewModel;

namespace MeldaZa.Products.Wall.Editor.Execute.SolverProcessingWindow
{
    /// <summary>
    /// Interaction logic for SolverProcessingWindowView.xaml
    /// </summary>
    public partial class SolverProcessingWindowView : WallBaseWindow
    {
        public SolverProcessingWindowView()
        {
            InitializeComponent();
            
            // Runs after InitializeComponent so these settings replace any values the XAML sets
            // for the same properties.
            Setup();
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
