/*
 * Holds the drawing values for the editor views: stacking offsets, symbol scales, font names,
 * colors and line widths. The fields are static readonly rather than const, so several of them are
 * copies of earlier fields made during type initialization. The offsets rise in a fixed order that
 * the documented ceilings rely on.
 */
using System.Drawing;

namespace Palettes
{
    internal static class DrawingConstants
    {
        /// <summary>
        /// Epsilon (0.0001) is below the smallest nonzero offset in this table, LineOffsetSmall
        /// (0.00022).
        /// </summary>
        public static readonly double ZeroValue = 0;
        public static readonly double Epsilon = 0.0001;
        /// <summary>
        /// OutlineOffset, ActualZOffset and GridLinesElevation copy this value during type
        /// initialization. Static initializers run in textual order, so this field must stay
        /// declared above them or they would read 0.
        /// </summary>
        public static readonly double LineOffsetSmall = 0.00022;
        /// <summary>
        /// DiagramsElevation (as float) and StiffenerDiagramsElevation copy this value, which
        /// places them above the 0.00022 outline level.
        /// </summary>
        public static readonly double LineOffsetMedium = 0.0004;
        /// <summary>
        /// The offsets rise in this order: 0.00022, 0.0004, 0.002 here, 0.003 and 0.0035 for
        /// labels, 0.0039 for dimensions, then 0.004 to 0.00404 for nodes.
        /// ZOffsetModifier_Shape_Max and LineLoadVisualOrder copy this value, so it must be
        /// declared before them.
        /// </summary>
        public static readonly double ArrowOffset = 0.002;
        /// <summary>
        /// Ceiling of the plate and opening stacking offsets: shapes stay under the load arrows.
        /// </summary>
        public static readonly double ZOffsetModifier_Shape_Max = ArrowOffset;
        /// <summary>
        /// MaximumAnnotationZOffset copies this value, so raising it also raises the annotation
        /// ceiling. Moving this field below that one would leave the ceiling at 0.
        /// </summary>
        public static readonly double LabelOffsetSmall = 0.003;
        /// <summary>
        /// Ceiling of the load annotation offsets: annotations stay under the labels.
        /// </summary>
        public static readonly double MaximumAnnotationZOffset = LabelOffsetSmall;
        public static readonly double LabelOffsetLarge = 0.0035;
        public static readonly double DimensionOffset = 0.0039;
        public static readonly double NodeOffset = 0.004;
        /// <summary>
        /// The three node levels are 0.00002 apart (0.004, 0.00402, 0.00404), which is the tightest
        /// spacing in the table and finer than Epsilon.
        /// </summary>
        public static readonly double NodeOffsetLarge = 0.00402;
        public static readonly double NodeOffsetExtraLarge = 0.00404;
        public static readonly double SupportScale = 0.005;
        public static readonly double SpringScale = 0.005;
        /// <summary>
        /// PointLoadScale copies this value. SupportScale, SpringScale and ArrowScale hold the same
        /// 0.005 separately, so changing one does not move the others.
        /// </summary>
        public static readonly double LoadScale = 0.005;
        public static readonly double ArrowScale = 0.005;
        public static readonly double SymbolSize = 0.03;
        /// <summary>
        /// ExtrusionOffset and ExtrusionDepth share 0.00035, which lies between LineOffsetSmall
        /// (0.00022) and LineOffsetMedium (0.0004).
        /// </summary>
        public static readonly double ExtrusionOffset = 0.00035;
        public static readonly double DimensionSize = 0.05;
        public static readonly double ExtrusionDepth = 0.00035;
        /// <summary>
        /// TextOffset and TextOffsetSmall are both 0.016 and TextSpacing is 0.020; each is an
        /// independent field.
        /// </summary>
        public static readonly double TextOffset = 0.016;
        public static readonly double TextOffsetSmall = 0.016;
        public static readonly double TextSpacing = 0.020;
        public static readonly double StiffenerSupportOffset = 0.04;
        /// <summary>
        /// Heights of the analysis views: outlines and contour lines with the small line offset,
        /// result grid lines likewise, and diagrams above them at the medium line offset.
        /// </summary>
        public static readonly double OutlineOffset = LineOffsetSmall;
        public static readonly double ActualZOffset = LineOffsetSmall;
        public static readonly double GridLinesElevation = LineOffsetSmall;
        /// <summary>
        /// The float cast stores the nearest single-precision value to 0.0004, so this field is not
        /// bit-equal to StiffenerDiagramsElevation.
        /// </summary>
        public static readonly float DiagramsElevation = (float)LineOffsetMedium;
        public static readonly double StiffenerDiagramsElevation = LineOffsetMedium;

