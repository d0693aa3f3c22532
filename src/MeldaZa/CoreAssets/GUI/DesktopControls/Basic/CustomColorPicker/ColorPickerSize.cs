/*
 * Chooses between the normal and minimal layouts of a color picker.
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic.CustomColorPicker {

    public enum ColorPickerSize {
        Normal,
        Minimal,
    }
}
