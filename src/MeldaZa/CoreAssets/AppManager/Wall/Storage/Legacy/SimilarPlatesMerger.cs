/*
 * Rebuilds a wall model's plates from a rectangular grid of cells. Touching non-empty cells with
 * identical thickness, materials, criteria, cracking and load arrays become one plate with a
 * traced outline, and connected empty cells become candidate openings. Merge runs the stages in a
 * fixed order: read the grid into cells, flood-fill empty and then non-empty regions, turn regions
 * into plates, split empty regions around plates lying inside them, number plates by nesting
 * depth, and keep as openings only the empty pieces that lie inside some plate. The cells array,
 * its bounds and the cell and shape lists are instance state shared by these stages.
 */
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using CadDocument;
using LegacyRecords;
using Runtime.Utilities;


namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy;

/// <summary>
/// Нормализует ЦСК Модели  с объединением плит плит с одинаковыми параметрами
/// </summary>
internal sealed class SimilarPlatesMerger
{
	/// <summary>
	/// Names the edge of a cell rectangle on which a boundary segment lies.
	/// </summary>
	private enum SegmentSide
	{
		Left,
		Right,
		Top,
		Bottom
	}

	/// <summary>
	/// Checked between stages so a cancelled merge stops before the next stage starts.
	/// </summary>
	private readonly CancellationChecker cancellationToken;

	/// <summary>
	/// Raised with the current stage value before each stage and once more with Finish when the
	/// merge completes.
	/// </summary>
	public event EventHandler<EditorLevel>? MergeProgressUpdated;

	/// <summary>
	/// Number of cell columns and rows, which is one less than the count of X and Y grid lines;
	/// used as exclusive bounds in neighbour lookups.
	/// </summary>
	private int maxX;
	private int maxY;
	/// <summary>
	/// Indexed as [row, column], that is [Y, X].
	/// </summary>
	private Cell[,] cells;

	/// <summary>
	/// Filled in row-major grid order; ConvertCellToPlate relies on this order to find a cell's
	/// original plate.
	/// </summary>
	private readonly List<Cell> notEmptyShapeCells = new List<Cell>();
	private readonly List<Cell> emptyShapeCells = new List<Cell>();

	private readonly List<CellShape> notEmptyShapes = new List<CellShape>();
	private readonly List<CellShape> emptyShapes = new List<CellShape>();


	public SimilarPlatesMerger(CancellationChecker cancellationToken)
	{
		this.cancellationToken = cancellationToken;
	}

	/// <summary>
	/// Works on a clone, so the passed wall model is not modified; the clone's plates are replaced
	/// by merged plates followed by opening plates.
	/// </summary>
	public MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel Merge(WallDocument model, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel wallModel)
	{
		MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel cloneModel = wallModel.Clone();
		PrepareNotEmptyAndEmptyShapes(model, cloneModel);
		OnMergeProgressUpdated(EditorLevel.StartThirdShapes);
		cancellationToken.ThrowIfCancellationRequested();
		// One plate per non-empty region, with label and loads copied from the original plate of
		// its first cell.
		List<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Plate> mergedPlates = MergeConnectedShapes(notEmptyShapes, cloneModel);

		OnMergeProgressUpdated(EditorLevel.MergingEmptyShapes);
		cancellationToken.ThrowIfCancellationRequested();
		// Empty regions become unassigned plates, split into pieces where merged plates lie inside
		// them.
		List<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Plate> emptyMergedShapes = MergeEmptyShapes(emptyShapes, mergedPlates);

		OnMergeProgressUpdated(EditorLevel.ClearingNotEmptyParts);
		cancellationToken.ThrowIfCancellationRequested();
		// Overwrites each merged plate's Order with its rank by nesting depth.
		ProcessNotEmptyShapeClearing(mergedPlates);

		OnMergeProgressUpdated(EditorLevel.MergingPlates);
		cancellationToken.ThrowIfCancellationRequested();
		// Keeps only empty pieces lying inside a merged plate; empty regions outside every plate
		// are dropped.
		List<MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Plate> openingPlates = ProcessEmptyShapeClearing(emptyMergedShapes, mergedPlates);

		cloneModel.Plates.Clear();
		cloneModel.Plates.AddRange(mergedPlates);
		openingPlates.ForEach(plate => plate.Assignments.PlateType = ShapeType.Opening);
		cloneModel.Plates.AddRange(openingPlates);

		OnMergeProgressUpdated(EditorLevel.Finish);

		return cloneModel;
	}