        /// <summary>
        /// DefaultDisplayFontName copies this name, while MonospaceFontName and LabelFontName are
        /// set separately.
        /// </summary>
        public static readonly string DefaultFontName = "Segoe UI";
        /// <summary>
        /// Font of the labels drawn over the model (node, load and restraint labels).
        /// </summary>
        public static readonly string DefaultDisplayFontName = DefaultFontName;
        /// <summary>
        /// Drawing order of the line load arrows: with the other load arrows.
        /// </summary>
        public static readonly double LineLoadVisualOrder = ArrowOffset;
        /// <summary>
        /// Drawing order of the point load symbols: with the supports.
        /// </summary>
        public static readonly double PointLoadScale = LoadScale;
        public static readonly string MonospaceFontName = "Courier New";
        public static readonly string LabelFontName = "Verdana";

        public static readonly Color TextColor = Color.Black;
        /// <summary>
        /// One opaque green (alpha 255) is used for supports, springs, nodes and restraints, each
        /// in its own field.
        /// </summary>
        public static readonly Color SupportColor = Color.FromArgb(255, 46, 170, 51);
        public static readonly Color SupportColorAlt = Color.FromArgb(255, 46, 170, 51);
        public static readonly Color SpringColor = Color.FromArgb(255, 46, 170, 51);
        /// <summary>
        /// Alpha 150 of 255 makes these fills partly transparent, so what lies under them stays
        /// visible.
        /// </summary>
        public static readonly Color HighlightFillColor = Color.FromArgb(150, 247, 247, 247);
        public static readonly Color HighlightFillColorAlt = Color.FromArgb(150, 247, 247, 247);
        public static readonly Color SelectionFillColor = Color.FromArgb(150, 247, 247, 247);
        // Dashed outline of the rectangle (window) selection.
        public static readonly Color SelectionBorderColor = Color.Black;
        public static readonly float SelectionLineWidth = 1f;
        public static readonly Color PlateColor = Color.FromArgb(255, 171, 206, 130);
        public static readonly Color PlateColorAlt = Color.FromArgb(255, 171, 206, 130);
        public static readonly Color StiffenerColor = Color.FromArgb(255, 171, 206, 130);
        public static readonly Color StiffenerColorAlt = Color.FromArgb(255, 171, 206, 130);

        /// <summary>
        /// The thick widths (1.5) and normal widths (1) each come in plain, Alt and outline
        /// variants that hold equal values.
        /// </summary>
        public static readonly float LineWidthThick = 1.5f;
        public static readonly float LineWidthThickAlt = 1.5f;
        public static readonly float OutlineWidthThick = 1.5f;
        public static readonly float LineWidth = 1f;
        public static readonly float LineWidthAlt = 1f;
        public static readonly float OutlineWidth = 1f;

