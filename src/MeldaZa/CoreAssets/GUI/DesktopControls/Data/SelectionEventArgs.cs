using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Event data of a tree control's selection events.
    /// </summary>
    public sealed class SelectionEventArgs : EventArgs
    {
    }
}
