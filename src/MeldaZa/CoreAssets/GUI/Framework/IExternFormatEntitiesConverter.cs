/*
 * Converts external-format geometry into drawing results, each overload taking a Z offset: lines
 * become multiline results, points become point results, and polylines, circles and ellipses
 * become polygon results.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.DataExchange.ExternFormat;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IExternFormatEntitiesConverter
{
	IMultilineDrawingResult Convert(
		IEnumerable<ILine> lines,
		double offsetZ);

	IPolygonsDrawingResult Convert(
		IEnumerable<ExternPolyline> polylines,
		double offsetZ);

	IPointsDrawingResult Convert(
		IEnumerable<IPoint> points,
		double offsetZ);

	IPolygonsDrawingResult Convert(
		IEnumerable<ExternCircle> circles,
		double offsetZ);

	IPolygonsDrawingResult Convert(
		IEnumerable<ExternEllipse> ellipses,
		double offsetZ);

	/// <summary>
	/// Unlike the other overloads, arcs yield a sequence of multiline results rather than a single
	/// result.
	/// </summary>
	IEnumerable<IMultilineDrawingResult> Convert(
		IEnumerable<ArcSegment> arcs,
		double offsetZ);
}
