using devDept.Eyeshot;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor
{
    /// <summary>
    /// The model editor control: the Eyeshot workspace with the editor's tools, dynamic input and
    /// renderers (WallEditor is the application's one).
    /// </summary>
    public abstract class EyeshotEditor : Workspace
    {
        protected EyeshotEditor(bool flipPlane, bool enableHardwareAcceleration, bool showViewControls)
        {
        }
    }
}
