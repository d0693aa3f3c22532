/*
 * Minimal dialog contract: a cancellable Closing event, a nullable dialog result, and Show.
 */
using System.ComponentModel;

namespace Gui.Dialogs
{
    internal interface IDialogWindow
    {
        event CancelEventHandler Closing;

        bool? DialogResult
        {
            get;
            set;
        }

        void Show();
    }
}
