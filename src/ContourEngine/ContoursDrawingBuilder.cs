/*
 * Turns a solved wall's results into colored contour polygons, failure hatching, warnings and
 * value caches for one selected result quantity. CreateDrawingData reads the value range and the
 * legend first. It then walks the analytical grid row by row. Each plate element is split into
 * four triangles around its center, and each triangle is classified against every legend interval;
 * TryCreateDrawingElement cuts the matching polygon out of it. Elements that fail design are
 * filled and hatched instead of contoured. Stiffener joint values are collected last into the same
 * ContoursDrawingData.
 */
using System.Collections.Generic;
using System.Drawing;
using Codes;
using MeshGeneration;
using MeshLoading;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Results;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using Point3D = MeldaZa.CoreAssets.Infrastructure.Data.Point3D;

namespace ContourEngine
{
    /// <summary>
    /// Holds no fields, so every call to CreateDrawingData works only on its arguments and the
    /// objects it creates.
    /// </summary>
    internal sealed class ContoursDrawingBuilder
    {
        /// <summary>
        /// Case that a triangle reports when it lies wholly within the current legend interval; an
        /// element is drawn as one quad only when all four of its triangles report it.
        /// </summary>
        private const OptionKind InsideCase = OptionKind.Inside;

        /// <summary>
        /// Returns the shared ContoursDrawingData.Invalid when Selected is outside 0 to 254, when
        /// the provider has neither a range nor values, or when any plate element lacks values. In
        /// that last case, work already done for earlier elements is dropped. Otherwise returns a
        /// new result holding polygons, hatch lines, warnings and the caches.
        /// </summary>
        public ContoursDrawingData CreateDrawingData(WallSolverState element, ContoursDrawingParameters parameters)
        {
            // selection type check
            if (parameters.Selected < 0 || parameters.Selected > 254)
                return ContoursDrawingData.Invalid;

            ContourValueProvider contourValuesProvider = new ContourValueProvider(element);
            var result = new ContoursDrawingData(parameters);

            // Both flags matter below: hasRange decides whether limits and legend items exist, and
            // hasValues alone is enough to go on and fill the per-element caches.
            bool hasRange = contourValuesProvider.TryGetRange(parameters.SelectionType, parameters.SubSelection, parameters.Selected, out var valueLowerBound, out var valueUpperBound, out var hasValues);
            // With values but no range, drawing continues with limits of 0 and an empty legend
            // list. Elements then get cached values and failure hatching but no contour polygons.
            if (!hasRange && !hasValues)
            {
                return ContoursDrawingData.Invalid;
            }

            // The factor converts raw solver values into legend units. It is applied to the
            // limits, to every element's corner values and to stiffener joint values, so all
            // cached numbers share one unit.
            float conversionFactor = ContoursDrawingEngineHelper.ApplyLegendUnits(element, result, parameters.SelectionType, parameters.SubSelection, parameters.Selected, valueLowerBound, valueUpperBound);

            IElementCollection colorTable = ContoursDrawingEngineHelper.CreateColorTable(parameters.ColorTable);

            // The bounds are scaled here, so legend items and all comparisons in Classify use
            // converted units, matching the scaled nodal values.
            result.MinValue = hasRange ? valueLowerBound * conversionFactor : 0;
            result.MaxValue = hasRange ? valueUpperBound * conversionFactor : 0;

            // Displacement limits are copied from the contour limits rather than computed
            // separately.
            result.DisplacementMaxValue = result.MaxValue;
            result.DisplacementMinValue = result.MinValue;

            bool colorsAreSingle = false;
            // colorsAreSingle comes from building the legend and is passed to every triangle's
            // SetCorners. It stays false when there is no range.
            var contourLegendItems = hasRange ? ContoursDrawingEngineHelper.BuildLegendItems(result, colorTable, result.MinValue, result.MaxValue, out colorsAreSingle) : new List<ContourLegendItem>();

            #region analytical model analysis

            // numX and numY are the grid sizes used to address elements by column m and row n.
            int numX = element.OriginalAnalyticalModel.Lines.CountX;
            int numY = element.OriginalAnalyticalModel.Lines.CountY;
            GridLines2 meshingLines = element.OriginalAnalyticalModel.Lines;
            bool warningAdded = false;
            // The four cells are created once and reused for every element. UpdateCells overwrites
            // their corners and edge points before each element is classified.
            ExtendedTriangleCell contourEdgePointsProvider = new ExtendedTriangleCell("Bottom");
            ExtendedTriangleCell contourEdgePointsProvider_SouthWest = new ExtendedTriangleCell("Left");
            ExtendedTriangleCell contourEdgePointsProvider_NorthEast = new ExtendedTriangleCell("Top");
            ExtendedTriangleCell contourEdgePointsProvider_SouthEast = new ExtendedTriangleCell("Right");
            // Reserves room for four triangles times three per element before the loop, for
            // example 1200 slots for 100 elements.
            ListHelper.EnsureTotalCapacity(result.Elements, element.OriginalAnalyticalModel.NumberOfElements * 4 * 3);
            {
                // Rows run in the outer loop and columns in the inner one, so polygons are
                // appended row by row from n = 0.
                for (int n = 0; n < numY; n++)
                {
                    for (int m = 0; m < numX; m++)
                    {
                        MeshElement meshElement = element.OriginalAnalyticalModel.GetElementAt(m, n);
                        // Grid slots without an element, or elements without a plate label
                        // assignment, produce nothing and are not counted as failures.
                        if (meshElement?.ModelShape?.Assignments?.PlateLabel == null) continue;
                        int elementId = meshElement.Id;

                        // One missing element aborts the whole drawing instead of leaving a hole.
                        if (!contourValuesProvider.TryGetElementValues(elementId, parameters.SelectionType, parameters.SubSelection, parameters.Selected, out CornerValues nodalValues))
                            return ContoursDrawingData.Invalid;

                        // The center value is interpolated from the still unscaled corner values
                        // before Scale runs.
                        nodalValues.Center = ElementInterpolator.InterpolateAtPoint3D(meshElement, nodalValues, new Point3D(meshElement.Center.X, meshElement.Center.Y));
                        nodalValues.Scale(conversionFactor);
                        // The scaled values are stored on the mesh element itself and in the
                        // result keyed by element Id, so a repeated Id would overwrite the earlier
                        // entry.
                        meshElement.NodalValues = nodalValues;
                        result.ElementNodalValues[meshElement.Id] = nodalValues;

                        ContoursDrawingEngineHelper.FillCornerValues(result.ElementValuesCache, meshElement, nodalValues);

                        // A failed element is still cached above, but it is hatched and filled
                        // instead of contoured.
                        bool elementIsInvalid = contourValuesProvider.ShouldCheckDesignFailure(elementId, parameters.SelectionType, parameters.SubSelection);
                        if (elementIsInvalid) // element invalid drawing
                        {
                            Color hatchColor = colorTable.HatchColor.Color;

                            // The hatch uses the grid lines around cell (m, n), so LinesX must
                            // hold index m + 1 and LinesY must hold index n + 1.
                            double leftX = meshingLines.LinesX[m];
                            double rightX = meshingLines.LinesX[m + 1];
                            double centerX = (leftX + rightX) * 0.5;
                            double bottomY = meshingLines.LinesY[n];
                            double topY = meshingLines.LinesY[n + 1];
                            double centerY = (bottomY + topY) * 0.5;

                            // Three parallel diagonals form the hatch. For a cell from 0 to 2 on
                            // both axes they run (0,0)-(2,2), (1,0)-(2,1) and (0,1)-(1,2).
                            result.Lines.Add(new ColoredSegment(new Point3D(leftX, bottomY), new Point3D(rightX, topY), hatchColor, meshElement));
                            result.Lines.Add(new ColoredSegment(new Point3D(centerX, bottomY), new Point3D(rightX, centerY), hatchColor, meshElement));
                            result.Lines.Add(new ColoredSegment(new Point3D(leftX, centerY), new Point3D(centerX, topY), hatchColor, meshElement));
                            
                            // Marks the CornerValues instance that was already stored on the
                            // element and in ElementNodalValues.
                            nodalValues.DesignFailed = true;
                        }

                        // warningAdded makes sure a single warning covers all failed elements,
                        // however many there are.
                        if (elementIsInvalid && !warningAdded)
                        {
                            result.Warnings.Add(OutputMessage.FromString(MeldaZa.CoreAssets.Localizer.Strings.StringReinforcementDesignResultsAreIncomplete_FailedLocationsAreMarkedWithDiagonalPattern));
                            warningAdded = true;
                        }

                        if (elementIsInvalid)
                        {
                            // create element filling
                            DrawingElement elementFilling = new DrawingElement(new[]
                            {
                                meshElement.TopRightJoint.Location, meshElement.TopLeftJoint.Location,
                                meshElement.BottomLeftJoint.Location, meshElement.BottomRightJoint.Location
                            });
                            // The fill uses the color table's invalid-element color, not a legend
                            // color, so failed areas do not read as a value band.
                            elementFilling.Color = colorTable.InvalidElement.Color;
                            elementFilling.Id = meshElement.Id;
                            ContoursDrawingEngineHelper.CacheElementValues(parameters.IsValid(), elementFilling, result, meshElement);

                            result.Elements.Add(elementFilling);
                            // Skips the legend loop, so a failed element gets only its hatch and
                            // fill.
                            continue;
                        }

                        // Loads the four triangles of this element with corner positions, corner
                        // values and half-way edge points before any Classify call.
                        UpdateCells(meshElement, ref contourEdgePointsProvider, ref contourEdgePointsProvider_SouthWest, ref contourEdgePointsProvider_NorthEast, ref contourEdgePointsProvider_SouthEast, nodalValues, colorsAreSingle);

                        // Each legend interval is tested in order. One element can add polygons
                        // for several intervals when its values span more than one band.
                        for (int i = 0; i < contourLegendItems.Count; i++)
                        {
                            ContourLegendItem contourLegendItem = contourLegendItems[i];
                            // The first and last flags are passed to Classify along with the
                            // interval bounds.
                            bool isLast = i == contourLegendItems.Count - 1;
                            bool isFirst = i == 0;

                            // All four triangles must be classified against the same interval
                            // before the inside test and the polygon cuts read their cases.
                            contourEdgePointsProvider.Classify(contourLegendItem.MinValue, contourLegendItem.MaxValue, isLast, isFirst);
                            contourEdgePointsProvider_SouthWest.Classify(contourLegendItem.MinValue, contourLegendItem.MaxValue, isLast, isFirst);
                            contourEdgePointsProvider_NorthEast.Classify(contourLegendItem.MinValue, contourLegendItem.MaxValue, isLast, isFirst);
                            contourEdgePointsProvider_SouthEast.Classify(contourLegendItem.MinValue, contourLegendItem.MaxValue, isLast, isFirst);

                            // Polygons added from this index on belong to the current interval, so
                            // only they get its color below.
                            int startOfGeneratedElements = result.Elements.Count; // we will change color for added elements
                            // When every triangle lies within the interval, the whole quad is
                            // emitted as one polygon instead of four triangles.
                            bool isInsideInterval = contourEdgePointsProvider.HasCase(InsideCase) && contourEdgePointsProvider_SouthWest.HasCase(InsideCase) && contourEdgePointsProvider_NorthEast.HasCase(InsideCase) && contourEdgePointsProvider_SouthEast.HasCase(InsideCase);
                            if (isInsideInterval)  // The Element is inside interval
                            {
                                result.Elements.Add(
                                    new DrawingElement(new[]
                                    {
                                        meshElement.TopRightJoint.Location, meshElement.TopLeftJoint.Location,
                                        meshElement.BottomLeftJoint.Location, meshElement.BottomRightJoint.Location
                                    }) {Id = meshElement.Id});
                            }
                            else
                            {
                                // Triangles are cut in the order bottom, right side, left side,
                                // top. Each one that has no polygon for this interval adds
                                // nothing.
                                if (TryCreateDrawingElement(meshElement.Id, contourEdgePointsProvider, contourLegendItem.MinValue, contourLegendItem.MaxValue, out var drawingElement))
                                    result.Elements.Add(drawingElement);
                                if (TryCreateDrawingElement(meshElement.Id, contourEdgePointsProvider_SouthEast, contourLegendItem.MinValue, contourLegendItem.MaxValue, out drawingElement))
                                    result.Elements.Add(drawingElement);
                                if (TryCreateDrawingElement(meshElement.Id, contourEdgePointsProvider_SouthWest, contourLegendItem.MinValue, contourLegendItem.MaxValue, out drawingElement))
                                    result.Elements.Add(drawingElement);
                                if (TryCreateDrawingElement(meshElement.Id, contourEdgePointsProvider_NorthEast, contourLegendItem.MinValue, contourLegendItem.MaxValue, out drawingElement))
                                    result.Elements.Add(drawingElement);
                            }

                            // The new polygons get the interval's color, and their values are
                            // cached for this mesh element.
                            for (int j = startOfGeneratedElements; j < result.Elements.Count; j++) // change new added elements
                            {
                                DrawingElement element1 = result.Elements[j];
                                element1.Color = contourLegendItem.Color;
                                ContoursDrawingEngineHelper.CacheElementValues(parameters.IsValid(), element1, result, meshElement);
                            }

                            // An element wholly within one interval is finished; later intervals
                            // are not tested for it.
                            if (isInsideInterval)
                                break;
                        }
                    }
                }
            }
            #endregion

            // Stiffener values are computed only after all plate elements, and only when the plate
            // loop did not abort.
            ComputeStiffenerValues(element, parameters, result, contourValuesProvider, conversionFactor);

            return result;
        }

