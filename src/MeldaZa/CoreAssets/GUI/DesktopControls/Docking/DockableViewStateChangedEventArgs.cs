using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Docking
{
    /// <summary>
    /// EventArgs subclass used to provide access to the newly active dockable view controller.
    /// </summary>
    public sealed class DockableViewStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Arguments are stored as given without null checks; both properties are set only here, so
        /// handlers see fixed values.
        /// </summary>
        public DockableViewStateChangedEventArgs(IDockableViewController dockableViewController, IDockableView dockableView)
        {
            DockableView = dockableView;
            DockableViewController = dockableViewController;
        }

        public IDockableView DockableView { get; private set; }
        public IDockableViewController DockableViewController { get; private set; }
    }
}