	/// <summary>
	/// Cuts the polygon with a horizontal line through the bounding-box centre Y of each inner
	/// polygon, then with a vertical line through each centre X. It then keeps the parts of each
	/// piece that lie outside every inner polygon, so the result is the region around the inner
	/// polygons broken into smaller pieces.
	/// </summary>
	private List<PolygonData> GetSplittedPolygons(PolygonData polygon, List<PolygonData> emptyPolygons)
	{
		List<PolygonData> resultPolygons = new List<PolygonData> { polygon };

		foreach (PolygonData emptyPolygon in emptyPolygons)
		{
			// Iterates over a snapshot because resultPolygons is changed inside the loop.
			List<PolygonData> splittedList = resultPolygons.ToList();

			Point emptyPolygonCenter = emptyPolygon.BoundingBoxData.GetCenter();
			foreach (PolygonData polygonToSplit in splittedList)
			{
				// The cutting segment reaches one unit past the piece's bounding box on each side
				// so that it fully crosses the piece.
				Point startCuttingSegmentPointForHorizontal = new Point(polygonToSplit.BoundingBoxData.MinX - 1, emptyPolygonCenter.Y);
				Point endCuttingSegmentPointForHorizontal = new Point(polygonToSplit.BoundingBoxData.MaxX + 1, emptyPolygonCenter.Y);
				IList<PolygonData>? pp = Splitter.SplitPolygon(polygonToSplit, startCuttingSegmentPointForHorizontal, endCuttingSegmentPointForHorizontal);
				// A null result leaves the piece uncut and in the list.
				if (pp != null)
				{
					resultPolygons.AddRange(pp);
					resultPolygons.Remove(polygonToSplit);
				}
			}
		}

		foreach (PolygonData emptyPolygon in emptyPolygons)
		{
			List<PolygonData> splittedList = resultPolygons.ToList();

			Point emptyPolygonCenter = emptyPolygon.BoundingBoxData.GetCenter();

			foreach (PolygonData polygonToSplit in splittedList)
			{
				Point startCuttingSegmentPointForVertical = new Point(emptyPolygonCenter.X, polygonToSplit.BoundingBoxData.MinY - 1);
				Point endCuttingSegmentPointForVertical = new Point(emptyPolygonCenter.X, polygonToSplit.BoundingBoxData.MaxY + 1);
				IList<PolygonData>? splittedPolygonsForVertical = Splitter.SplitPolygon(polygonToSplit, startCuttingSegmentPointForVertical, endCuttingSegmentPointForVertical);
				if (splittedPolygonsForVertical != null)
				{
					resultPolygons.AddRange(splittedPolygonsForVertical);
					resultPolygons.Remove(polygonToSplit);
				}
			}
		}

		List<PolygonData> splittedPolygons = new List<PolygonData>();

		// Each piece is combined with the inner polygons. Pieces for which the helper reports
		// false add nothing, and pieces inside an inner polygon are filtered out.
		foreach (PolygonData polygon1 in resultPolygons)
		{
			ShapeData bo = ShapeData.FromPolygons(new[] { polygon1 });
			bool b = BooleanOperationsHelper.AddPolygonToShape(bo, emptyPolygons);
			if (b)
			{
				IEnumerable<PolygonData> geoPolygons = bo.Polygons.Where(p => !GeometryHelper.IsInsideAny(p, emptyPolygons));
				splittedPolygons.AddRange(geoPolygons);
			}
		}

		return splittedPolygons;
	}

