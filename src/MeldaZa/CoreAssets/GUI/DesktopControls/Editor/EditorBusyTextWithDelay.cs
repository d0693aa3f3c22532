using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor
{
    /// <summary>
    /// Shows a busy text on an editor only when the work takes longer than the delay; Cancel
    /// stops it from showing, or removes it when it is already shown.
    /// </summary>
    public sealed class EditorBusyTextWithDelay
    {
        private readonly EyeshotEditor editor;
        private readonly object sync = new object();
        private bool isCancelled;
        private bool isShown;

        public EditorBusyTextWithDelay(EyeshotEditor editor, string text, TimeSpan delay)
        {
            this.editor = editor;
            LayoutHelper.DelayOperation(delay, () =>
            {
                lock (sync)
                {
                    if (isCancelled || this.editor == null)
                        return;
                    isShown = true;
                }
                this.editor.BusyText = text;
                this.editor.Invalidate();
            });
        }

        public void Cancel()
        {
            lock (sync)
            {
                isCancelled = true;
                if (!isShown)
                    return;
                isShown = false;
            }
            LayoutHelper.BeginInvokeOnApplicationThread(() =>
            {
                editor.BusyText = null;
                editor.Invalidate();
            });
        }
    }
}
