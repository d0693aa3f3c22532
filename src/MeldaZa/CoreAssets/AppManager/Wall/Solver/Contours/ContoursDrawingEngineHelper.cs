/*
 * Static helpers for drawing contours. They create the colour palette, spread an element's corner
 * and center values into a dictionary keyed by location, and build legend bands over a value
 * range. They also set the legend caption and min/max text in display units, returning the
 * conversion factor. The last helper fills the per-point values of drawing elements. State is
 * shared through ContoursDrawingData: the legend list, which BuildLegendItems appends to and then
 * reformats through RefineLegendPrecision, and two point-keyed caches that let neighbouring
 * drawing elements reuse values already computed at shared points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using App.UnitDisplay;
using Codes;
using ContourEngine;
using MeshLoading;
using Pagination;
using Point3D = devDept.Geometry.Point3D;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Units.UnitSets;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours
{
    /// <summary>
    /// Helper routines for drawing contours of mesh elements.
    /// </summary>
    internal static class ContoursDrawingEngineHelper
    {
        /// <summary>
        /// Creates the color table of the given type.
        /// </summary>
        /// <param name="tableType">Color table type.</param>
        /// <returns>The color table.</returns>
        internal static IElementCollection CreateColorTable(Toggle tableType)
        {
            IElementCollection contourColorDefi = null;
            // Only the hot-to-cold and rainbow palettes are supported; any other toggle throws
            // ArgumentOutOfRangeException.
            if (tableType == Toggle.HotToCold)
            {
                contourColorDefi = new ClassicPalette();
            }
            else if (tableType == Toggle.RainbowColorTable)
            {
                contourColorDefi = new RainbowPalette();
            }
            else
            {
                throw new ArgumentOutOfRangeException(nameof (tableType), tableType, null);
            }

            return contourColorDefi;
        }

        /// <summary>
        /// Stores the corner and center values of an element by location.
        /// </summary>
        /// <param name="dict">Values by location.</param>
        /// <param name="element">Mesh element.</param>
        /// <param name="values">Element values.</param>
        internal static void FillCornerValues(Dictionary<Point3D, double> dict, MeshElement element, CornerValues values)
        {
            // Values are keyed by joint location, so a joint shared with an element filled earlier
            // is overwritten and the last element written wins.
            dict[element.TopLeftJoint.Location3D] = values.TopLeft;
            dict[element.TopRightJoint.Location3D] = values.TopRight;
            dict[element.BottomLeftJoint.Location3D] = values.BottomLeft;
            dict[element.BottomRightJoint.Location3D] = values.BottomRight;
            // The center key is built from the center's X and Y only.
            dict[new Point3D(element.Center.X, element.Center.Y)] = values.Center;
        }

        /// <summary>
        /// Checks whether a text holds only zeros and separators.
        /// </summary>
        /// <param name="s">Text to check.</param>
        /// <returns>True if the text holds only zeros and separators.</returns>
        internal static bool IsNumericText(string s)
        {
            // An empty string also passes, because All is true when there are no characters. This
            // lets the empty lower label of the open-ended reinforcement band pass the test.
            return s.All(c => c == '0' || c == '.' || c == ',');
        }

        /// <summary>
        /// Reformats the legend texts with the displacement precision when all texts are zero.
        /// </summary>
        /// <param name="data">Contours data.</param>
        private static void RefineLegendPrecision(ContoursDrawingData data)
        {
            // Every item in data.LegendItems is checked, including any that were there before this
            // build, and a single nonzero text keeps the current formatting. The switch happens
            // only when every bound shows nothing but zeros and separators, such as 0.00.
            if (data.LegendItems.All(p => IsNumericText(p.MinText) && IsNumericText(p.MaxText)))
            {
                // The chosen precision is stored on the data together with the reformatted texts.
                data.EffectiveValuePrecision = data.Parameters.DisplacementTranslationPrecision;

                foreach (ContourLegendItem legendItem in data.LegendItems)
                {
                    // An empty MinText, as on the open-ended reinforcement band, stays empty.
                    // Every other text is rendered with an F format at the displacement precision
                    // in the current culture; for example F5 turns 0.00042 into 0.00042 instead of
                    // zeros.
                    legendItem.MinText = legendItem.MinText.Length == 0 ? legendItem.MinText : legendItem.MinValue.ToString(string.Format("F{0}", data.Parameters.DisplacementTranslationPrecision), CultureInfo.CurrentCulture);
                    legendItem.MaxText = legendItem.MaxValue.ToString(string.Format("F{0}", data.Parameters.DisplacementTranslationPrecision), CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Builds the legend items for the given value range.
        /// </summary>
        /// <param name="data">Contours data.</param>
        /// <param name="map">Color table.</param>
        /// <param name="totalMinValue">Minimum value.</param>
        /// <param name="totalMaxValue">Maximum value.</param>
        /// <param name="designChecked">True if design checked; otherwise, false.</param>
        /// <returns>List of Contour Legend Items.</returns>
        internal static List<ContourLegendItem> BuildLegendItems(ContoursDrawingData data, IElementCollection map, double totalMinValue, double totalMaxValue, out bool designChecked)
        {
            List<ContourLegendItem> resultLegends = new List<ContourLegendItem>();
            designChecked = false;

            // Reinforcement envelopes get an extra open-ended lowest band. The sub-selection is
            // unboxed directly, so an envelope carrying another enum type throws
            // InvalidCastException.
            if (data.Parameters.SelectionType == ContourSelectionType.Envelope)
            {
                var sub = (DirectionalContourType)data.Parameters.SubSelection;
                if (sub == DirectionalContourType.AsX || sub == DirectionalContourType.AsY)
                {
                    designChecked = true;

                    // The first colour covers everything up to the minimum, with double.MinValue
                    // as its lower bound and no lower text.
                    resultLegends.Add(new ContourLegendItem
                    {
                        Color = map.Entries[0].Color,
                        MinValue = double.MinValue,
                        MaxValue = totalMinValue,
                        MinText = string.Empty,
                        MaxText = NumberFormatter.Format(totalMinValue, NativeNumberFormat.F10_3)
                    });

                    // The remaining Count - 1 colours split the range evenly. With min 0, max 10
                    // and 6 colours the step is 2, giving entries 1 to 5 the bands 0-2, 2-4, 4-6,
                    // 6-8 and 8-10.
                    double step = (totalMaxValue - totalMinValue) / (map.Count - 1);

                    for (int i = 1; i < map.Count; i++)
                    {
                        double traversedMinValue = i == 1 ? totalMinValue : totalMinValue + ((i - 1) * step);
                        // The last band ends exactly at the maximum, so rounding in the
                        // accumulated steps cannot leave it short of the top.
                        double traversedMaxValue = i == map.Count - 1 ? totalMaxValue : totalMinValue + (i * step);
                        resultLegends.Add(new ContourLegendItem
                        {
                            Color = map.Entries[i].Color,
                            MinValue = traversedMinValue,
                            MaxValue = traversedMaxValue,
                            MinText = NumberFormatter.Format(traversedMinValue, NativeNumberFormat.F10_3),
                            MaxText = NumberFormatter.Format(traversedMaxValue, NativeNumberFormat.F10_3)
                        });
                    }

                    // data.LegendItems receives the bands with the highest first, while the
                    // returned list keeps the order in which they were built, lowest first.
                    data.LegendItems.AddRange(resultLegends.OrderBy(p => p.MinValue).Reverse());
                    RefineLegendPrecision(data);
                    return resultLegends;
                }
            }

            // Every other selection splits the range into Count equal bands. With min -4, max 6
            // and 5 colours the step is 2, giving -4 to -2, -2 to 0, 0 to 2, 2 to 4 and 4 to 6. If
            // min equals max the step is 0 and every band collapses to that value.
            double eachColorStep = (totalMaxValue - totalMinValue) / map.Count;

            for (int i = 0; i < map.Count; i++)
            {
                double min = totalMinValue + (i * eachColorStep);
                double max = totalMinValue + ((i + 1) * eachColorStep);
                // The last band is pinned to the exact maximum, as in the reinforcement case.
                if (i == map.Count - 1)
                {
                    max = totalMaxValue;
                }

                resultLegends.Add(new ContourLegendItem
                {
                    Color = map.Entries[i].Color,
                    MinValue = min,
                    MaxValue = max,
                    MinText = NumberFormatter.Format(min, NativeNumberFormat.F10_3),
                    MaxText = NumberFormatter.Format(max, NativeNumberFormat.F10_3)
                });
            }

            // As above, the legend holds the bands highest first and the return value lowest
            // first.
            data.LegendItems.AddRange(resultLegends.OrderBy(p => p.MinValue).Reverse());
            RefineLegendPrecision(data);
            return resultLegends;
        }

        /// <summary>
        /// Sets the legend caption and info in display units and returns the unit conversion factor.
        /// </summary>
        /// <param name="engineData">Solver state.</param>
        /// <param name="contourData">Contours data.</param>
        /// <param name="contourType">Selection type.</param>
        /// <param name="subSelection">Sub selection.</param>
        /// <param name="dataIndex">Selected load combination.</param>
        /// <param name="minTotal">Minimum Total Value.</param>
        /// <param name="maxTotal">Maximum Total Value.</param>
        /// <returns>Unit conversion factor.</returns>
        internal static float ApplyLegendUnits(WallSolverState engineData, ContoursDrawingData contourData, ContourSelectionType contourType, Enum subSelection, int dataIndex, float minTotal, float maxTotal)
        {
            // These defaults, a factor of 1 and no unit symbol, remain for the cracking
            // selections, which set only a caption.
            float multiplicationFactor = 1f;
            string displayCaption = string.Empty;
            string forceUnit = string.Empty;

            // Every factor converts from the unit set of the model's unit system to the user's
            // display units. All four are computed up front even though only one is used.
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.WallUnits siUnits = WallUnitsFactory.GetWallUnits(engineData.Input.ModelInfo.UnitSystem);
            MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.WallUnits displayUnits = engineData.Input.Units;

            // Assigning Unit based on userseletion in case of Displacement.
            string dispUnit = UnitSymbolProvider.GetUnitSymbol((Enum)displayUnits.DisplacementTranslation).Symbol;
            float unitConversionDisplacement = (float)LengthConverter.GetFactor(siUnits.DisplacementTranslation, displayUnits.DisplacementTranslation);

            // Assigning Unit based on userseletion in case of ReinforcementAreaPerLength.
            string reinfUnit = UnitSymbolProvider.GetUnitSymbol(displayUnits.ReinforcementAreaPerLength).Symbol;
            float unitConversionReinforcementAreaPerLength = (float)UnitConversion.AreaPerLengthConverter.GetFactor(siUnits.ReinforcementAreaPerLength, displayUnits.ReinforcementAreaPerLength);

            // Assigning Unit based on userseletion in case of ForcesForcePerLength.
            string nForceUnit = UnitSymbolProvider.GetUnitSymbol(displayUnits.ForcesForcePerLength).Symbol;
            float unitConversionForcesForcePerLength = (float)UnitConversion.ForcePerLengthUnitConverter.GetFactor(siUnits.ForcesForcePerLength, displayUnits.ForcesForcePerLength);

            // Assigning Unit based on userseletion in case of ForcesMomentPerLength.
            string mForceUnit = UnitSymbolProvider.GetUnitSymbol(displayUnits.ForcesMomentPerLength).Symbol;
            float unitConversionForcesMomentPerLength = (float)UnitConversion.MomentPerLengthConverter.GetFactor(siUnits.ForcesMomentPerLength, displayUnits.ForcesMomentPerLength);

            // Each sub-selection picks its caption, factor and unit symbol. An unknown value, or a
            // sub-selection of the wrong enum type, throws.
            if (contourType == ContourSelectionType.Envelope)
            {
                if (subSelection is DirectionalContourType t)
                {
                    switch (t)
                    {
                        case DirectionalContourType.DxPositive:
                            displayCaption = "Dx+";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case DirectionalContourType.DxNegative:
                            displayCaption = "Dx-";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case DirectionalContourType.DyPositive:
                            displayCaption = "Dy+";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case DirectionalContourType.DyNegative:
                            displayCaption = "Dy-";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case DirectionalContourType.DzPositive:
                            displayCaption = "Dz+";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case DirectionalContourType.DzNegative:
                            displayCaption = "Dz-";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case DirectionalContourType.AsX:
                            displayCaption = "Asx";
                            multiplicationFactor = unitConversionReinforcementAreaPerLength;
                            forceUnit = reinfUnit;
                            break;

                        case DirectionalContourType.AsY:
                            displayCaption = "Asy";
                            multiplicationFactor = unitConversionReinforcementAreaPerLength;
                            forceUnit = reinfUnit;
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else if (contourType == ContourSelectionType.Service || contourType == ContourSelectionType.Design)
            {
                if (subSelection is ContourQuantityType type)
                {
                    switch (type)
                    {
                        case ContourQuantityType.Dx:
                            displayCaption = "Dx";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case ContourQuantityType.Dy:
                            displayCaption = "Dy";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case ContourQuantityType.Dz:
                            displayCaption = "Dz";
                            multiplicationFactor = unitConversionDisplacement;
                            forceUnit = dispUnit;
                            break;

                        case ContourQuantityType.Nxx:
                            displayCaption = "Nxx";
                            multiplicationFactor = unitConversionForcesForcePerLength;
                            forceUnit = nForceUnit;
                            break;

                        case ContourQuantityType.Nyy:
                            displayCaption = "Nyy";
                            multiplicationFactor = unitConversionForcesForcePerLength;
                            forceUnit = nForceUnit;
                            break;

                        case ContourQuantityType.Nxy:
                            displayCaption = "Nxy";
                            multiplicationFactor = unitConversionForcesForcePerLength;
                            forceUnit = nForceUnit;
                            break;

                        case ContourQuantityType.Mxx:
                            displayCaption = "Mxx";
                            multiplicationFactor = unitConversionForcesMomentPerLength;
                            forceUnit = mForceUnit;
                            break;

                        case ContourQuantityType.Myy:
                            displayCaption = "Myy";
                            multiplicationFactor = unitConversionForcesMomentPerLength;
                            forceUnit = mForceUnit;
                            break;

                        case ContourQuantityType.Mxy:
                            displayCaption = "Mxy";
                            multiplicationFactor = unitConversionForcesMomentPerLength;
                            forceUnit = mForceUnit;
                            break;

                        // Both cracking variants share one caption and keep the factor of 1 with
                        // an empty unit symbol.
                        case ContourQuantityType.ReinfCrackingWithLimitingStress:
                            displayCaption = "Crk";
                            break;

                        case ContourQuantityType.ReinfCrackingWithCrackWidth:
                            displayCaption = "Crk";
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                // Any selection type other than envelope, service or design is rejected.
                throw new ArgumentOutOfRangeException(nameof(contourType), contourType, null);
            }

            // With null contour data only the factor is computed and returned.
            if (contourData != null)
            {
                contourData.LegendCaption = $"{displayCaption}";
                // Both bounds are scaled by the same factor before formatting; for example, a
                // factor of 1000 turns a maximum of 0.0025 into 2.5, shown with the unit symbol.
                contourData.LegendInfo = $"Max = {NumberFormatter.Format(maxTotal * multiplicationFactor, NativeNumberFormat.F10_3, "")} {forceUnit}; Min = {NumberFormatter.Format(minTotal * multiplicationFactor, NativeNumberFormat.F10_3, "")} {forceUnit}";
            }

            // The factor is returned so the same conversion can be applied outside this method.
            return multiplicationFactor;
        }

        /// <summary>
        /// Fills the point values of a drawing element, using and updating the values cache.
        /// </summary>
        /// <param name="recursive">True to take the displacement values from the point values.</param>
        /// <param name="foundElement">Drawing element.</param>
        /// <param name="data">Contours data.</param>
        /// <param name="element">Mesh element.</param>
        internal static void CacheElementValues(bool recursive, DrawingElement foundElement, ContoursDrawingData data, MeshElement element)
        {
            // Each point's value comes from the shared cache when an earlier element has already
            // produced one at an equal point. Otherwise it is interpolated from the mesh element's
            // nodal values and stored, so neighbouring elements agree where their points coincide.
            for (int i = 0; i < foundElement.Points.Length; i++)
            {
                Point3D point = foundElement.Points[i];
                if (data.ElementValuesCache.TryGetValue(point, out double value))
                {
                    foundElement.PointValues[i] = value;
                }
                else
                {
                    value = ElementInterpolator.InterpolateAtPoint2D(element, element.NodalValues, point);
                    foundElement.PointValues[i] = value;
                    data.ElementValuesCache[point] = value;
                }
            }

            // When recursive is set, the displacement values are the point values just computed.
            // CopyTo needs DisplacementValues allocated and at least as long as PointValues.
            if (recursive)
            {
                foundElement.PointValues.CopyTo(foundElement.DisplacementValues, 0);

                for (int i = 0; i < foundElement.Points.Length; i++)
                {
                    Point3D point = foundElement.Points[i];
                    // This overwrites any displacement already cached at these points.
                    data.ElementDisplacementValuesCache[point] = foundElement.DisplacementValues[i];
                }
            }
            else
            {
                // Displacement values are filled only when both the drawing element and the mesh
                // element carry displacement arrays; otherwise they are left unchanged.
                if (foundElement.DisplacementValues != null && element.DisplacementValues != null)
                {
                    for (int i = 0; i < foundElement.Points.Length; i++)
                    {
                        Point3D point = foundElement.Points[i];
                        // Same cache-or-interpolate rule as for the point values, this time using
                        // the mesh element's displacement values and the displacement cache.
                        if (data.ElementDisplacementValuesCache.TryGetValue(point, out double value))
                        {
                            foundElement.DisplacementValues[i] = value;
                        }
                        else
                        {
                            value = ElementInterpolator.InterpolateAtPoint2D(element, element.DisplacementValues, point);
                            foundElement.DisplacementValues[i] = value;
                            data.ElementDisplacementValuesCache[point] = value;
                        }
                    }
                }
            }
        }
    }
}
