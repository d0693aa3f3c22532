/*
 * Builds 2D outline and separator polylines for an analytical model laid on a rectangular grid of
 * mesh elements. BuildOutlines first collects, for each shape, every grid edge where a cell's
 * shape differs from its left or lower neighbour, and merges those segments into polylines for
 * model.Outlines. It then walks each grid column and row, adding polylines to model.InnerLines
 * along cell edges that have a shape on either side. Finally it joins the top and right edges of
 * the last element found in each column and row. A cancellation check runs once per cell in every
 * grid loop.
 */
using devDept.Geometry;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeshGeneration;
using Runtime.Utilities;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Implementation;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
	/// <summary>
	/// Contains methods for extracting model outlines.
	/// </summary>
	public sealed class ModelOutlineHelper
	{
		public ModelOutlineHelper(CancellationChecker cancellationToken) => cancellationChecker = cancellationToken;

		public void BuildOutlines(AnalyticalModel model, IList<ShapeGeometry> shapes)
		{
			// The two calls write to different collections, Outlines and InnerLines, and share
			// nothing beyond the model's grid.
			DrawOutlines(model, shapes);
			DrawSeparators(model);
		}

		/// <summary>
		/// Detect and draw row separator lines using the given row meshes.
		/// </summary>
		void DrawRowSeparators(AnalyticalModel model, List<MeshElement> elements)
		{
			MeshElement meshElement = null;
			var points = new List<Point3D>();

			// The loop runs to elements.Count inclusive; ElementAtOrDefault gives null for that
			// extra index, which acts as a sentinel that closes any open run.
			for (int i = 0; i <= elements.Count; i++)
			{
				MeshElement item = elements.ElementAtOrDefault(i);

				if (item?.ModelShape != null)
				{
					// A change of Column between consecutive entries ends the current run, capping
					// it with the previous element's top-right joint. For example, entries in
					// columns 3, 3, 5 give one line for the first two and start a new one at the
					// third.
					if (meshElement != null && item.Column != meshElement.Column)
					{
						points.Add(meshElement.TopRightJoint.Location3D);
						AddInnerLine(model, points);
					}

					// points is empty only at the start of a run, because AddInnerLine clears it,
					// so each run begins at the first item's bottom-right corner.
					if (!points.Any())
					{
						points.Add(item.BottomRightJoint.Location3D);
					}

					points.Add(item.TopRightJoint.Location3D);
					meshElement = item;
				}
				else if (meshElement != null)
				{
					points.Add(meshElement.TopRightJoint.Location3D);
					AddInnerLine(model, points);
					meshElement = null;
				}
			}
		}

		/// <summary>
		/// Detect and draw column separator lines using the given column meshes.
		/// </summary>
		void DrawColumnSeparators(AnalyticalModel model, List<MeshElement> elements)
		{
			MeshElement meshElement = null;
			var points = new List<Point3D>();

			for (int i = 0; i <= elements.Count; i++)
			{
				MeshElement item = elements.ElementAtOrDefault(i);

				if (item?.ModelShape != null)
				{
					// Here a change of Row breaks the run, so each line follows the top edges of
					// consecutive entries in one row, starting at the first entry's top-left
					// joint.
					if (meshElement != null && item.Row != meshElement.Row)
					{
						points.Add(meshElement.TopRightJoint.Location3D);
						AddInnerLine(model, points);
					}

					if (!points.Any())
					{
						points.Add(item.TopLeftJoint.Location3D);
					}

					points.Add(item.TopRightJoint.Location3D);
					meshElement = item;
				}
				else if (meshElement != null)
				{
					points.Add(meshElement.TopRightJoint.Location3D);
					AddInnerLine(model, points);
					meshElement = null;
				}
			}
		}

		void AddInnerLine(AnalyticalModel model, List<Point3D> points)
		{
			// An empty list adds nothing, which lets callers flush unconditionally after a loop.
			if (points.Count <= 0)
				return;

			var lineCurveData = new InnerLine();
			lineCurveData.Points.AddRange(points);
			model.InnerLines.Add(lineCurveData);
			// Clearing lets the caller reuse the same list and detect the start of the next run
			// with points.Any().
			points.Clear();
		}

		/// <summary>
		/// Detect and draw separator lines using the given rows and columns.
		/// </summary>
		void DrawSeparators(AnalyticalModel model)
		{
			GridLines2 lines = model.Lines;
			var list = new List<MeshElement>();

			// First pass: for each column ci, trace the vertical grid line on its left edge from
			// bottom to top.
			for (int ci = 0; ci < lines.CountX; ci++)
			{
				var points = new List<Point3D>();
				MeshElement lastElement = null;
				var lastUsedNeighbor = false;

				for (int ri = 0; ri < lines.CountY; ri++)
				{
					cancellationChecker.ThrowIfCancellationRequested();
					MeshElement element = model.GetElementAt(ci, ri);
					var usedNeighbor = false;

					// With no shape in cell (ci, ri), the left neighbour is used instead; its
					// right-hand joints lie on the same grid line, which is why that case picks
					// BottomRight and TopRight joints.
					if (element?.ModelShape == null)
					{
						element = model.GetElementAt(ci - 1, ri);
						usedNeighbor = true;
					}

					if (element?.ModelShape != null)
					{
						lastElement = element;
						lastUsedNeighbor = usedNeighbor;
						points.Add(usedNeighbor ? element.BottomRightJoint.Location3D : element.BottomLeftJoint.Location3D);
					}
					else if (points.Any() && lastElement != null)
					{
						// A gap closes the run at the top of the last element found, on the same
						// side of it that the run used.
						points.Add(lastUsedNeighbor ? lastElement.TopRightJoint.Location3D : lastElement.TopLeftJoint.Location3D);
						AddInnerLine(model, points);
					}
				}

				// lastElement may be null; it is the last shaped cell or neighbour found walking
				// up the column and feeds DrawColumnSeparators.
				list.Add(lastElement);
				AddInnerLine(model, points);
			}

			DrawColumnSeparators(model, list);
			var list2 = new List<MeshElement>();

			// Second pass mirrors the first for rows; the fallback is the cell below, whose top
			// joints lie on row ri's bottom grid line.
			for (int ri = 0; ri < lines.CountY; ri++)
			{
				var points = new List<Point3D>();
				MeshElement lastElement = null;
				var lastUsedNeighbor = false;

				for (int ci = 0; ci < lines.CountX; ci++)
				{
					cancellationChecker.ThrowIfCancellationRequested();
					MeshElement element = model.GetElementAt(ci, ri);
					var usedNeighbor = false;

					if (element?.ModelShape == null)
					{
						element = model.GetElementAt(ci, ri - 1);
						usedNeighbor = true;
					}

					if(element?.ModelShape != null)
					{
						lastElement = element;
						lastUsedNeighbor = usedNeighbor;
						points.Add(usedNeighbor ? element.TopLeftJoint.Location3D : element.BottomLeftJoint.Location3D);
					}
					else if (points.Any() && lastElement != null)
					{
						points.Add(lastUsedNeighbor ? lastElement.TopRightJoint.Location3D : lastElement.BottomRightJoint.Location3D);
						AddInnerLine(model, points);
					}
				}

				list2.Add(lastElement);
				AddInnerLine(model, points);
			}

			DrawRowSeparators(model, list2);
		}

		/// <summary>
		/// Builds a two-point segment with the shared geometryFactory, so every segment carries the
		/// MeshMath precision model.
		/// </summary>
		LineString CreateLine(Coordinate start, Coordinate end) => new LineString(new CoordinateArraySequence(new[] { start, end }), geometryFactory);

		void AddMergedOutlines(List<InnerLine> outlines, NetTopologySuite.Operation.Linemerge.LineMerger merger)
		{
			// Only LineString results are copied, and each coordinate becomes a Point3D built from
			// its X and Y.
			foreach (NetTopologySuite.Geometries.LineString lineString in merger.GetMergedLineStrings().OfType<NetTopologySuite.Geometries.LineString>())
			{
				var lineCurveData = new InnerLine();
				outlines.Add(lineCurveData);
				lineCurveData.Points.AddRange(lineString.Coordinates.Select(coordinate => new Point3D(coordinate.X, coordinate.Y)));
			}
		}

		/// <summary>
		/// Detect and draw outlines by determining where shapes diverge, and merging connected lines together.
		/// </summary>
		void DrawOutlines(AnalyticalModel model, IList<ShapeGeometry> shapes)
		{
			GridLines2 lines = model.Lines;
			// One LineMerger per shape; the dictionary indexer below needs every ShapeGeometry
			// found on the grid to be present in shapes.
			var shapeLines = new Dictionary<ShapeGeometry, NetTopologySuite.Operation.Linemerge.LineMerger>();
			foreach (ShapeGeometry shape in shapes)
				shapeLines[shape] = new NetTopologySuite.Operation.Linemerge.LineMerger();
			List<double> linesX = lines.LinesX;
			List<double> linesY = lines.LinesY;

			// Each cell adds at most its left and bottom edges. An edge is added only where the
			// shapes on its two sides differ by reference, and it goes to each side whose shape is
			// not null.
			for (int ci = 0; ci < lines.CountX; ci++)
			{
				for (int ri = 0; ri < lines.CountY; ri++)
				{
					cancellationChecker.ThrowIfCancellationRequested();
					ShapeGeometry shapeGeometry = model.GetElementAt(ci, ri)?.ShapeGeometry;
					ShapeGeometry shapeGeometry2 = model.GetElementAt(ci - 1, ri)?.ShapeGeometry;
					ShapeGeometry shapeGeometry3 = model.GetElementAt(ci, ri - 1)?.ShapeGeometry;

					if(!ReferenceEquals(shapeGeometry, shapeGeometry2))
					{
						// Example: cell (2,1) of shape A whose left cell has shape B yields the
						// segment at x = linesX[2] from linesY[1] to linesY[2], added to both A
						// and B. Indexing ri + 1 and ci + 1 needs LinesY and LinesX to hold one
						// more value than the cell counts.
						NetTopologySuite.Geometries.LineString lineString = CreateLine(new Coordinate(linesX[ci], linesY[ri]), new Coordinate(linesX[ci], linesY[ri + 1]));
						if (shapeGeometry != null)
							shapeLines[shapeGeometry].Add(lineString);
						if (shapeGeometry2 != null)
							shapeLines[shapeGeometry2].Add(lineString);
					}

					if (!ReferenceEquals(shapeGeometry, shapeGeometry3))
					{
						NetTopologySuite.Geometries.LineString lineString2 = CreateLine(new Coordinate(linesX[ci], linesY[ri]), new Coordinate(linesX[ci + 1], linesY[ri]));
						if (shapeGeometry != null)
							shapeLines[shapeGeometry].Add(lineString2);
						if (shapeGeometry3 != null)
							shapeLines[shapeGeometry3].Add(lineString2);
					}
				}
			}

			foreach (NetTopologySuite.Operation.Linemerge.LineMerger merger in shapeLines.Values)
			{
				// Each merger joins its shape's segments that meet end to end into longer
				// polylines before they are copied out.
				AddMergedOutlines(model.Outlines, merger);
			}
		}

		readonly CancellationChecker cancellationChecker;
		readonly GeometryFactory geometryFactory = NtsGeometryHelper.CreateFactory(MeshMath.PrecisionModel);
	}
}
