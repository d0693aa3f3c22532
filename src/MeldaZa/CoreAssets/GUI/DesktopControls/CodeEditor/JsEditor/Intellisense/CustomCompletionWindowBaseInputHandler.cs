/*
 * Keyboard handler stacked on the completion window's text area. It forwards preview key-down and
 * key-up to the window, so the completion list can consume keys before the editor sees them.
 * Detaching the handler also closes the window.
 */
using System.Windows;
using System.Windows.Input;
using ICSharpCode.AvalonEdit.Editing;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
sealed class CustomCompletionWindowBaseInputHandler : TextAreaStackedInputHandler
{
    #region constructor
    internal readonly CustomCompletionWindowBase Window;

    public CustomCompletionWindowBaseInputHandler(CustomCompletionWindowBase window) : base(window.TextArea)
    {
        this.Window = window;
    }

    /// <summary>
    /// Removing this handler ends the completion window; the IsClosing check skips a window already
    /// shutting down.
    /// </summary>
    public override void Detach()
    {
        base.Detach();
        if (!Window.IsClosing) {
            Window.Close();
        }
    }
    #endregion

    #region PreviewKeyDown/Up
    const Key KeyDeadCharProcessed = Key.DeadCharProcessed;

    public override void OnPreviewKeyDown(KeyEventArgs e)
    {
        // Keys already processed as dead characters are not forwarded and stay unhandled.
        if (e.Key == KeyDeadCharProcessed) return;
        // A fresh KeyEventArgs is raised on the window as a preview/bubbling pair. Its result
        // becomes Handled, so a key the window uses does not reach the editor.
        e.Handled = CustomCompletionWindowBase.RaiseEventPair(
            Window, UIElement.PreviewKeyDownEvent, UIElement.KeyDownEvent,
            new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key));
    }

    public override void OnPreviewKeyUp(KeyEventArgs e)
    {
        if (e.Key == KeyDeadCharProcessed) return;
        e.Handled = CustomCompletionWindowBase.RaiseEventPair(
            Window, UIElement.PreviewKeyUpEvent, UIElement.KeyUpEvent,
            new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key));
    }
    #endregion
}
}
