/*
 * Turns a rectangular grid of lines into an analytical mesh model. Each grid cell becomes a
 * MeshElement, stiffener lines and shape polygons are mapped onto the cells, and joints are placed
 * at grid intersections around the cells in use. Build runs the stages in a fixed order: it
 * creates the cells, marks stiffener cells and assigns shapes, then ProcessJoints numbers elements
 * and joints from those marks, then outlines and optional per-shape union geometry are added. All
 * stages share the flat row-major _meshElements array through GetElementAt. Cell polygons are made
 * lazily, as both SqlGeometry and NetTopologySuite polygons, only for cells that a stiffener or a
 * shape touches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeshGeneration;
using Microsoft.SqlServer.Types;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Implementation;
using NetTopologySuite.Operation.Union;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    internal sealed class AnalyticalModelBuilder
    {
        #region Fields (3)

        private readonly GridLines2 _lines;
        /// <summary>
        /// Holds one cell per pair of X and Y line indices, stored row by row at index row * CountX
        /// + column; entries stay null when FillElementGrid finds fewer than two lines on an axis.
        /// </summary>
        private readonly MeshElement[] _meshElements;
        /// <summary>
        /// Cell rings and polygons use the mesh precision model, so NTS overlay results are rounded
        /// like MeshMath values.
        /// </summary>
        private readonly GeometryFactory _nfactory = NtsGeometryHelper.CreateFactory(MeshMath.PrecisionModel);

        #endregion Fields

        #region Constructors (1)

        public AnalyticalModelBuilder(GridLines2 lines)
        {
            _lines = lines ?? throw new ArgumentNullException(nameof(lines));
            // Any failure creating the array, such as running out of memory for a very large grid,
            // is reported as a capacity error that asks for a larger maximum mesh size.
            try
            {
                _meshElements = new MeshElement[_lines.LinesX.Count * _lines.LinesY.Count];
            }
            catch (Exception ex)
            {
                throw new AnalyticalModelException(((string)Localizer.Strings.StringTheGeneratedMeshExceedsTheCapacityOfTheProgram.OnBaseSimpleExtension()) + Environment.NewLine + ((string)Localizer.Strings.StringChooseLargerValueForMaxAllowedMeshSize.OnBaseSimpleExtension()), AnalyticalModelExceptionCode.ProgramCapacityExceeded, ex);
            }
        }

        #endregion Constructors

        #region Methods (16)

        // Public Methods (2) 

        public AnalyticalModel Build(MeshRequest settings)
        {
            // The stages depend on each other: cells must exist before stiffeners and shapes are
            // mapped onto them, and ProcessJoints reads the ShapeGeometry and stiffener flags that
            // ProcessMeshElements sets, so this order must be kept.
            this.FillElementGrid(settings);

            ProcessMeshElements(settings);

            var model = new AnalyticalModel(_meshElements, _lines);
            this.ProcessJoints(model, settings);
            this.ProcessShapes(model, settings.Shapes, settings);

            if (settings.CreateAnalyticalGeometry)
            {
                // Relies on ElementGeometry, which every shaped cell has because AssignShapeData
                // fills it before it tests the overlap.
                this.GroupAndCreateAnalyticalGeometry();
            }

            model.BuildIndexes();

            return model;
        }

        public static void FillElementGrid(MeshElement[] elements, GridLines2 lines,
             double smallElementThreshold, CancellationChecker cancellationToken)
        {
            var countY = lines.CountY;
            var countX = lines.CountX;
            // At least two lines per axis are needed because the extra closing line below is
            // extrapolated from the last gap; with fewer, the array is left untouched.
            if (countX < 2 || countY < 2)
            {
                return;
            }
            var linesY = lines.LinesY.ToList();
            linesY.Add(linesY[countY - 1] + (linesY[countY - 1] - linesY[countY - 2]));
            var linesX = lines.LinesX.ToList();
            linesX.Add(linesX[countX - 1] + (linesX[countX - 1] - linesX[countX - 2]));

            for (int rowIndex = 0; rowIndex < countY; rowIndex++)
            {
                var minY = linesY[rowIndex];
                var maxY = linesY[rowIndex + 1];
                cancellationToken.ThrowIfCancellationRequested();
                for (int columnIndex = 0; columnIndex < countX; columnIndex++)
                {
                    var minX = linesX[columnIndex];
                    var maxX = linesX[columnIndex + 1];
                    var el = new MeshElement();
                    elements[rowIndex * countX + columnIndex] = el;

                    el.BoundingBox = new BoundingBoxDataLight(minX, maxX, minY, maxY);
                    el.Width = el.BoundingBox.MaxX - el.BoundingBox.MinX;
                    el.Height = el.BoundingBox.MaxY - el.BoundingBox.MinY;
                    el.Area = el.Width * el.Height;
                    // The test is inclusive: with threshold 1, a 1 × 1 cell counts as small and is
                    // later judged with SmallElementRequiredAreaRatio instead of
                    // RequiredElementAreaRatio.
                    el.IsSmallElement = (el.Area <= smallElementThreshold);

                    var boundingBoxCenter = el.BoundingBox.CenterPoint();
                    el.Center = new Point3D(MeshMath.RoundToPrecision(boundingBoxCenter.X), MeshMath.RoundToPrecision(boundingBoxCenter.Y));
                }
            }
        }

        // Private Methods (14) 

        private static void AddPointsToSqlGeometryBuilder(SqlGeometryBuilder sqlGeometryBuilder, IList<Coordinate> pointList, bool isClosed)
        {
            if (sqlGeometryBuilder == null)
            {
                throw new ArgumentNullException(nameof(sqlGeometryBuilder));
            }

            if (pointList == null)
            {
                throw new ArgumentNullException(nameof(pointList));
            }
            var type = isClosed ? OpenGisGeometryType.Polygon : OpenGisGeometryType.LineString;
            sqlGeometryBuilder.BeginGeometry(type);
            // The last coordinate is skipped because the ring passed in repeats its first point;
            // for a polygon the first point is added again below to close the figure, so the
            // 5-point cell ring gives four corners plus the closing one.
            for (int i = 0; i < (pointList.Count - 1); i++)
            {
                var point = pointList[i];
                if (i == 0)
                {
                    sqlGeometryBuilder.BeginFigure(point.X, point.Y);
                }
                else
                {
                    sqlGeometryBuilder.AddLine(point.X, point.Y);
                }
            }
            if (type == OpenGisGeometryType.Polygon)
            {
                var lastPoint = pointList[0];
                sqlGeometryBuilder.AddLine(lastPoint.X, lastPoint.Y);
            }
            sqlGeometryBuilder.EndFigure();
            sqlGeometryBuilder.EndGeometry();
        }

        private static SqlGeometryBuilder CreateSqlGeometryBuilder()
        {
            var sqlGeometryBuilder = new SqlGeometryBuilder();
            // SqlGeometryBuilder needs the SRID set before BeginGeometry is called.
            sqlGeometryBuilder.SetSrid(0);
            return sqlGeometryBuilder;
        }

        private void GroupAndCreateAnalyticalGeometry()
        {
            // Only shaped cells are collected, and they are grouped by the ShapeGeometry each one
            // was assigned.
            var groups = _meshElements
                .Where(x => x?.ShapeGeometry != null)
                .GroupBy(x => x.ShapeGeometry)
                .ToList();
            foreach (var group in groups)
            {
                // The rectangles of all cells that belong to one shape are merged into a single
                // geometry, which is stored back on that shape.
                var cascadedUnion = new CascadedPolygonUnion(group.Select(x => x.ElementGeometry).ToList());
                group.Key.AnalyticalGeometry = cascadedUnion.Union();
            }
        }

        /// <summary>
        /// Only the flat index is bounds-checked: ElementAtOrDefault gives null for a negative
        /// index or one past the array, such as row CountY, but column -1 maps to the last cell of
        /// the previous row, which is why ProcessConnections guards columnIndex &gt; 0.
        /// </summary>
        private MeshElement GetElementAt(int column, int row)
        {
            return _meshElements.ElementAtOrDefault(row * _lines.CountX + column);
        }

        /// <summary>
        /// Walks the grid points row by row and adds a joint wherever a used cell owns that point
        /// as one of its corners. A cell is used when it has a shape or is tied to a stiffener.
        /// Along the way it numbers shaped cells and gathers size and aspect statistics for the
        /// model.
        /// </summary>
        private void ProcessJoints(AnalyticalModel model, MeshRequest settings)
        {
            int numberOfElements = 1;
            int jointCounter = 1;
            double wAspects = double.MinValue;
            double hAspects = double.MinValue;
            double maxSize = double.MinValue;
            double minSize = double.MaxValue;
            // Rows run up to CountY inclusive so the far edge of the last row of cells also gets
            // joints; in that extra row every current element is null.
            for (int rowIndex = 0; rowIndex <= _lines.CountY; rowIndex++)
            {
                MeshElement lastElementFurherRight = null;
                for (var columnIndex = 0; columnIndex < _lines.CountX; columnIndex++)
                {
                    var currentElement = this.GetElementAt(columnIndex, rowIndex);
                    var diagElementNwOrigin = this.GetElementAt(columnIndex - 1, rowIndex - 1);
                    var elementAtNorth = this.GetElementAt(columnIndex, rowIndex - 1);
                    if (currentElement != null
                        && (currentElement.ShapeGeometry != null
                            || currentElement.IsHorizontalStiffenerRelated
                            || currentElement.IsVerticalStiffenerRelated))
                    {
                        settings.CancellationToken.ThrowIfCancellationRequested();
                        currentElement.Column = columnIndex;
                        currentElement.Row = rowIndex;
                        if (currentElement.ShapeGeometry != null)
                        {
                            // Ids are assigned again here in row-major order starting at 1,
                            // replacing those from AssignShapeData; cells tied only to a stiffener
                            // get a joint but keep their Id.
                            currentElement.Id = numberOfElements++;
                            if (currentElement.Id > AnalyticalModel.MaxSupportedNumberOfElements)
                            {
                                throw new AnalyticalModelException(Localizer.Strings.StringTheActualNumberOfMeshElementsExceededTheMaximumAllowedNumber0.IFormat(AnalyticalModel.MaxSupportedNumberOfElements).OnBaseSimpleExtension(), AnalyticalModelExceptionCode.NumberOfElementsExceeded);
                            }
                        }

                        if (currentElement.ShapeGeometry != null && currentElement.Width > 0 && currentElement.Height > 0)
                        {
                            // A 2 × 0.5 cell gives 4 and 0.25, so its MaxAspectRatio is 4.
                            var aspectRatio = currentElement.Width / currentElement.Height;
                            var invAspectRatio = currentElement.Height / currentElement.Width;
                            currentElement.MaxAspectRatio = Math.Max(aspectRatio, invAspectRatio);
                            wAspects = Math.Max(aspectRatio, wAspects);
                            hAspects = Math.Max(invAspectRatio, hAspects);
                            maxSize = Math.Max(Math.Max(currentElement.Width, currentElement.Height), maxSize);
                            minSize = Math.Min(Math.Min(currentElement.Width, currentElement.Height), minSize);
                        }

                        // The joint is at the cell's MinX/MinY corner, which is grid point
                        // (linesX[column], linesY[row]); every branch below lands on the same grid
                        // point through a neighbour's corner.
                        model.AddJoint(new MeshJoint(new Point(currentElement.BoundingBox.MinX, currentElement.BoundingBox.MinY), jointCounter++, rowIndex, columnIndex));
                        ProcessConnections(model, rowIndex, columnIndex);
                        lastElementFurherRight = currentElement;
                        continue;
                    }

                    // Closes a run of used cells in this row by placing a joint at the MaxX corner
                    // of the last used cell; the run is then cleared so this happens once per run.
                    if (lastElementFurherRight != null
                        && (lastElementFurherRight.ShapeGeometry != null || lastElementFurherRight.IsHorizontalStiffenerRelated))
                    {
                        model.AddJoint(new MeshJoint(new Point(lastElementFurherRight.BoundingBox.MaxX, lastElementFurherRight.BoundingBox.MinY), jointCounter++, rowIndex, columnIndex));
                        ProcessConnections(model, rowIndex, columnIndex);
                        lastElementFurherRight = null;
                        continue;
                    }

                    // Row 0 has no previous row whose cells could own this grid point.
                    if (rowIndex == 0)
                    {
                        continue;
                    }

                    // The first fallback is the cell in the previous row at this column (its
                    // MinX/MaxY corner); the second is the previous row's previous column (its
                    // MaxX/MaxY corner).
                    if (elementAtNorth?.ShapeGeometry != null || elementAtNorth?.IsVerticalStiffenerRelated == true)
                    {
                        model.AddJoint(new MeshJoint(new Point(elementAtNorth.BoundingBox.MinX, elementAtNorth.BoundingBox.MaxY), jointCounter++, rowIndex, columnIndex));
                        ProcessConnections(model, rowIndex, columnIndex);
                    }
                    else if (diagElementNwOrigin?.ShapeGeometry != null)
                    {
                        model.AddJoint(new MeshJoint(new Point(diagElementNwOrigin.BoundingBox.MaxX, diagElementNwOrigin.BoundingBox.MaxY), jointCounter++, rowIndex, columnIndex));
                        ProcessConnections(model, rowIndex, columnIndex);
                    }
                }
            }
            // The counter started at 1, so one is taken off to give the count.
            model.NumberOfElements = numberOfElements - 1;

            double maxAspectRatio = Math.Max(hAspects, wAspects);
            // The sentinels stay unchanged when no shaped cell has a positive width and height,
            // and the statistics are then null.
            model.MaxAspectRatio = maxAspectRatio > double.MinValue ? maxAspectRatio : (double?)null;
            model.MaxElementSize = maxSize > double.MinValue ? maxSize : (double?)null;
            model.MinElementSize = minSize < double.MaxValue ? minSize : (double?)null;
        }

        private NtsGeometry SafeIntersection(NtsGeometry g1, NtsGeometry g2)
        {
            //It is possible that the geometries have precision issues (points too close, geometries that don’t intersect where they should, etc.). 
            //The effect can be very strange results from the overlay methods, including things like lines or colinear polygons, tiny areas which should be empty, intersections missing small areas, etc. 
            try
            {
                // Overlay on geometries with precision problems can throw; in that case the code
                // below tries once more on adjusted copies.
                return g1.Intersection(g2);
            }
            catch (Exception)
            {
                // Both references are replaced by their reduced and snapped forms before the
                // retry; if the retry also throws, the exception propagates.
                NtsGeometryHelper.ReduceAndSnap(ref g1, ref g2);
                return g1.Intersection(g2);
            }
        }

        /// <summary>
        /// Marks the cells covered by each stiffener with a vertical and/or horizontal flag and
        /// builds polygons for those cells. Each endpoint is snapped to the nearest grid line
        /// index.
        /// </summary>
        private void AssignObjectData(IList<ILinearObject> objects, CancellationChecker cancellationToken)
        {
            foreach (ILinearObject linearObj in objects)
            {
                var start = linearObj.StartPoint;
                var end = linearObj.EndPoint;

                double tstsRatioW;
                int elementXStart = MeshMath.FindNearestIndex(_lines.LinesX, MeshMath.RoundToPrecision(start.X), out tstsRatioW);
                int elementXEnd = MeshMath.FindNearestIndex(_lines.LinesX, MeshMath.RoundToPrecision(end.X), out tstsRatioW);
                int elementYStart = MeshMath.FindNearestIndex(_lines.LinesY, MeshMath.RoundToPrecision(start.Y), out tstsRatioW);
                int elementYEnd = MeshMath.FindNearestIndex(_lines.LinesY, MeshMath.RoundToPrecision(end.Y), out tstsRatioW);

                // Stiffeners with any endpoint whose nearest-line lookup returns a negative index
                // are skipped entirely.
                if (elementXStart < 0 || elementXEnd < 0 || elementYStart < 0 || elementYEnd < 0)
                {
                    continue;
                }

                if (DefinitionsHelper.IsVertical(linearObj))
                {
                    elementYEnd--;
                }

                if (DefinitionsHelper.IsHorizontal(linearObj))
                {
                    elementXEnd--;
                }
                for (int j = elementYStart; j <= elementYEnd; j++)
                {
                    for (int i = elementXStart; i <= elementXEnd; i++)
                    {
                        var element = GetElementAt(i, j);
                        if (element != null)
                        {
                            FillBoundingBoxData(element);
                            // Flags are OR'ed, so a cell crossed by both a vertical and a
                            // horizontal stiffener keeps both marks.
                            element.IsVerticalStiffenerRelated = (element.IsVerticalStiffenerRelated || DefinitionsHelper.IsVertical(linearObj));
                            element.IsHorizontalStiffenerRelated = (element.IsHorizontalStiffenerRelated || DefinitionsHelper.IsHorizontal(linearObj));
                            cancellationToken.ThrowIfCancellationRequested();
                        }
                    }
                }

            }
        }

        // calculate ratio of shape intersection area with mesh elements
        // and set shape to every appropriate element:
        private void AssignShapeData(IList<ShapeGeometry> shapes, MeshRequest settings)
        {
            // Counts shaped cells across all shapes, so the Ids given here run on from one shape
            // to the next.
            int numberOfElements = 0;
            foreach (var poly in shapes)
            {
                // Only the first polygon's bounding box limits the search.
                var elementsBoundingBox = poly.Shape.GetPolygon(0).BoundingBoxData;
                // iterate over nearest mesh elements and check its
                // overlapping area with shape
                var xMinIndex = MeshMath.FindSegmentIndex(_lines.LinesX, MeshMath.RoundToPrecision(elementsBoundingBox.MinX));
                // Rows span yMin..yMax inclusive and columns xMin up to but not including xMax;
                // the BoundingBox.Intersect check below drops cells in that range that do not
                // touch the box.
                var xMaxIndex = MeshMath.FindLowerBoundIndex(_lines.LinesX, MeshMath.RoundToPrecision(elementsBoundingBox.MaxX));
                var yMinIndex = MeshMath.FindSegmentIndex(_lines.LinesY, MeshMath.RoundToPrecision(elementsBoundingBox.MinY));
                var yMaxIndex = MeshMath.FindLowerBoundIndex(_lines.LinesY, MeshMath.RoundToPrecision(elementsBoundingBox.MaxY));
                for (int j = yMinIndex; j <= yMaxIndex; j++)
                {
                    for (int i = xMinIndex; i < xMaxIndex; i++)
                    {
                        var el = GetElementAt(i, j);
                        if (el != null && el.BoundingBox.Intersect(elementsBoundingBox))
                        {
                            FillBoundingBoxData(el);

                            settings.CancellationToken.ThrowIfCancellationRequested();
                            // A cell already claimed by an earlier shape in the list is not tested
                            // again, so the first shape that reaches the required ratio keeps the
                            // cell.
                            if (el.ShapeGeometry == null)
                            {
                                CalculateIntersectionArea(poly, el, settings);
                                settings.CancellationToken.ThrowIfCancellationRequested();
                            }

                            // Id <= 0 means this is the first time the cell gets a shape.
                            if (el.ShapeGeometry != null && el.Id <= 0)
                            {
                                numberOfElements++;
                                el.Id = numberOfElements;
                                if (el.Id > AnalyticalModel.MaxSupportedNumberOfElements)
                                {
                                    throw new AnalyticalModelException(Localizer.Strings.StringTheActualNumberOfMeshElementsExceededTheMaximumAllowedNumber0.IFormat(AnalyticalModel.MaxSupportedNumberOfElements).OnBaseSimpleExtension(), AnalyticalModelExceptionCode.NumberOfElementsExceeded);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the cell to the shape when their overlap covers at least the required fraction of
        /// the cell's area. The overlap is measured with SQL geometry first; if the cell is still
        /// unassigned after a partial overlap, it is measured again with NetTopologySuite.
        /// </summary>
        private void CalculateIntersectionArea(ShapeGeometry shape, MeshElement el, MeshRequest settings)
        {
            SqlGeometry interSection = shape.EffectiveSqlGeometry.STIntersection(el.SqlGeometry);
            // With defaults of 0.5 and 0.45: a 2 × 1 cell (not small) overlapped by 0.9 gives 0.45
            // and is rejected, while a 1 × 1 small cell overlapped by 0.45 gives 0.45 and is
            // accepted.
            var smallElementAreaRatio = el.IsSmallElement ? settings.SmallElementRequiredAreaRatio : settings.RequiredElementAreaRatio;
            double ratioSum = 0;
            if (interSection != null && !interSection.IsNull)
            {
                ratioSum = interSection.STArea().Value / el.Area;
                if (ratioSum >= smallElementAreaRatio)
                {
                    el.ShapeGeometry = shape;
                    el.Shape = shape.Shape;
                    el.ModelShape = shape.AnalyticalShapeData.ModelShape;
                }
            }
            settings.CancellationToken.ThrowIfCancellationRequested();

            // The second measurement runs only when SQL found some overlap below the threshold; if
            // SQL found no intersection, the ratio stays 0 and no NTS check is made.
            if (el.ShapeGeometry == null && ratioSum > 0)
            {
                var shapeGeometry = shape.EffectiveGeometry;
                var eleGeometry = el.ElementGeometry;

                var intersect = SafeIntersection(shapeGeometry, eleGeometry);
                if (intersect != null && !intersect.IsEmpty)
                {
                    ratioSum = intersect.Area / el.Area;
                    if (ratioSum >= smallElementAreaRatio)
                    {
                        el.ShapeGeometry = shape;
                        el.Shape = shape.Shape;
                        el.ModelShape = shape.AnalyticalShapeData.ModelShape;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the SQL and NTS polygons of a cell from its bounding box.
        /// </summary>
        private void FillBoundingBoxData(MeshElement element)
        {
            // SqlGeometry doubles as the "already built" marker, so cells touched by several
            // stiffeners or shapes are built only once.
            if (element.SqlGeometry != null)
            {
                return;
            }

            var bbLight = element.BoundingBox;
            var coords = new[]
                                  {
                                      new Coordinate(bbLight.MaxX, bbLight.MaxY),
                                      new Coordinate(bbLight.MinX, bbLight.MaxY),
                                      new Coordinate(bbLight.MinX, bbLight.MinY),
                                      new Coordinate(bbLight.MaxX, bbLight.MinY),
                                      new Coordinate(bbLight.MaxX, bbLight.MaxY)
                                  };
            // The SQL and NTS forms share one closed ring of five coordinates, so both describe
            // the same rectangle.
            LinearRing lring = new LinearRing(new CoordinateArraySequence(coords), _nfactory);
            var builder = CreateSqlGeometryBuilder();
            AddPointsToSqlGeometryBuilder(builder, coords, true);
            element.SqlGeometry = builder.ConstructedGeometry;
            element.ElementGeometry = new Polygon(lring, _nfactory);
        }

        private void FillElementGrid(MeshRequest settings)
        {
            FillElementGrid(_meshElements, _lines, settings.SmallElementAreaThreshold, settings.CancellationToken);
        }

        /// <summary>
        /// Attaches the most recently added joint to the corners of the up to four cells that meet
        /// at grid point (columnIndex, rowIndex), so it must be called right after AddJoint.
        /// </summary>
        private void ProcessConnections(AnalyticalModel model, int rowIndex, int columnIndex)
        {
            var diagElementSeOrigin = GetElementAt(columnIndex, rowIndex);
            // The columnIndex > 0 guards stop GetElementAt from wrapping column -1 into the
            // previous row; row -1 and row CountY already give null.
            var diagElementSwOrigin = columnIndex > 0 ? GetElementAt(columnIndex - 1, rowIndex) : null;
            var diagElementNeOrigin = GetElementAt(columnIndex, rowIndex - 1);
            var diagElementNwOrigin = columnIndex > 0 ? GetElementAt(columnIndex - 1, rowIndex - 1) : null;

            // assign the joint to the corners of the surrounding elements:
            diagElementSeOrigin?.SetBottomLeftJoint(model.Joints.Last());

            if (diagElementSwOrigin != null)
                diagElementSwOrigin.SetBottomRightJoint(model.Joints.Last());

            if (diagElementNwOrigin != null)
                diagElementNwOrigin.SetTopRightJoint(model.Joints.Last());

            if (diagElementNeOrigin != null)
                diagElementNeOrigin.SetTopLeftJoint(model.Joints.Last());
        }

        private void ProcessShapes(AnalyticalModel model, IList<ShapeGeometry> shapes, MeshRequest settings)
        {
            // Shape outlines are built after the joints exist, on the finished model.
            var modelCreator = new ModelOutlineHelper(settings.CancellationToken);
            modelCreator.BuildOutlines(model, shapes);
        }

        private void ProcessMeshElements(MeshRequest settings)
        {
            // Marks stiffener cells and assigns shapes before the model is created, because
            // ProcessJoints reads both the stiffener flags and ShapeGeometry.
            AssignObjectData(settings.Stiffeners, settings.CancellationToken);

            //calculate ratio for every rectangle and set shape to every appropriate element:
            AssignShapeData(settings.Shapes, settings);
        }

        #endregion Methods
    }
}
