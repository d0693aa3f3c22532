using System;
using System.ComponentModel;
using System.Windows;

namespace VisualTree
{
    /// <summary>
    /// A view shown in its own window (a tree dialog, the About window, the main window).
    /// </summary>
    public interface IDockableHost
    {
        /// <summary>
        /// Raised before the window navigates away (closes); setting Cancel keeps it open.
        /// </summary>
        event EventHandler<CancelEventArgs> NavigationRequested;

        void SetOwner(Window owner);

        void Show();

        void Close();
    }
}