        /// <summary>
        /// Fills StiffenerNodeValuesCache with one converted value per stiffener joint, keyed by
        /// joint id.
        /// </summary>
        private static void ComputeStiffenerValues(WallSolverState element, ContoursDrawingParameters parameters, ContoursDrawingData result, ContourValueProvider contourValuesProvider, float conversionFactor)
        {
            foreach (LinearMeshElement stiffenerElement in element.OriginalAnalyticalModel.StiffenerElements)
            {
                // The ContainsKey check runs first, so a joint shared by several stiffeners is
                // looked up only once. A joint whose lookup fails gets no entry, and a later
                // stiffener using it will try again.
                if (!result.StiffenerNodeValuesCache.ContainsKey(stiffenerElement.StartJoint.JointId) &&
                    contourValuesProvider.TryGetNodeValue(stiffenerElement.StartJoint.JointId, parameters.SelectionType, parameters.SubSelection, parameters.Selected, out float startValue))
                {
                    // Scaled by the same factor as the plate values, so stiffener and plate
                    // numbers share the legend units.
                    result.StiffenerNodeValuesCache[stiffenerElement.StartJoint.JointId] = startValue * conversionFactor;
                }
                if (!result.StiffenerNodeValuesCache.ContainsKey(stiffenerElement.EndJoint.JointId) &&
                    contourValuesProvider.TryGetNodeValue(stiffenerElement.EndJoint.JointId, parameters.SelectionType, parameters.SubSelection, parameters.Selected, out float endValue))
                {
                    result.StiffenerNodeValuesCache[stiffenerElement.EndJoint.JointId] = endValue * conversionFactor;
                }
            }
        }

