using System;
using System.ComponentModel;
using System.Windows;

namespace MeldaZa.CoreAssets.Wall.Core.Core.App
{
    /// <summary>
    /// Base of the program's windows: an owner can be set from a view model, and closing is
    /// announced as a navigation request that can be canceled.
    /// </summary>
    public class WallBaseWindow : Window
    {
        public event EventHandler<CancelEventArgs> NavigationRequested;

        /// <summary>
        /// Sets the owner window (ignored when null or this window itself).
        /// </summary>
        public void SetOwner(Window owner)
        {
            if (owner != null && !ReferenceEquals(owner, this))
            {
                Owner = owner;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            NavigationRequested?.Invoke(this, e);
        }
    }
}