        public static readonly Color LineColor = Color.Black;
        public static readonly Color LineColorAlt = Color.Black;
        public static readonly Color OutlineColor = Color.Black;
        public static readonly Color NodeColor = Color.FromArgb(255, 46, 170, 51);
        /// <summary>
        /// Selected nodes use opaque red, the same value as ErrorColor.
        /// </summary>
        public static readonly Color SelectedNodeColor = Color.FromArgb(255, 255, 0, 0);
        // Plate outlines drawn by the plate tools, by highlight mode.
        public static readonly Color NewColor = Color.FromArgb(255, 0, 120, 215);
        public static readonly Color SelectedColor = Color.FromArgb(255, 0, 0, 128);
        public static readonly Color HighlightedColor = Color.FromArgb(255, 255, 140, 0);
        public static readonly Color ErrorColor = Color.FromArgb(255, 255, 0, 0);
        public static readonly float HighlightedLineSize = 2f;
        public static readonly float ContourLineSize = 1f;
        public static readonly float NodeSize = 7f;
        public static readonly Color BackgroundColor = Color.White;
        public static readonly Color RestraintColor = Color.FromArgb(255, 46, 170, 51);
        public static readonly Color RestraintColorAlt = Color.FromArgb(255, 46, 170, 51);
        public static readonly Color DimensionColor = Color.Black;
        public static readonly Color GridColor = Color.FromArgb(255, 68, 68, 68);
        /// <summary>
        /// Alpha 127 makes the grid fill about half transparent, lighter than the alpha 150
        /// highlight fills.
        /// </summary>
        public static readonly Color GridFillColor = Color.FromArgb(127, 247, 247, 247);
        public static readonly float GridLineWidth = 1f;
        public static readonly Color GridLinePreviewColor = Color.FromArgb(255, 0, 120, 215);
        public static readonly float GridLinePreviewLineWidth = 2f;
        public static readonly Color DragLineColor = Color.FromArgb(255, 0, 120, 215);
        public static readonly Color AxisColorX = Color.Green; // all color codes are repeated to be simple to adjust
        public static readonly float AxisLineWidthX = 2f;
        public static readonly Color AxisColorY = Color.Green;
        public static readonly float AxisLineWidthY = 2f;
        /// <summary>
        /// The Z axis is black, while the X and Y axes share green.
        /// </summary>
        public static readonly Color AxisColorZ = Color.Black;
        public static readonly Color AxisFillColor = Color.FromArgb(255, 170, 205, 130);
        public static readonly Color AxisLabelColor = Color.FromArgb(255, 68, 68, 68);
        public static readonly float MarkerSize = 10f;
        public static readonly float MarkerSizeAlt = 10f;
        public static readonly Color MarkerColor = Color.Black;
        public static readonly Color GuideColor = Color.FromArgb(255, 192, 192, 192);
        /// <summary>
        /// Black at alpha 90 of 255, fainter than the solid gray GuideColor.
        /// </summary>
        public static readonly Color GuideColorAlpha = Color.FromArgb(90, Color.Black);
        public static readonly Color ShadowColor = Color.FromArgb((int)(255 * 0.6), Color.Black); //153
        public static readonly Color SelectionColor = Color.FromArgb((int)(255 * 0.6), Color.White); //153
        public static readonly Color HoverColor = Color.FromArgb(255, 170, 170, 170);
        public static readonly float HoverLineWidth = 1f;
        public static readonly double ViewCubeSize = 21.0;
        public static readonly double ViewCubeMargin = 8.0;
        public static readonly Color ViewCubeColor = Color.FromArgb(255, 192, 192, 192);
        /// <summary>
        /// These arrow widths (0.001, 0.005) are far smaller than the 1 to 2 line widths above.
        /// </summary>
        public static readonly float ArrowLineWidth = 0.001f;
        public static readonly float ArrowTipWidth = 0.005f;
        public static readonly float ArrowHeadRatio = 0.09f;
        public static readonly double ArrowHeadLength = 0.7;
        public static readonly double ArrowHeadWidth = 4.5;
        /// <summary>
        /// Force, moment and reaction arrows each get their own color; NeutralColor is mid gray
        /// (128, 128, 128).
        /// </summary>
        public static readonly Color ForceColor = Color.FromArgb(255, 160, 226, 126);
        public static readonly Color MomentColor = Color.ForestGreen;
        public static readonly Color ReactionColor = Color.FromArgb(255, 32, 224, 255);
        public static readonly Color NeutralColor = Color.FromArgb(255, 128, 128, 128);
    }
}