        #region Private Methods
        /// <summary>
        /// Creates a drawing for given inputs
        /// </summary>
        /// <param name="id">Id of the mesh element</param>
        /// <param name="contourEdgePointsProvider">Classified triangle cell</param>
        /// <param name="minValue">lower bound of the contour interval</param>
        /// <param name="maxValue">higher bound of the contour interval</param>
        /// <param name="drawingElement">Output drawing</param>
        /// <returns>true if a drawing was created</returns>
        private static bool TryCreateDrawingElement(int id, ExtendedTriangleCell contourEdgePointsProvider, double minValue, double? maxValue, out DrawingElement drawingElement)
        {
            // Stays null for any case the switch does not list, which makes the method return
            // false.
            drawingElement = null;
            // Each case lists the polygon's vertices in order. A vertex is either a triangle
            // corner or the point on an edge where the value equals minValue or maxValue.
            switch (contourEdgePointsProvider.contourCase)
            {
                // Only the first corner's region is kept, bounded at minValue on the edges toward
                // the third and second corners.
                case OptionKind.Case1:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenThirdAndFirst(minValue), contourEdgePointsProvider.FirstCorner.Location, contourEdgePointsProvider.PointBetweenSecondAndFirst(minValue)
                        });
                    break;
                // A band crossing the two edges that meet at the first corner, bounded by minValue
                // on one side and maxValue on the other.
                case OptionKind.Case2:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenThirdAndFirst(minValue), contourEdgePointsProvider.PointBetweenThirdAndFirst(maxValue), contourEdgePointsProvider.PointBetweenSecondAndFirst(maxValue), contourEdgePointsProvider.PointBetweenSecondAndFirst(minValue)
                        });
                    break;
                case OptionKind.Case3:
                    drawingElement = new DrawingElement(new[]
                        {
                          contourEdgePointsProvider.PointBetweenThirdAndSecond(minValue), contourEdgePointsProvider.PointBetweenFirstAndSecond(minValue), contourEdgePointsProvider.SecondCorner.Location
                        });
                    break;
                // Both the first and second corners are kept, cut off at minValue on the edges
                // toward the third corner.
                case OptionKind.Case4:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenThirdAndFirst(minValue), contourEdgePointsProvider.FirstCorner.Location, contourEdgePointsProvider.SecondCorner.Location, contourEdgePointsProvider.PointBetweenThirdAndSecond(minValue)
                        });
                    break;
                case OptionKind.Case5:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenThirdAndFirst(minValue), contourEdgePointsProvider.PointBetweenThirdAndFirst(maxValue), contourEdgePointsProvider.PointBetweenSecondAndFirst(maxValue), contourEdgePointsProvider.SecondCorner.Location, contourEdgePointsProvider.PointBetweenThirdAndSecond(minValue)
                        });
                    break;
                case OptionKind.Case6:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenThirdAndSecond(minValue), contourEdgePointsProvider.PointBetweenThirdAndSecond(maxValue), contourEdgePointsProvider.PointBetweenFirstAndSecond(maxValue), contourEdgePointsProvider.PointBetweenFirstAndSecond(minValue)
                        });
                    break;
                case OptionKind.Case7:
                    drawingElement = new DrawingElement(new[]
                        {
                        contourEdgePointsProvider.PointBetweenThirdAndSecond(minValue),contourEdgePointsProvider.PointBetweenThirdAndFirst(minValue), contourEdgePointsProvider.FirstCorner.Location,contourEdgePointsProvider.PointBetweenFirstAndSecond(maxValue), contourEdgePointsProvider.PointBetweenThirdAndSecond(maxValue)
                    });
                    break;
                case OptionKind.Case8:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenThirdAndFirst(minValue), contourEdgePointsProvider.PointBetweenThirdAndSecond(minValue), contourEdgePointsProvider.PointBetweenThirdAndSecond(maxValue), contourEdgePointsProvider.PointBetweenThirdAndFirst(maxValue)
                        });
                    break;
                case OptionKind.Case9:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.ThirdCorner.Location, contourEdgePointsProvider.PointBetweenFirstAndThird(minValue), contourEdgePointsProvider.PointBetweenSecondAndThird(minValue)
                        });
                    break;
                case OptionKind.Case10:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.ThirdCorner.Location,contourEdgePointsProvider.FirstCorner.Location, contourEdgePointsProvider.PointBetweenSecondAndFirst(minValue), contourEdgePointsProvider.PointBetweenSecondAndThird(minValue)
                        });
                    break;
                case OptionKind.Case11:
                    drawingElement = new DrawingElement(new[]
                        {
                    contourEdgePointsProvider.ThirdCorner.Location,contourEdgePointsProvider.PointBetweenThirdAndFirst(maxValue),  contourEdgePointsProvider.PointBetweenSecondAndFirst(maxValue),contourEdgePointsProvider.PointBetweenSecondAndFirst(minValue), contourEdgePointsProvider.PointBetweenSecondAndThird(minValue)
                        });
                    break;
                case OptionKind.Case12:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.ThirdCorner.Location, contourEdgePointsProvider.PointBetweenFirstAndThird(minValue),contourEdgePointsProvider.PointBetweenFirstAndSecond(minValue), contourEdgePointsProvider.SecondCorner.Location
                        });
                    break;
                // Returns the whole triangle. The caller uses this only when some, but not all, of
                // the four triangles are inside the interval.
                case OptionKind.Inside:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.FirstCorner.Location, contourEdgePointsProvider.SecondCorner.Location, contourEdgePointsProvider.ThirdCorner.Location
                        });
                    break;
                case OptionKind.Case14:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.ThirdCorner.Location, contourEdgePointsProvider.PointBetweenThirdAndFirst(maxValue), contourEdgePointsProvider.PointBetweenSecondAndFirst(maxValue), contourEdgePointsProvider.SecondCorner.Location
                        });
                    break;
                case OptionKind.Case15:
                    drawingElement = new DrawingElement(new[]
                        {
                    contourEdgePointsProvider.ThirdCorner.Location, contourEdgePointsProvider.PointBetweenFirstAndThird(minValue), contourEdgePointsProvider.PointBetweenFirstAndSecond(minValue),contourEdgePointsProvider.PointBetweenFirstAndSecond(maxValue),  contourEdgePointsProvider.PointBetweenThirdAndSecond(maxValue)
                        });
                    break;
                case OptionKind.Case16:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.ThirdCorner.Location, contourEdgePointsProvider.FirstCorner.Location,contourEdgePointsProvider.PointBetweenFirstAndSecond(maxValue), contourEdgePointsProvider.PointBetweenThirdAndSecond(maxValue)
                        });
                    break;
                case OptionKind.Case17:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.ThirdCorner.Location, contourEdgePointsProvider.PointBetweenThirdAndFirst(maxValue), contourEdgePointsProvider.PointBetweenThirdAndSecond(maxValue)
                        });
                    break;
                case OptionKind.Case18:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenFirstAndThird(minValue), contourEdgePointsProvider.PointBetweenFirstAndThird(maxValue), contourEdgePointsProvider.PointBetweenSecondAndThird(maxValue), contourEdgePointsProvider.PointBetweenSecondAndThird(minValue)
                        });
                    break;
                case OptionKind.Case19:
                    drawingElement = new DrawingElement(new[]
                        {
                           contourEdgePointsProvider.PointBetweenSecondAndThird(minValue),  contourEdgePointsProvider.PointBetweenSecondAndThird(maxValue), contourEdgePointsProvider.PointBetweenFirstAndThird(maxValue), contourEdgePointsProvider.FirstCorner.Location, contourEdgePointsProvider.PointBetweenSecondAndFirst(minValue)
                        });
                    break;
                case OptionKind.Case20:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenSecondAndThird(minValue), contourEdgePointsProvider.PointBetweenSecondAndThird(maxValue), contourEdgePointsProvider.PointBetweenSecondAndFirst(maxValue), contourEdgePointsProvider.PointBetweenSecondAndFirst(minValue)
                        });
                    break;
                case OptionKind.Case21:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenFirstAndThird(maxValue), contourEdgePointsProvider.PointBetweenFirstAndThird(minValue), contourEdgePointsProvider.PointBetweenFirstAndSecond(minValue), contourEdgePointsProvider.SecondCorner.Location, contourEdgePointsProvider.PointBetweenSecondAndThird(maxValue)
                        });
                    break;
                case OptionKind.Case22:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenFirstAndThird(maxValue), contourEdgePointsProvider.FirstCorner.Location, contourEdgePointsProvider.SecondCorner.Location, contourEdgePointsProvider.PointBetweenSecondAndThird(maxValue)
                        });
                    break;
                case OptionKind.Case23:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenSecondAndThird(maxValue), contourEdgePointsProvider.PointBetweenSecondAndFirst(maxValue), contourEdgePointsProvider.SecondCorner.Location
                        });
                    break;
                case OptionKind.Case24:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenFirstAndThird(minValue), contourEdgePointsProvider.PointBetweenFirstAndThird(maxValue), contourEdgePointsProvider.PointBetweenFirstAndSecond(maxValue), contourEdgePointsProvider.PointBetweenFirstAndSecond(minValue)
                        });
                    break;
                case OptionKind.Case25:
                    drawingElement = new DrawingElement(new[]
                        {
                            contourEdgePointsProvider.PointBetweenFirstAndThird(maxValue), contourEdgePointsProvider.FirstCorner.Location, contourEdgePointsProvider.PointBetweenFirstAndSecond(maxValue)
                        });
                    break;
            }

            // The mesh element Id is copied so every piece of the same element can be traced back
            // to it.
            if (drawingElement != null)
                drawingElement.Id = id;

            return drawingElement != null;
        }

        /// <summary>
        /// Splits the element into four triangles. Each has two adjacent joints plus the element
        /// center, with the center value taken from nodalValues.Center. The cells are passed by
        /// ref, so the caller's variables keep the updated state for Classify.
        /// </summary>
        private void UpdateCells(MeshElement meshElement, ref ExtendedTriangleCell contourEdgePointsProvider, ref ExtendedTriangleCell contourEdgePointsProvider_SouthWest, ref ExtendedTriangleCell contourEdgePointsProvider_NorthEast, ref ExtendedTriangleCell contourEdgePointsProvider_SouthEast, CornerValues nodalValues, bool colorsAreSingle)
        {
            // The center is the shared third corner of all four triangles.
            var center = new Point(meshElement.Center.X, meshElement.Center.Y);
            // Each point lies half-way from a joint toward the center. Its value is interpolated
            // below, so it carries the element's own variation rather than a straight blend.
            Point midBottomLeft = GeometryHelper.PointAlongDirection(meshElement.BottomLeftJoint.Location, center, 0.5);
            Point midBottomRight = GeometryHelper.PointAlongDirection(meshElement.BottomRightJoint.Location, center, 0.5);
            Point midTopRight = GeometryHelper.PointAlongDirection(meshElement.TopRightJoint.Location, center, 0.5);
            Point midTopLeft = GeometryHelper.PointAlongDirection(meshElement.TopLeftJoint.Location, center, 0.5);

            // Each half-way value is computed once and given to both triangles that share that
            // joint. Neighboring triangles therefore agree along their common edge.
            double valueMidBottomLeft = ElementInterpolator.InterpolateAtPoint(meshElement, nodalValues, midBottomLeft);
            double valueMidBottomRight = ElementInterpolator.InterpolateAtPoint(meshElement, nodalValues, midBottomRight);
            double valueMidTopRight = ElementInterpolator.InterpolateAtPoint(meshElement, nodalValues, midTopRight);
            double valueMidTopLeft = ElementInterpolator.InterpolateAtPoint(meshElement, nodalValues, midTopLeft);

            // Triangle on the bottom side: bottom-left, bottom-right and center.
            contourEdgePointsProvider.SetCorners(meshElement.BottomLeftJoint.Location, meshElement.BottomRightJoint.Location, center, nodalValues.BottomLeft, nodalValues.BottomRight, nodalValues.Center, colorsAreSingle);
            contourEdgePointsProvider.SetEdgePoints(midBottomLeft, valueMidBottomLeft, midBottomRight,
                valueMidBottomRight);

            // Triangle on the left side: top-left, bottom-left and center.
            contourEdgePointsProvider_SouthWest.SetCorners(meshElement.TopLeftJoint.Location, meshElement.BottomLeftJoint.Location, center, nodalValues.TopLeft, nodalValues.BottomLeft, nodalValues.Center, colorsAreSingle);
            contourEdgePointsProvider_SouthWest.SetEdgePoints(midTopLeft, valueMidTopLeft, midBottomLeft,
                valueMidBottomLeft);

            // Triangle on the top side: top-right, top-left and center.
            contourEdgePointsProvider_NorthEast.SetCorners(meshElement.TopRightJoint.Location, meshElement.TopLeftJoint.Location, center, nodalValues.TopRight, nodalValues.TopLeft, nodalValues.Center, colorsAreSingle);
            contourEdgePointsProvider_NorthEast.SetEdgePoints(midTopRight, valueMidTopRight, midTopLeft,
                valueMidTopLeft);

            // Triangle on the right side: bottom-right, top-right and center.
            contourEdgePointsProvider_SouthEast.SetCorners(meshElement.BottomRightJoint.Location, meshElement.TopRightJoint.Location, center, nodalValues.BottomRight, nodalValues.TopRight, nodalValues.Center, colorsAreSingle);
            contourEdgePointsProvider_SouthEast.SetEdgePoints(midBottomRight, valueMidBottomRight, midTopRight,
                valueMidTopRight);
        }
        #endregion
    }
}
