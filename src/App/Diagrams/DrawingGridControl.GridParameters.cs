/*
 * Holds the drawing grid's settings as a mutable set of properties nested in DrawingGridControl.
 * Each property reads and writes its backing field without any check, so any value is stored as
 * given, including zero or negative spacing.
 */
using System.Windows.Media;

namespace App.Diagrams
{
    internal sealed partial class DrawingGridControl
    {
        public sealed class GridParameters
        {
            /// <summary>
            /// SpacingX starts at half of SpacingY (5.0 against 10.0), so a fresh grid has cells
            /// twice as tall as they are wide.
            /// </summary>
            private double _spacingX = 5.0;
            private double _spacingY = 10.0;
            private float _lineWidth = 1.0f;
            /// <summary>
            /// Both colors start with alpha 200 of 255, so the lines begin partly transparent.
            /// </summary>
            private Color _lineColor = Color.FromArgb(200, 141, 179, 227);
            private Color _mainLineColor = Color.FromArgb(200, 37, 64, 97);
            private double _size = 500;
            private double _defaultSize = 500;
            private int _mainLineEvery = 5;

            /// <summary>
            /// Enabled has no backing field and starts false, so a new parameter set is switched
            /// off until set.
            /// </summary>
            public bool Enabled { get; set; }
            public double SpacingX { get => _spacingX; set => _spacingX = value; }
            public double SpacingY { get => _spacingY; set => _spacingY = value; }
            public float LineWidth { get => _lineWidth; set => _lineWidth = value; }
            public Color LineColor { get => _lineColor; set => _lineColor = value; }
            public Color MainLineColor { get => _mainLineColor; set => _mainLineColor = value; }
            public double Size { get => _size; set => _size = value; }
            public double DefaultSize { get => _defaultSize; set => _defaultSize = value; }
            public int MainLineEvery { get => _mainLineEvery; set => _mainLineEvery = value; }
        }
    }
}
