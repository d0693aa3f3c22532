using System.Windows;
using WallInfrastructure;

namespace PromptViews
{
    /// <summary>
    /// The modal window of a numeric input prompt.
    /// </summary>
    internal interface IPromptView : IPanelView
    {
        void SetOwner(Window owner);

        /// <summary>
        /// Shows the window modally; returns when it is closed.
        /// </summary>
        void ShowView();

        void CloseView();
    }
}
