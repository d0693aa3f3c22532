/*
 * Draws overlay marks in screen coordinates through the editor's render context: the origin axes,
 * a text in a box, a two-column table of rows, and a line with end ticks showing a move. Both text
 * methods share DrawBox, which fills a rectangle that extends from its top-left corner toward
 * smaller Y and then outlines it. Each method sets the wireframe colour, and the line size where
 * it uses one, on the shared context before drawing, and leaves those settings in place
 * afterwards. TextRow carries the caption and value pairs that DrawTextColumns lays out.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Size = System.Drawing.Size;
using devDept.Geometry;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Screen-space drawing helpers of an editor's overlay (origin marker, tooltips, move indicator),
    /// drawn through the editor's render context.
    /// </summary>
    public sealed class DrawingHelper
    {
        /// <summary>
        /// Length, in screen units, of each origin arrow.
        /// </summary>
        private const int OriginMarkerSize = 20;

        private readonly EyeshotEditor editor;

        public DrawingHelper(EyeshotEditor editor)
        {
            this.editor = editor;
        }

        /// <summary>Draws the X and Y arrows of the world origin.</summary>
        public void DrawCoordinateOrigin()
        {
            // The world origin is mapped to the screen first, so the arrows keep a fixed on-screen
            // length whatever the zoom.
            var origin = editor.WorldToScreen(new Point3D());
            var context = editor.renderContext;
            context.SetColorWireframe(Color.Red);
            context.DrawLine(origin, new Point3D(origin.X + OriginMarkerSize, origin.Y));
            context.SetColorWireframe(Color.Green);
            context.DrawLine(origin, new Point3D(origin.X, origin.Y + OriginMarkerSize));
        }

        /// <summary>Draws a text in a filled, bordered box at a screen position.</summary>
        public void DrawTextInBorder(Point3D position, string text, ContentAlignment tooltipAlignment, Thickness padding,
            Color foreground, Color border, Color backgroundColor, Font font)
        {
            // Box size comes from the cached text texture; when none is returned, Size.Empty
            // leaves a box of padding only. For example, text of 60 by 14 with padding 4 on every
            // side gives a box of 68 by 22.
            var size = editor.TextTextureCache.GetOrCreate(editor, text, font, foreground, backgroundColor, tooltipAlignment, RotateFlipType.RotateNoneFlipNone)?.Size ?? Size.Empty;
            DrawBox(position, size.Width + padding.Left + padding.Right, size.Height + padding.Top + padding.Bottom, border, backgroundColor);
            editor.DrawTextExt((int)(position.X + padding.Left), (int)(position.Y - padding.Top), text, font, foreground, backgroundColor, tooltipAlignment);
        }

        /// <summary>Draws rows of a caption and a value in two columns inside a bordered box.</summary>
        public void DrawTextColumns(Point3D position, IList<TextRow> rows, Thickness padding, Color foreground, Color border,
            Color backgroundColor, Font font, int columnWidth)
        {
            int rowHeight = font.Height;
            // Two columns wide and one font height per row. For example, 3 rows at height 15 with
            // padding 2 at top and bottom give a height of 49.
            DrawBox(position, 2 * columnWidth + padding.Left + padding.Right, rows.Count * rowHeight + padding.Top + padding.Bottom, border, backgroundColor);
            foreach (var (row, index) in rows.Select((r, i) => (r, i)))
            {
                // Rows step toward smaller Y, matching DrawBox; with rowHeight 15, row 2 sits 30
                // below row 0.
                int y = (int)(position.Y - padding.Top) - index * rowHeight;
                editor.DrawTextExt((int)(position.X + padding.Left), y, row.Caption, font, foreground, backgroundColor, ContentAlignment.TopLeft);
                editor.DrawTextExt((int)(position.X + padding.Left) + columnWidth, y, row.Value, font, foreground, backgroundColor, ContentAlignment.TopLeft);
            }
        }

        /// <summary>Draws the line between two screen points with a tick of the given size at each end.</summary>
        public void DrawMoveIndicator(Point3D screenStart, Point3D screenEnd, Color color, double size, float lineWidth, float tickWidth)
        {
            var context = editor.renderContext;
            context.SetColorWireframe(color);
            context.SetLineSize(lineWidth);
            context.DrawLine(screenStart, screenEnd);
            // Ticks are always vertical, whatever the line's direction, and centred on each end:
            // size 10 reaches 5 above and 5 below.
            context.SetLineSize(tickWidth);
            context.DrawLine(new Point3D(screenStart.X, screenStart.Y - size / 2), new Point3D(screenStart.X, screenStart.Y + size / 2));
            context.DrawLine(new Point3D(screenEnd.X, screenEnd.Y - size / 2), new Point3D(screenEnd.X, screenEnd.Y + size / 2));
        }

        private void DrawBox(Point3D topLeft, double width, double height, Color border, Color background)
        {
            var context = editor.renderContext;
            context.SetColorWireframe(background);
            // The fill spans topLeft.Y - height to topLeft.Y, so the box hangs below its given
            // corner.
            context.DrawQuad(new RectangleF((float)topLeft.X, (float)(topLeft.Y - height), (float)width, (float)height));
            context.SetColorWireframe(border);
            // The fifth point repeats the corner so the strip closes the outline.
            context.DrawLineStrip(new[]
            {
                topLeft, new Point3D(topLeft.X + width, topLeft.Y), new Point3D(topLeft.X + width, topLeft.Y - height),
                new Point3D(topLeft.X, topLeft.Y - height), topLeft,
            });
        }
    }

    /// <summary>One row of a two-column tooltip: a caption and its value.</summary>
    public sealed class TextRow
    {
        public TextRow(string caption, string value)
        {
            Caption = caption;
            Value = value;
        }

        public string Caption { get; }

        public string Value { get; }
    }
}
