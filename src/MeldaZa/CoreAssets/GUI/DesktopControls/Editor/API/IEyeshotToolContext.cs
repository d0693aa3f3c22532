namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.API
{
    /// <summary>
    /// Interface of Eyeshot context for the tool used to draw figures.
    /// </summary>
    public interface IEyeshotToolContext
    {
        /// <summary>
        /// Read-only, so tools reach the editor through this context but cannot replace it.
        /// </summary>
        EyeshotEditor Editor { get; }
    }
}
