using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Docking
{
    /// <summary>
    /// EventArgs subclass used to provide the new active state of a dockable view.
    /// </summary>
    public sealed class DockableViewIsActiveChangedEventArgs : EventArgs
    {
        public bool IsActive { get; private set; }

        /// <summary>
        /// The value is fixed at construction and holds only the new state.
        /// </summary>
        public DockableViewIsActiveChangedEventArgs(bool isActive)
        {
            IsActive = isActive;
        }
    }
}
