/*
 * Renders the coordinate-system icon through the library base class, but rebuilds its four labels
 * with one cached font and black text. The labels are also rescaled to the display scaling level.
 * Every constructor forwards to a base constructor. The only behaviour added here is the
 * `CreateLabels` override, which the base class calls with the label positions and texts it has
 * computed.
 */
using System.Drawing;
using devDept.Eyeshot;
using devDept.Eyeshot.Labels;
using devDept.Geometry;
using devDept.Graphics;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    internal sealed class CustomCoordinateSystemIcon : CoordinateSystemIcon
    {
        public CustomCoordinateSystemIcon() : base() { }

        /// <summary>
        /// Unlike the overload below, this one fixes the icon size at 37 and uses an identity
        /// transformation.
        /// </summary>
        public CustomCoordinateSystemIcon(Color labelColor, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position) : base(labelColor, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, 37, new Identity()) { }

        public CustomCoordinateSystemIcon(Color labelColor, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, Transformation transformation) : base(labelColor, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, size, transformation) { }

        public CustomCoordinateSystemIcon(Font labelFont, Color labelColorName, Color labelColorX, Color labelColorY, Color labelColorZ, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, Transformation transformation, bool lighting) : base(labelFont, labelColorName, labelColorX, labelColorY, labelColorZ, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, size, transformation, lighting) { }

        public CustomCoordinateSystemIcon(Color labelColorName, Color labelColorX, Color labelColorY, Color labelColorZ, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, Transformation transformation, bool lighting) : base(labelColorName, labelColorX, labelColorY, labelColorZ, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, size, transformation, lighting) { }

        public CustomCoordinateSystemIcon(Color labelColorName, Color labelColorX, Color labelColorY, Color labelColorZ, Color arrowColorX, Color arrowColorY, Color arrowColorZ, string labelOrigin, string labelAxisX, string labelAxisY, string labelAxisZ, bool visible, coordinateSystemPositionType position, int size, bool lighting) : base(labelColorName, labelColorX, labelColorY, labelColorZ, arrowColorX, arrowColorY, arrowColorZ, labelOrigin, labelAxisX, labelAxisY, labelAxisZ, visible, position, size, lighting) { }

        public CustomCoordinateSystemIcon(CoordinateSystemIcon other) : base(other) { }

        /// <summary>
        /// Replaces all four labels on each call. The previous labels are disposed first, so
        /// repeated calls do not leave old label resources behind. The null-conditional calls cover
        /// the first call, when no labels exist yet.
        /// </summary>
        protected override void CreateLabels(RenderContextBase renderContext, Point3D posLabelAxisX, string textAxisX, Point3D posLabelAxisY, string textAxisY, Point3D posLabelAxisZ, string textAxisZ, Point3D posLabelOrigin, string textOrigin, Viewport viewport, ContentAlignment originNameAlignment = ContentAlignment.BottomLeft)
        {
            ((Label)osLabelAxisX)?.Dispose();
            ((Label)osLabelAxisY)?.Dispose();
            ((Label)osLabelAxisZ)?.Dispose();
            ((Label)osLabelOrigin)?.Dispose();

            // Every label gets this one cached Segoe UI size-10 font and black text. The label
            // color and font values given to the constructors are not used by these four labels.
            var font = FontsCache.GetOrCreate("Segoe UI", 10);
            var color = Color.Black;

            // Runs before the new `TextOnly` labels are assigned, so it still sees the labels just
            // disposed.
            UpdateLabelFont(this);
            osLabelAxisX = new TextOnly(posLabelAxisX, textAxisX, font, color);
            osLabelAxisY = new TextOnly(posLabelAxisY, textAxisY, font, color);
            osLabelAxisZ = new TextOnly(posLabelAxisZ, textAxisZ, font, color);
            osLabelOrigin = new TextOnly(posLabelOrigin, textOrigin, font, color);

            // Inverse of the scaling level's height: a height of 2 gives 0.5, so labels are
            // regenerated at half size. The origin label is regenerated first, then the three axis
            // labels.
            float sizeScale = 1f / UtilityEx.GetScalingLevel().Height;
            ((Label)osLabelOrigin).Regen(renderContext, sizeScale);
            ((Label)osLabelAxisX).Regen(renderContext, sizeScale);
            ((Label)osLabelAxisY).Regen(renderContext, sizeScale);
            ((Label)osLabelAxisZ).Regen(renderContext, sizeScale);
        }
    }
}
