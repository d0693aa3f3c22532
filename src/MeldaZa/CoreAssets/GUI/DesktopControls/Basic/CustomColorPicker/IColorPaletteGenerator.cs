/*
 * Supplies a color picker with two color sequences: base colors and a fuller palette.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Basic.CustomColorPicker
{
    internal interface IColorPaletteGenerator
    {
        IEnumerable<Color> GenerateBaseColors();
        IEnumerable<Color> GeneratePaletteOfColors();
    }
}
