using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor
{
    /// <summary>
    /// A button of the editor's viewport toolbar was clicked.
    /// </summary>
    public sealed class ToolbarButtonClickEventArgs : EventArgs
    {
    }
}