	private List<Plate> MergeConnectedShapes(List<CellShape> notEmptyShapes, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel wallModel)
	{
		List<Plate> resultPlates = new List<Plate>();
		int plateIndex = 0;

		foreach (CellShape shape in notEmptyShapes)
		{
			// Select is lazy, so First below converts only the first cell of the shape.
			IEnumerable<Plate> plates = shape.Cells.Select(cell => ConvertCellToPlate(cell, wallModel));
			PolygonData polygon = CalculatePolygon(shape);

			Plate basePlate = plates.First();
			Plate instance = new Plate();
			// New plates are numbered 1, 2, 3… in the order of notEmptyShapes.
			instance.Assignments.PlateId = ++plateIndex;
			instance.Assignments.PlateLabel = basePlate.Assignments.PlateLabel;
			instance.Assignments.Order = basePlate.Assignments.Order;
			instance.Assignments.LinearAreaLoadAssignments.AddRange(basePlate.Assignments.LinearAreaLoadAssignments);
			instance.Assignments.UniformAreaLoadAssignments.AddRange(basePlate.Assignments.UniformAreaLoadAssignments);

			// The single outline polygon comes from the traced boundary of all cells in the shape.
			instance.Polygons.Add(new PolygonGeometry(polygon.Points2D, true));

			resultPlates.Add(instance);
		}

		return resultPlates;
	}

	/// <summary>
	/// Despite the parameter name, emptyClearParts holds the merged plates; any of them lying
	/// inside an empty region marks where that region is cut.
	/// </summary>
	private List<Plate> MergeEmptyShapes(List<CellShape> emptyShapes, List<Plate> emptyClearParts)
	{
		List<Plate> resultPlates = new List<Plate>();

		foreach (CellShape emptyShape in emptyShapes)
		{
			PolygonData emptyPolygon = CalculatePolygon(emptyShape);
			// Only the first polygon of each merged plate is tested for containment in the empty
			// region.
			List<PolygonData> clearParts = emptyClearParts.Select(p => new PolygonData(p.Polygons.First().Points.Select(pp => new Point3D(pp)))).Where(polygon => GeometryHelper.IsPolygonInside(polygon, emptyPolygon)).ToList();

			if (clearParts.Any())
			{
				List<PolygonData> polygons = GetSplittedPolygons(emptyPolygon, clearParts.ToList());
				foreach (PolygonData polygon in polygons)
				{
					Plate plate = new Plate();
					plate.Polygons.Add(new PolygonGeometry(polygon.Points2D, true));
					resultPlates.Add(plate);
				}
			}
			else
			{
				// An empty region with no plate inside it becomes a single plate with its outline
				// unchanged.
				Plate plate = new Plate();
				plate.Polygons.Add(new PolygonGeometry(emptyPolygon.Points2D, true));
				resultPlates.Add(plate);
			}
		}

		return resultPlates;
	}

	/// <summary>
	/// Ranks plates by how many other merged plates contain them. For example, if A contains B and
	/// B contains C, the counts are 0, 1 and 2, so A, B and C get Order 0, 1 and 2. Plates with the
	/// same count keep their list order, because OrderBy is stable and GroupBy keeps the first-seen
	/// group order.
	/// </summary>
	private void ProcessNotEmptyShapeClearing(List<Plate> mergedShapes)
	{
		List<OwnerOfShape> mergedShapesWithOrders = new List<OwnerOfShape>();

		foreach (Plate mergedShape in mergedShapes)
		{
			// A plate is compared with every plate except itself, so it is never counted as
			// containing itself.
			List<Plate> appropriateEmptyClearParts = mergedShapes.Where(p => p != mergedShape).ToList();
			int numberOfOwners = CalculateCorrectOrder(mergedShape, appropriateEmptyClearParts);
			mergedShapesWithOrders.Add(new OwnerOfShape(mergedShape, numberOfOwners));
		}

		int index = 0;
		foreach (IGrouping<int, OwnerOfShape> orderedMergedPlates in mergedShapesWithOrders.OrderBy(p => p.NumberOfOwners).GroupBy(p => p.NumberOfOwners))
		{
			foreach (OwnerOfShape orderedMergedPlate in orderedMergedPlates)
			{
				orderedMergedPlate.Plate.Assignments.Order = index;
				index++;
			}
		}
	}

