using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MeldaZa.CoreAssets.GUI.Framework;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Navigation;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Presentation.Views
{
    /// <summary>
    /// The report viewer window: the content tree with the print options on the left, the report
    /// preview on the right.
    /// </summary>
    public partial class ReporterMainWindow : Window, IView
    {
        public ReporterMainWindow()
        {
            InitializeComponent();
            ((ComboBox)FindName("FormatComboBox")).ItemsSource = new[] { ReportFileFormat.Pdf, ReportFileFormat.Word, ReportFileFormat.Text, ReportFileFormat.Excel, ReportFileFormat.Csv };
        }

        public IViewModel ViewModel { get; private set; }

        /// <summary>The preview of the Word and PDF reports.</summary>
        public Telerik.Windows.Controls.RadPdfViewer WordAndPdfViewer => (Telerik.Windows.Controls.RadPdfViewer)FindName("WordAndPdfViewerControl");

        /// <summary>The preview of the text report.</summary>
        public Telerik.Windows.Controls.RadPdfViewer TextViewer => (Telerik.Windows.Controls.RadPdfViewer)FindName("TextViewerControl");

        /// <summary>Closing only hides the window, so it can be shown again.</summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            e.Cancel = true;
            Hide();
        }

        public void SetViewModel(IViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
        }

        public double GetExplorerScrollPosition()
        {
            return ((ScrollViewer)FindName("ExplorerScrollViewer")).VerticalOffset;
        }

        public void ScrollToTreeViewOffset(double offset)
        {
            ((ScrollViewer)FindName("ExplorerScrollViewer")).ScrollToVerticalOffset(offset);
        }

        /// <summary>Shows the node with the path (names separated by '/'), expanding the nodes above it.</summary>
        public void ScrollToTreeViewPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return;

            ItemsControl container = (TreeView)FindName("ExplorerTree");
            TreeViewItem item = null;
            foreach (string name in path.Split('/'))
            {
                var option = container.Items.OfType<ReportContentVisibilityOption>().FirstOrDefault(o => o.Name == name);
                if (option == null)
                    return;
                option.IsExpanded = true;
                container.UpdateLayout();
                item = container.ItemContainerGenerator.ContainerFromItem(option) as TreeViewItem;
                if (item == null)
                    return;
                container = item;
            }
            item?.BringIntoView();
        }
    }
}
