/*
 * Describes several text items drawn with one foreground, background, padding and font size; the
 * getters are read-only, and Update replaces items and style in one call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    public interface IMultiTextDrawingResult : IDrawingResult
    {
        Brush Foreground { get; }

        double FontSize { get; }

        IList<TextItem> Items { get; }

        Thickness Padding { get; }

        Brush Background { get; }

        void Update(IList<TextItem> items, Brush foreground, Brush background, Thickness padding, double newFontSize);
    }
}
