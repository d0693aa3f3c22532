namespace MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor
{
    /// <summary>
    /// The model editor control that drawing results are shown in.
    /// </summary>
    public interface IModelEditorControl
    {
    }
}
