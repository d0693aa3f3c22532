using System.Windows.Input;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor
{
    /// <summary>
    /// Sinle or combined KeyGestuce extension method provider.
    /// </summary>
    public static class KeyGestueExtensions
    {
        #region Public Extensions

        /// <summary>
        /// Wraps one gesture in a collection, for APIs that take gestures as a collection.
        /// </summary>
        public static InputGestureCollection AsCollection(this KeyGesture gesture) => new InputGestureCollection { gesture };

        #endregion Public Extensions
    }
}
