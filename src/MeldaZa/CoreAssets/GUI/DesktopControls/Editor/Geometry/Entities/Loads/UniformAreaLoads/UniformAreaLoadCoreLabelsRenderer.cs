/*
 * Draws one text label for a uniform area load in screen space. The label is centered on the
 * shape's centroid when that centroid is known and inside the shape. Otherwise it is anchored
 * bottom-left at the polygon's leftmost vertex. The world position is projected to the screen and
 * then moved by the label offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using devDept.Geometry;

using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads
{
	public sealed class UniformAreaLoadCoreLabelsRenderer
	{
		private const double Epsilon = 0.0001;
		private readonly EyeshotEditor editor;
		private readonly Color labelColor;

		public UniformAreaLoadCoreLabelsRenderer(EyeshotEditor editor, Font font, Color labelColor)
		{
			this.editor = editor;
			CurrentFont = font;
			this.labelColor = labelColor;
		}

		public Font CurrentFont { get; }

		public void DrawLabels(CentroidInfo centroid, IEnumerable<Point> polygonPoints, string textToDisplay,
			double labelOffsetY)
		{
			var (textPosition, alignment) = GetTextPosition(centroid, polygonPoints);

			var screenPosition = editor.WorldToScreen(textPosition);
			// Offsets smaller than 0.0001 are ignored; larger ones move the label that many pixels
			// along screen Y.
			if (Math.Abs(labelOffsetY) > Epsilon)
			{
				screenPosition.Y -= labelOffsetY;
			}

			DrawLabel(textToDisplay, screenPosition, CurrentFont, alignment);
		}

		private void DrawLabel(string label, Point2D location, Font font, ContentAlignment alignment)
		{
			editor.DrawTextExt((int)location.X, (int)location.Y, label, font, labelColor, Color.Transparent, alignment,
				RotateFlipType.Rotate180FlipX);
		}

		private (Point3D textPosition, ContentAlignment alignment) GetTextPosition(CentroidInfo centroid,
			IEnumerable<Point> polygonPoints)
		{
			var alignment = ContentAlignment.MiddleCenter;
			Point position = default;
			// A null centroid info, a missing centroid, or a centroid outside the shape all fall
			// through to the vertex fallback.
			if (centroid?.Centroid is { } centroidPosition && centroid.IsCentroidInsideShape)
			{
				position = centroidPosition;
			}
			else
			{
				var shape = new List<Point>();
				shape.AddRange(polygonPoints);
				if (shape.Any())
				{
					// Picks the leftmost vertex, taking the lowest Y on ties: from (2,1), (0,3)
					// and (0,1) it picks (0,1). With no points, the default Point is used, still
					// with bottom-left alignment.
					position = shape.OrderBy(p => p.X).ThenBy(p => p.Y).First();
				}

				alignment = ContentAlignment.BottomLeft;
			}

			return (Converter.ConvertD3D(position), alignment);
		}
	}
}
