/*
 * Draws model data into a 2D view, either polygon sets or circles sharing one fill brush, with
 * each draw call also receiving a model bounds rectangle; Clear empties the view.
 */
using System.Collections.Generic;
using System.Windows.Media;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.Products.Wall.Editor.Plates.Tools;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Visualization2D;

public interface IVisualization2DControl
{
	void Clear();

	void Draw(IEnumerable<PolygonsDrawingData> polygons, Rect modelBounds);

	void Draw(IList<CircleData> circles, Rect modelBounds, Brush fill);
}
