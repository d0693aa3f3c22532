#pragma warning disable SA1402 // File may only contain a single type

using JetBrains.Annotations;

using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.DockExplorer;

/// <summary>
/// Interaction logic for DockExplorerWindow.xaml.
/// </summary>
public sealed partial class DockExplorerWindow
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DockExplorerWindow"/> class.
    /// </summary>
    /// <param name="dockExploreController">The dock explorer controller.</param>
    public DockExplorerWindow([NotNull] IDockExplorerViewModel dockExploreController)
    {
        // InitializeComponent must run first so the named controls exist before bindings resolve
        // against the view model.
        this.InitializeComponent();
        // The view model becomes the binding source for the whole window, including the tool name
        // header and the floating tabs list.
        this.DataContext = dockExploreController;
    }
}
