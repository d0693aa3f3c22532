using System.Windows.Input;

namespace PanelNavigation
{
    /// <summary>A panel whose tree can be moved through with the arrow keys from outside it.</summary>
    internal interface INavigationKeyHandler
    {
        /// <summary>Handles an arrow key; true when the panel took it.</summary>
        bool HandleNavigationKeyDown(KeyEventArgs keyEventArgs);
    }
}
