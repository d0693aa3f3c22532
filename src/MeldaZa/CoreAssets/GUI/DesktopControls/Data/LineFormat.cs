using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    /// <summary>
    /// Colour and thickness of a drawn line.
    /// </summary>
    public sealed class LineFormat
    {
        public Color Color { get; set; }

        public double Thickness { get; set; }
    }
}