	/// <summary>
	/// Returns only the empty plates whose first polygon lies inside at least one merged plate.
	/// </summary>
	private List<Plate> ProcessEmptyShapeClearing(List<Plate> emptyPlates, List<Plate> mergedPlates)
	{
		List<Plate> resultPlates = new List<Plate>();
		foreach (Plate emptyPlate in emptyPlates)
		{
			PolygonData polygon = new PolygonData(emptyPlate.Polygons.First().Points.Select(p => new Point3D(p.X, p.Y)).ToList());
			// All polygons of a merged plate are flattened into one point sequence and Z is
			// dropped, giving one outline per plate.
			IEnumerable<PolygonData> comparePolygons = mergedPlates.Select(p => p.Polygons.SelectMany(pp => pp.Points).Select(ppp => new Point3D(ppp.X, ppp.Y))).Select(pppp => new PolygonData(pppp));
			if (GeometryHelper.IsInsideAny(polygon, comparePolygons))
			{
				resultPlates.Add(emptyPlate);
			}
		}

		return resultPlates;
	}

	/// <summary>
	/// Подсчитывает, внутри скольких участков лежит данный
	/// </summary>
	/// <param name="mergedShape">Данный участок</param>
	/// <param name="appropriateEmptyClearParts">Все остальные участки</param>
	/// <returns>Кол-во вхождений</returns>
	private int CalculateCorrectOrder(Plate mergedShape, List<Plate> appropriateEmptyClearParts)
	{
		// Each other plate is reduced to a single 2D polygon built from all its points; each
		// polygon of the given plate adds one to the count for every such polygon that contains
		// it.
		List<PolygonData> preparedClearParts = appropriateEmptyClearParts.Select(p => p.Polygons.SelectMany(pp => pp.Points)).Select(points => new PolygonData(points.Select(pt => new Point3D(pt.X, pt.Y)))).ToList();
		IEnumerable<PolygonData> polygonsToCheck = mergedShape.Polygons.Select(pp => pp.Points).Select(points => new PolygonData(points.Select(pt => new Point3D(pt.X, pt.Y))));
		int result = 0;

		foreach (PolygonData polygon in polygonsToCheck)
		{
			foreach (PolygonData clearPart in preparedClearParts)
			{
				bool isInside = GeometryHelper.IsPolygonInside(polygon, clearPart);
				if (isInside)
				{
					result++;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Empty shapes are built before non-empty shapes. Both passes set BelongsToShape, which the
	/// boundary tracing later compares across neighbours.
	/// </summary>
	private void PrepareNotEmptyAndEmptyShapes(WallDocument model, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel wallModel)
	{
		emptyShapeCells.Clear();
		emptyShapes.Clear();

		OnMergeProgressUpdated(EditorLevel.ReadingCells);
		cancellationToken.ThrowIfCancellationRequested();

		FillCellsAndBoundaryPoints(model);
		OnMergeProgressUpdated(EditorLevel.CalculatingNotEmptyShapes);
		cancellationToken.ThrowIfCancellationRequested();

		CalculateEmptyShapes();
		OnMergeProgressUpdated(EditorLevel.CalculatingEmptyShapes);
		cancellationToken.ThrowIfCancellationRequested();

		CalculateNotEmptyShapes();
	}

	private void OnMergeProgressUpdated(EditorLevel progress)
	{
		MergeProgressUpdated?.Invoke(this, progress);
	}

	/// <summary>
	/// Emits a cell edge wherever the neighbour across it is outside the grid, has no shape, or
	/// belongs to another shape; edges between cells of the same shape produce nothing, which
	/// leaves only the region's outline.
	/// </summary>
	private List<SegmentData> GetNearestNeighborsSegments(Cell cell)
	{
		CellShape? currentShape = cell.BelongsToShape;
		int x = cell.X;
		int y = cell.Y;
		Cell? leftNeighbor = x - 1 >= 0 ? cells[y, x - 1] : null;
		Cell? rightNeighbor = x + 1 < maxX ? cells[y, x + 1] : null;
		// Top is the neighbour at row y + 1, matching CreateBoundarySegment's Top edge at the
		// larger Y.
		Cell? topNeighbor = y + 1 < maxY ? cells[y + 1, x] : null;
		Cell? bottomNeighbor = y - 1 >= 0 ? cells[y - 1, x] : null;

		List<SegmentData> segments = new List<SegmentData>();
		if (leftNeighbor == null || leftNeighbor.BelongsToShape == null || leftNeighbor.BelongsToShape != currentShape)
		{
			segments.Add(CreateBoundarySegment(cell, SegmentSide.Left));
		}

		if (rightNeighbor == null || rightNeighbor.BelongsToShape == null || rightNeighbor.BelongsToShape != currentShape)
		{
			segments.Add(CreateBoundarySegment(cell, SegmentSide.Right));
		}

		if (topNeighbor == null || topNeighbor.BelongsToShape == null || topNeighbor.BelongsToShape != currentShape)
		{
			segments.Add(CreateBoundarySegment(cell, SegmentSide.Top));
		}

		if (bottomNeighbor == null || bottomNeighbor.BelongsToShape == null || bottomNeighbor.BelongsToShape != currentShape)
		{
			segments.Add(CreateBoundarySegment(cell, SegmentSide.Bottom));
		}

		return segments;
	}

	/// <summary>
	/// Collects the outline edges of every cell in the shape, in no particular order.
	/// </summary>
	private List<SegmentData> GetBoundarySegments(CellShape shape)
	{
		return shape.Cells.SelectMany(GetNearestEmptyNeighborsSegments).ToList();
	}

	/// <summary>
	/// Sorting the corners by Y, then X, orders them as lower-left, lower-right, upper-left and
	/// upper-right. This assumes Distinct removes the repeated closing corner, leaving four points.
	/// </summary>
	private SegmentData CreateBoundarySegment(Cell cell, SegmentSide edgeDirection)
	{
		List<Point> points = cell.PolygonPoints
			.OrderBy(p => p.Y)
			.ThenBy(p => p.X)
			.Distinct().ToList();

		Point point1 = points[0];
		Point point2 = points[1];
		Point point3 = points[2];
		Point point4 = points[3];

		switch (edgeDirection)
		{
			// Left joins the two smaller-X corners, Right the larger-X corners, Top the larger-Y
			// corners and Bottom the smaller-Y corners.
			case SegmentSide.Left:
				return new SegmentData(point1, point3);
			case SegmentSide.Right:
				return new SegmentData(point2, point4);
			case SegmentSide.Top:
				return new SegmentData(point3, point4);
			case SegmentSide.Bottom:
				return new SegmentData(point1, point2);
			default:
				return null;
		}
	}

	/// <summary>
	/// Removes intermediate points along straight runs. For example, the ring
	/// (0,0),(1,0),(2,0),(2,1),(1,1),(0,1),(0,0) becomes (0,0),(2,0),(2,1),(0,1),(0,0). It takes
	/// the consecutive leading points on the same horizontal line as the last kept point and keeps
	/// only the last of them. If there are none, it tries the same on the vertical line, and stops
	/// when neither run exists.
	/// </summary>
	private List<Point> BreakPodiumsAndSortPoints(List<Point> points)
	{
		List<Point> resultPoints = new List<Point>();
		Point firstPoint = points.First();

		resultPoints.Add(firstPoint);
		// The input list is consumed; the caller must not reuse it.
		points.Remove(firstPoint);

		while (true)
		{
			Point lastPoint = resultPoints.Last();
			// TakeWhile only looks at the front of the list, so the order of the traced points
			// decides which points count as one run.
			List<Point> nextsByY = points.TakeWhile(p => PointsConverter.IsNear(p.Y, lastPoint.Y)).ToList();
			List<Point> nextsByX = points.TakeWhile(p => PointsConverter.IsNear(p.X, lastPoint.X)).ToList();

			if (nextsByY.Any())
			{
				resultPoints.Add(nextsByY.Last());

				// Except drops the whole run, including the point just kept, so it is not visited
				// again.
				List<Point> newPoints = points.Except(nextsByY).ToList();
				points.Clear();
				points.AddRange(newPoints);

				continue;
			}

			if (!nextsByX.Any())
			{
				break;
			}

			resultPoints.Add(nextsByX.Last());

			List<Point> newPoints2 = points.Except(nextsByX).ToList();
			points.Clear();
			points.AddRange(newPoints2);
		}

		return resultPoints;
	}

	/// <summary>
	/// Starts at the boundary point with the lowest Y, then lowest X, and walks from segment to
	/// segment, each time stepping to the segment's other endpoint and removing used segments so
	/// the walk cannot turn back. It stops when the next matched segment touches the start point
	/// and then closes the ring. Only the loop through the start point is traced; other segments
	/// are ignored.
	/// </summary>
	private PolygonData CalculatePolygon(CellShape shape)
	{
		Point currentPoint;
		List<Point> points = new List<Point>();
		List<SegmentData> boundarySegments = GetBoundarySegments(shape);
		// The lowest-then-leftmost endpoint is always a corner of the outer outline, so the walk
		// starts on it.
		currentPoint = boundarySegments.Select(p => p.StartPoint).Concat(boundarySegments.Select(p => p.EndPoint)).OrderBy(p => p.Y).ThenBy(p => p.X).First();

		SegmentData? segmentData = boundarySegments.FirstOrDefault(p => p.EqualStartPoint(currentPoint));
		Point savedPoint = currentPoint;
		points.Add(currentPoint);

		do
		{
			// Steps to the endpoint of the matched segment that differs from the point just
			// reached.
			Point nextPoint = new[]
			                  {
				                  segmentData.StartPoint,
				                  segmentData.EndPoint
			                  }.FirstOrDefault(p => p != savedPoint)!;

			points.Add(nextPoint);
			boundarySegments.Remove(segmentData);

			savedPoint = nextPoint;
			segmentData = boundarySegments.FirstOrDefault(p => p.EqualStartPoint(savedPoint));
		}
		while (!segmentData.EqualStartPoint(currentPoint));

		// Closes the ring at the start point instead of walking the last segment.
		points.Add(currentPoint);

		return new PolygonData(BreakPodiumsAndSortPoints(points).Select(p => new Point3D(p)));
	}

	/// <summary>
	/// Builds one cell per grid rectangle between consecutive X and Y grid lines and sorts each
	/// cell into the empty or non-empty list.
	/// </summary>
	private void FillCellsAndBoundaryPoints(WallDocument model)
	{
		maxX = model.Grid.XGridLines.Count - 1;
		maxY = model.Grid.YGridLines.Count - 1;
		// Two rows of grid lines bound one row of cells, so there is one fewer cell than lines on
		// each axis.
		cells = new Cell[maxY, maxX];

		for (int i = 0; i < maxY; i++)
		{
			GridLine2 upLine = model.Grid.YGridLines[i];
			GridLine2 downLine = model.Grid.YGridLines[i + 1];

			for (int j = 0; j < maxX; j++)
			{
				GridLine2 leftLine = model.Grid.XGridLines[j];
				GridLine2 rightLine = model.Grid.XGridLines[j + 1];

				// Row-major element index: for example, column 1 of row 2 with 4 columns gives 1 +
				// 4 * 2 = 9.
				int indexInElements = GetIndexInElements(model.Grid, j, i);
				GridElement filledElement = model.Grid.Elements[indexInElements];
				Cell cell = new Cell(j, i, filledElement);

				// В двух точках с меньшей координатой дублируем кординаты для доступа по циклу
				List<Point> points = new List<Point>
				                     {
					                     new Point(leftLine.Coord, upLine.Coord),
					                     new Point(rightLine.Coord, upLine.Coord),
					                     new Point(rightLine.Coord, downLine.Coord),
					                     new Point(leftLine.Coord, downLine.Coord),
					                     new Point(leftLine.Coord, upLine.Coord)
				                     };

				cell.PolygonPoints.AddRange(points);
				cells[i, j] = cell;

				if (cell.IsEmpty)
				{
					emptyShapeCells.Add(cell);
				}
				else
				{
					notEmptyShapeCells.Add(cell);
				}
			}
		}
	}

	/// <summary>
	/// Repeatedly takes the first empty cell not yet grouped, flood-fills its four-way connected
	/// empty neighbours into one shape, and removes those cells from the pending list until none
	/// remain.
	/// </summary>
	private void CalculateEmptyShapes()
	{
		List<Cell> estimatedEmptyCells = new List<Cell>(emptyShapeCells);

		while (estimatedEmptyCells.Any())
		{
			Cell first = estimatedEmptyCells.First();
			List<Cell>? commonCells = SearchCommonCells(first, p => p.IsEmpty);

			CellShape shape = new CellShape(commonCells);
			emptyShapes.Add(shape);
			foreach (Cell commonCell in commonCells)
			{
				commonCell.BelongsToShape = shape;
			}

			// Removing the found cells ensures each empty cell lands in exactly one shape.
			List<Cell> restCells = estimatedEmptyCells.Except(commonCells).ToList();
			estimatedEmptyCells.Clear();
			estimatedEmptyCells.AddRange(restCells);
		}
	}

	private void CalculateNotEmptyShapes()
	{
		List<Cell> estimatedNotEmptyShapeCells = new List<Cell>(notEmptyShapeCells);

		while (estimatedNotEmptyShapeCells.Any())
		{
			Cell first = estimatedNotEmptyShapeCells.First();
			// Each neighbour is compared with the cell it was reached from; because the comparison
			// is exact equality, every cell in a shape matches the seed's properties.
			List<Cell>? commonCells = SearchCommonCells(first, (cell, current) => !cell.IsEmpty && AreRelevantEqual(cell, current));

			CellShape shape = new CellShape(commonCells);
			notEmptyShapes.Add(shape);
			foreach (Cell commonCell in commonCells)
			{
				commonCell.BelongsToShape = shape;
			}

			List<Cell> restCells = estimatedNotEmptyShapeCells.Except(commonCells).ToList();
			estimatedNotEmptyShapeCells.Clear();
			estimatedNotEmptyShapeCells.AddRange(restCells);
		}
	}

	private List<Cell> SearchCommonCells(Cell cell, Func<Cell, bool> searchPredicate)
	{
		return SearchCommonCells(cell, (newCell, _) => searchPredicate(newCell));
	}

	/// <summary>
	/// Breadth-first search over four-way neighbours, using the list as a queue. MarkedToVisit
	/// keeps a cell from being queued twice, and Visited marks cells already taken from the queue.
	/// </summary>
	private List<Cell> SearchCommonCells(Cell cell, Func<Cell, Cell, bool> searchPredicate)
	{
		List<Cell> foundedCells = new List<Cell>();
		List<Cell> unvisitedCells = new List<Cell>();
		// Flags are reset across the whole grid on every search, so each search costs at least one
		// pass over all cells.
		ClearCells();
		cell.MarkedToVisit = true;

		unvisitedCells.Add(cell);
		while (unvisitedCells.Any())
		{
			Cell currentCell = unvisitedCells[0];
			currentCell.Visited = true;
			foundedCells.Add(currentCell);
			unvisitedCells.Remove(currentCell);
			foreach (Cell newCell in GetNeighbors(currentCell).Where(p => !p.Visited && !p.MarkedToVisit && searchPredicate(p, currentCell)))
			{
				unvisitedCells.Add(newCell);
				newCell.MarkedToVisit = true;
			}
		}

		return foundedCells;
	}

	private void ClearCells()
	{
		int upper1 = cells.GetUpperBound(0);
		int upper2 = cells.GetUpperBound(1);

		for (int i = cells.GetLowerBound(0); i <= upper1; i++)
		for (int j = cells.GetLowerBound(1); j <= upper2; j++)
		{
			Cell cell = cells[i, j];
			cell.Visited = false;
			cell.MarkedToVisit = false;
		}
	}

	/// <summary>
	/// Equal only when both arrays have the same length and every element matches by position.
	/// </summary>
	private bool AreArraysEqual(short[] first, short[] second)
	{
		if (first.Length != second.Length)
		{
			return false;
		}

		for (int i = 0; i < first.Length; i++)
		{
			if (first[i] == second[i])
			{
				continue;
			}

			return false;
		}

		return true;
	}

	/// <summary>
	/// Cells join one plate only when thickness, concrete, plate criteria, steel, cracking and both
	/// load arrays are all equal.
	/// </summary>
	private bool AreRelevantEqual(Cell first, Cell second)
	{
		GridElement firstElem = first.Element;
		GridElement secondElem = second.Element;

		return firstElem.Thick == secondElem.Thick
			&& firstElem.Concrete == secondElem.Concrete
			&& firstElem.PlateCriteria == secondElem.PlateCriteria
			&& firstElem.Steel == secondElem.Steel
			&& firstElem.PlateCraking == secondElem.PlateCraking
			&& AreArraysEqual(firstElem.UaLoad, secondElem.UaLoad)
			&& AreArraysEqual(firstElem.Laload, secondElem.Laload);
	}

	private int GetIndexInElements(GridLayout grid, int columnIndex, int rowIndex)
	{
		return columnIndex + grid.Columns * rowIndex;
	}

	/// <summary>
	/// Returns up to four orthogonal neighbours and never wraps around the grid edges.
	/// </summary>
	private List<Cell> GetNeighbors(Cell cell)
	{
		List<Cell> neighbors = new List<Cell>();
		int xCoord = cell.X;
		int yCoord = cell.Y;

		// Left
		if (xCoord > 0)
		{
			neighbors.Add(cells[yCoord, xCoord - 1]);
		}

		// Right
		if (xCoord < maxX - 1)
		{
			neighbors.Add(cells[yCoord, xCoord + 1]);
		}

		// Row y - 1 here and y + 1 below are the vertical neighbours.
		if (yCoord > 0)
		{
			neighbors.Add(cells[yCoord - 1, xCoord]);
		}

		if (yCoord < maxY - 1)
		{
			neighbors.Add(cells[yCoord + 1, xCoord]);
		}

		return neighbors;
	}

	/// <summary>
	/// Assumes the original plates carry PlateId equal to the cell's 1-based position among
	/// non-empty cells in row-major order; First throws if no plate has that id.
	/// </summary>
	private MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Plate ConvertCellToPlate(Cell cell, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.WallStorageModel wallModel)
	{
		int index = notEmptyShapeCells.IndexOf(cell) + 1;
		return wallModel.Plates.First(p => p.Assignments.PlateId == index);
	}

	/// <summary>
	/// Returns every outline edge produced by GetNearestNeighborsSegments, including edges on the
	/// grid border and against other non-empty shapes, not only edges facing empty cells.
	/// </summary>
	private IEnumerable<SegmentData> GetNearestEmptyNeighborsSegments(Cell cell)
	{
		return GetNearestNeighborsSegments(cell);
	}
}
