/*
 * Reads solver results for one contour selection (an envelope, or a service or design combination,
 * plus a sub-selection) and turns them into corner values per plate element and single values per
 * node. Each value that is read is rounded to 7 decimals and cached by id. TryGetRange walks every
 * plate element and every stiffener end joint through the same lookups to find the overall minimum
 * and maximum. For reinforcement and crack-width selections, elements whose flexure design failed
 * are left out of the range; ShouldCheckDesignFailure and IsDesignFailed make that decision. The
 * shared state is the two lazily filled caches and the three references taken from the solver
 * state at construction.
 */
using MeshLoading;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using System;
using System.Collections.Generic;

namespace ContourEngine
{
    /// <summary>
    /// Provides contour values from the solver results.
    /// </summary>
    internal sealed class ContourValueProvider
    {
        /// <summary>
        ///  Model.
        /// </summary>
        private readonly AnalyticalModel model;

        /// <summary>
        /// Analysis Engine Analysis Output Data.
        /// </summary>
        private readonly EngineResultsCache outputData;

        /// <summary>
        /// Input Design Data.
        /// </summary>
        private readonly WallStorageModel inputData;

        /// <summary>
        /// Values cache element. Key and value.
        /// </summary>
        private readonly Dictionary<int, CornerValues> elementValuesCache = new Dictionary<int, CornerValues>();

        /// <summary>
        /// Values cache node. Key and value.
        /// </summary>
        private readonly Dictionary<int, float> nodeValuesCache = new Dictionary<int, float>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ContourValueProvider"/> class.
        /// </summary>
        /// <param name="engine">Solver Engine.</param>
        public ContourValueProvider(WallSolverState engine)
        {
            // These three references are read only once. If the solver state later swaps any of
            // these objects, this instance keeps the ones it read here. outputData may be null, so
            // every query method checks it before doing anything else.
            model = engine.OriginalAnalyticalModel;
            outputData = engine.EngineResultsCache;
            inputData = engine.Input;
        }

        /// <summary>
        /// Returns float rounding value to 7 decimal places.
        /// </summary>
        /// <param name="input">Input float value.</param>
        /// <returns>Round off value.</returns>
        public float Round(float input)
        {
            // The float is widened to double, rounded to 7 decimals with Math.Round's default
            // to-even midpoint rule, and narrowed back. The result is the float nearest to that
            // decimal; for example 0.123456789f becomes about 0.1234568f.
            return (float)Math.Round(input, 7);
        }

        /// <summary>
        /// Returns double rounding value to 7 decimal places.
        /// </summary>
        /// <param name="input">Input double value.</param>
        /// <returns>Round off value.</returns>
        public double Round(double input)
        {
            // Same 7-decimal rounding for doubles. Float arguments bind to the float overload, so
            // the range and value lookups in this class use that one.
            return Math.Round(input, 7);
        }

        /// <summary>
        /// Gets the range of the contour values over the model.
        /// </summary>
        /// <param name="type">Selection type.</param>
        /// <param name="subType">Sub selection.</param>
        /// <param name="data">Load combination index.</param>
        /// <param name="minTotal">Minimum value.</param>
        /// <param name="maxTotal">Maximum value.</param>
        /// <returns>True if any value was found.</returns>
        public bool TryGetRange(ContourSelectionType type, Enum subType, int data, out float minTotal, out float maxTotal)
        {
            // Overload for callers that do not need to know whether any element was skipped for a
            // failed design; that flag is discarded.
            return TryGetRange(type, subType, data, out minTotal, out maxTotal, out _);
        }

        /// <summary>
        /// Gets the range of the contour values over the model.
        /// </summary>
        /// <param name="type">Selection type.</param>
        /// <param name="subType">Sub selection.</param>
        /// <param name="data">Load combination index.</param>
        /// <param name="minTotal">Minimum value.</param>
        /// <param name="maxTotal">Maximum value.</param>
        /// <param name="designChecked">True if a failed design was found.</param>
        /// <returns>True if any value was found.</returns>
        public bool TryGetRange(ContourSelectionType type, Enum subType, int data, out float minTotal, out float maxTotal, out bool designChecked)
        {
            // The bounds start from opposite extremes so the first value found sets both. If
            // nothing is found they stay at these extremes, only passed through Round, and carry
            // no result, so callers must check the return value.
            minTotal = float.MaxValue;
            maxTotal = float.MinValue;
            designChecked = false;

            // Without solver results nothing can be measured, so false is returned with the bounds
            // still at their starting extremes.
            if (outputData == null)
            {
                return false;
            }

            bool valid = false;
            // Plate elements come first, in the model's sorted order. Each one contributes the
            // largest and smallest of its corner values.
            foreach (MeshElement drMeshElement in model.GetSortedElements())
            {
                // For AsX, AsY and crack-width selections, an element whose design failed is left
                // out of the range and only raises designChecked; for any other selection this
                // check returns false. It throws InvalidOperationException when subType is not the
                // enum type that matches type.
                bool resultAreaOfReinf = ShouldCheckDesignFailure(drMeshElement.Id, type, subType);
                if (resultAreaOfReinf)
                {
                    designChecked = resultAreaOfReinf;
                    continue;
                }

                // Elements whose values cannot be read (unknown element, no shape, no joints or no
                // result) are skipped instead of failing the whole range.
                if (TryGetElementValues(drMeshElement.Id, type, subType, data, out CornerValues elementValuesData))
                {
                    maxTotal = (float)Math.Max(maxTotal, elementValuesData.Maximum());
                    minTotal = (float)Math.Min(minTotal, elementValuesData.Minimum());
                    valid = true;
                }
            }

            // Stiffeners add only the values at their two end joints. TryGetNodeValue returns
            // false for reinforcement, force, moment and cracking selections, so for those
            // selections stiffeners change nothing.
            foreach (LinearMeshElement linearElement in model.StiffenerElements)
            {
                if (TryGetNodeValue(linearElement.StartJoint.JointId, type, subType, data, out float value))
                {
                    maxTotal = Math.Max(maxTotal, value);
                    minTotal = Math.Min(minTotal, value);
                    valid = true;
                }

                if (TryGetNodeValue(linearElement.EndJoint.JointId, type, subType, data, out value))
                {
                    maxTotal = Math.Max(maxTotal, value);
                    minTotal = Math.Min(minTotal, value);
                    valid = true;
                }
            }

            // The bounds are rounded the same way as the cached values, so they match what the
            // value lookups return.
            maxTotal = Round(maxTotal);
            minTotal = Round(minTotal);

            return valid;
        }

        /// <summary>
        /// Gets the contour value of a node.
        /// </summary>
        /// <param name="nodeId">Node id.</param>
        /// <param name="currentContourType">Selection type.</param>
        /// <param name="subSelection">Sub selection.</param>
        /// <param name="dataIndex">Load combination index.</param>
        /// <param name="maxValue">Node value.</param>
        /// <returns>True if the value is available; otherwise, false.</returns>
        public bool TryGetNodeValue(int nodeId, ContourSelectionType currentContourType, Enum subSelection, int dataIndex, out float maxValue)
        {
            // A failed lookup reports 0 alongside false.
            maxValue = 0;

            if (outputData == null)
            {
                return false;
            }

            // The cache key is the node id alone; the selection type, sub-selection and index are
            // not part of it. Once a node is stored, every later call on this instance returns
            // that value.
            if (nodeValuesCache.TryGetValue(nodeId, out maxValue))
            {
                return true;
            }

            // Reset after the missed lookup, so any case below that falls through without reading
            // a result caches 0.
            maxValue = 0;
            switch (currentContourType)
            {
                case ContourSelectionType.Envelope:
                    // An envelope selection must carry a DirectionalContourType; any other enum
                    // type yields false.
                    if (subSelection is DirectionalContourType directionalType)
                    {
                        // This range test relies on DxPositive through DzNegative being declared
                        // consecutively in DirectionalContourType.
                        if (directionalType >= DirectionalContourType.DxPositive && directionalType <= DirectionalContourType.DzNegative)
                        {
                            // Envelope results are looked up by node id only; dataIndex plays no
                            // part for this selection type.
                            NodeDisplacementEnvelope nodeEnvelope = outputData.GetNodeDisplacementEnvelope(nodeId);
                            if (nodeEnvelope == null)
                            {
                                return false;
                            }

                            if (!TryGetContoursNodeDisplacementValues(nodeEnvelope, directionalType, out maxValue))
                            {
                                return false;
                            }
                        }
                        else if (directionalType == DirectionalContourType.AsX || directionalType == DirectionalContourType.AsY)
                        {
                            // Reinforcement areas are read per element in TryGetElementValues, so
                            // nodes report no value for AsX and AsY. Any other directional value
                            // falls through and caches 0.
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    break;

                case ContourSelectionType.Service:
                case ContourSelectionType.Design:
                    // Service and design combinations share one index space in the results, with
                    // service indices first and design ones after them. With 3 service
                    // combinations, design index 1 maps to 4 and service index 1 stays 1.
                    int normalIndex = currentContourType == ContourSelectionType.Service ? dataIndex : inputData.ServiceLoadCombinations.Count + dataIndex;

                    if (subSelection is ContourQuantityType xyz)
                    {
                        switch (xyz)
                        {
                            // Dx, Dy and Dz read the same node displacement record; the shared
                            // helper picks the component named by xyz.
                            case ContourQuantityType.Dx:
                                {
                                    NodeDisplacement nodeDisp = outputData.GetNodeDisplacement(normalIndex, nodeId);
                                    if (nodeDisp == null)
                                    {
                                        return false;
                                    }

                                    if (!TryGetContoursNodeDisplacementValues(nodeDisp, xyz, out maxValue))
                                    {
                                        return false;
                                    }

                                    break;
                                }

                            case ContourQuantityType.Dy:
                                {
                                    NodeDisplacement nodeDisp = outputData.GetNodeDisplacement(normalIndex, nodeId);
                                    if (nodeDisp == null)
                                    {
                                        return false;
                                    }

                                    if (!TryGetContoursNodeDisplacementValues(nodeDisp, xyz, out maxValue))
                                    {
                                        return false;
                                    }

                                    break;
                                }

                            case ContourQuantityType.Dz:
                                {
                                    NodeDisplacement nodeDisp = outputData.GetNodeDisplacement(normalIndex, nodeId);
                                    if (nodeDisp == null)
                                    {
                                        return false;
                                    }

                                    if (!TryGetContoursNodeDisplacementValues(nodeDisp, xyz, out maxValue))
                                    {
                                        return false;
                                    }

                                    break;
                                }

                            // Forces, moments and cracking are read per element in
                            // TryGetElementValues, so a node reports no value for them and nothing
                            // is cached.
                            case ContourQuantityType.Nxx:
                                return false;

                            case ContourQuantityType.Nyy:
                                return false;

                            case ContourQuantityType.Nxy:
                                return false;

                            case ContourQuantityType.Mxx:
                                return false;

                            case ContourQuantityType.Myy:
                                return false;

                            case ContourQuantityType.Mxy:
                                return false;

                            case ContourQuantityType.ReinfCrackingWithLimitingStress:
                                return false;

                            case ContourQuantityType.ReinfCrackingWithCrackWidth:
                                return false;

                            // Quantities not listed here, such as Dxyz, fall through and cache 0
                            // as a valid value.
                            default:
                                break;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    break;

                // An unrecognised selection type also caches 0 and returns true.
                default:
                    break;
            }

            // Only successful lookups reach this point, so failures are never cached and are tried
            // again on the next call.
            maxValue = Round(maxValue);
            nodeValuesCache[nodeId] = maxValue;
            return true;
        }

        /// <summary>
        /// Gets the contour values of a plate element.
        /// </summary>
        /// <param name="elementId">Element id.</param>
        /// <param name="currentContourType">Selection type.</param>
        /// <param name="subSelection">Sub selection.</param>
        /// <param name="dataIndex">Load combination index.</param>
        /// <param name="valueObject">ElementValues Object.</param>
        /// <returns>True if values are available; otherwise, false.</returns>
        public bool TryGetElementValues(int elementId, ContourSelectionType currentContourType, Enum subSelection, int dataIndex, out CornerValues valueObject)
        {
            // On any failure the caller receives null with false.
            valueObject = null;

            if (outputData == null)
            {
                return false;
            }

            // Keyed by element id alone, as for nodes. An entry flagged as a failed design is also
            // returned from here as a success.
            if (elementValuesCache.TryGetValue(elementId, out valueObject))
            {
                return true;
            }

            // An element that is unknown or has no model shape has no contour.
            MeshElement foundElement = model.FindElement(elementId);
            if (foundElement?.ModelShape == null)
            {
                return false;
            }

            // Position i in this array is passed to SetCorner, so the joint order decides which
            // corner each value fills.
            int[] jointsOfElement = foundElement.GetJointIds();
            if (jointsOfElement == null)
            {
                return false;
            }

            // A new object is built on every cache miss. If any later step returns false it is
            // discarded without being cached.
            valueObject = new CornerValues();
            switch (currentContourType)
            {
                case ContourSelectionType.Envelope:
                    if (subSelection is DirectionalContourType directionalType)
                    {
                        if (directionalType >= DirectionalContourType.DxPositive && directionalType <= DirectionalContourType.DzNegative)
                        {
                            // Every joint must have an envelope result; a single missing joint
                            // fails the whole element.
                            for (int i = 0; i < jointsOfElement.Length; i++)
                            {
                                NodeDisplacementEnvelope nodeEnvelope = outputData.GetNodeDisplacementEnvelope(jointsOfElement[i]);
                                if (nodeEnvelope == null)
                                {
                                    return false;
                                }

                                if (!TryGetContoursNodeDisplacementValues(nodeEnvelope, directionalType, out float getEnvelopeVal))
                                {
                                    return false;
                                }

                                valueObject.SetCorner(i, getEnvelopeVal);
                            }
                        }
                        else if (directionalType == DirectionalContourType.AsX || directionalType == DirectionalContourType.AsY)
                        {
                            // A failed design is cached as a flagged object with no values set and
                            // returned before rounding. TryGetRange skips such elements before it
                            // asks for their values.
                            if (IsDesignFailed(elementId, currentContourType, directionalType))
                            {
                                valueObject.DesignFailed = true;
                                elementValuesCache[elementId] = valueObject;
                                return true;
                            }

                            // Reinforcement is one value per element, so every corner gets the
                            // same area.
                            PlateFlexureReinforcementEnvelope design = outputData.GetPlateFlexureEnvelope(elementId);
                            if (design == null)
                            {
                                return false;
                            }

                            if (!TryGetContoursPlateAreaOfSteelPerLengthValues(design, directionalType, out float getAreaOfSteelVal))
                            {
                                return false;
                            }

                            valueObject.SetUniform(getAreaOfSteelVal);
                        }
                    }
                    else
                    {
                        return false;
                    }

                    break;

                case ContourSelectionType.Service:
                case ContourSelectionType.Design:
                    // Same service-then-design index mapping as in TryGetNodeValue.
                    int normalIndex = currentContourType == ContourSelectionType.Service ? dataIndex : inputData.ServiceLoadCombinations.Count + dataIndex;

                    if (subSelection is ContourQuantityType xyz)
                    {
                        switch (xyz)
                        {
                            case ContourQuantityType.Dx:
                                // Displacements vary from joint to joint, so each corner takes its
                                // own node's value. One missing node fails the element; the Dy and
                                // Dz cases below follow the same pattern.
                                for (int i = 0; i < jointsOfElement.Length; i++)
                                {
                                    NodeDisplacement nodeDisp = outputData.GetNodeDisplacement(normalIndex, jointsOfElement[i]);
                                    if (nodeDisp == null)
                                    {
                                        return false;
                                    }

                                    if (!TryGetContoursNodeDisplacementValues(nodeDisp, xyz, out float getDispValDx))
                                    {
                                        return false;
                                    }

                                    valueObject.SetCorner(i, getDispValDx);
                                }

                                break;

                            case ContourQuantityType.Dy:
                                for (int i = 0; i < jointsOfElement.Length; i++)
                                {
                                    NodeDisplacement nodeDisp = outputData.GetNodeDisplacement(normalIndex, jointsOfElement[i]);
                                    if (nodeDisp == null)
                                    {
                                        return false;
                                    }

                                    if (!TryGetContoursNodeDisplacementValues(nodeDisp, xyz, out float getDispValDy))
                                    {
                                        return false;
                                    }

                                    valueObject.SetCorner(i, getDispValDy);
                                }

                                break;

                            case ContourQuantityType.Dz:
                                for (int i = 0; i < jointsOfElement.Length; i++)
                                {
                                    NodeDisplacement nodeDisp = outputData.GetNodeDisplacement(normalIndex, jointsOfElement[i]);
                                    if (nodeDisp == null)
                                    {
                                        return false;
                                    }

                                    if (!TryGetContoursNodeDisplacementValues(nodeDisp, xyz, out float getDispValDz))
                                    {
                                        return false;
                                    }

                                    valueObject.SetCorner(i, getDispValDz);
                                }

                                break;

                            case ContourQuantityType.Nxx:
                            case ContourQuantityType.Nyy:
                            case ContourQuantityType.Nxy:
                            case ContourQuantityType.Mxx:
                            case ContourQuantityType.Myy:
                            case ContourQuantityType.Mxy:
                                // Forces and moments come as one record per element and
                                // combination, so the chosen component fills every corner.
                                ElementInternalForcesAndMoments forceValues = outputData.GetElementForces(normalIndex, elementId);
                                if (forceValues == null)
                                {
                                    return false;
                                }

                                if (!TryGetContoursElementInternalForcesAndMomentsValues(forceValues, xyz, out float getInternalForcesAndMomentsval))
                                {
                                    return false;
                                }

                                valueObject.SetUniform(getInternalForcesAndMomentsval);
                                break;

                            case ContourQuantityType.ReinfCrackingWithLimitingStress:
                            case ContourQuantityType.ReinfCrackingWithCrackWidth:
                                // Only the crack-width variant can be flagged here; IsDesignFailed
                                // returns false for the limiting-stress variant.
                                valueObject.DesignFailed = IsDesignFailed(elementId, currentContourType, subSelection);
                                if (valueObject.DesignFailed)
                                {
                                    elementValuesCache[elementId] = valueObject;
                                    return true;
                                }

                                // The last argument selects the crack-width result instead of the
                                // limiting-stress one. The out-of-plane coefficient then fills
                                // every corner.
                                PlateCracking crackingCoef = outputData.GetPlateCracking(normalIndex, elementId, xyz == ContourQuantityType.ReinfCrackingWithCrackWidth);
                                if (crackingCoef == null)
                                {
                                    return false;
                                }

                                valueObject.SetUniform(crackingCoef.CrackingCoefficientOutPlane);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    break;

                // An unrecognised selection type caches the object as constructed.
                default:
                    break;
            }

            // Only the four corners are rounded. The object is then cached, so later calls return
            // exactly these values.
            valueObject.TopLeft = Round(valueObject.TopLeft);
            valueObject.BottomLeft = Round(valueObject.BottomLeft);
            valueObject.TopRight = Round(valueObject.TopRight);
            valueObject.BottomRight = Round(valueObject.BottomRight);
            elementValuesCache[elementId] = valueObject;
            return true;
        }

        /// <summary>
        /// Checks whether the design of an element failed for the selection.
        /// </summary>
        /// <param name="elementId">Element id.</param>
        /// <param name="currentContourType">Selection type.</param>
        /// <param name="subSelection">Sub selection.</param>
        /// <returns>Is Design Failed.</returns>
        public bool IsDesignFailed(int elementId, ContourSelectionType currentContourType, Enum subSelection)
        {
            // Without results no failure can be reported.
            if (outputData == null)
            {
                return false;
            }

            // Only AsX and AsY envelopes and the crack-width quantity depend on the flexure
            // design; every other selection returns false here.
            if (currentContourType == ContourSelectionType.Envelope)
            {
                // subSelection is unboxed with a direct cast, so a value of the wrong enum type
                // throws InvalidCastException. ShouldCheckDesignFailure checks the type before
                // calling this method.
                if ((DirectionalContourType)subSelection != DirectionalContourType.AsX && (DirectionalContourType)subSelection != DirectionalContourType.AsY)
                {
                    return false;
                }
            }
            else
            {
                if ((ContourQuantityType)subSelection != ContourQuantityType.ReinfCrackingWithCrackWidth)
                {
                    return false;
                }
            }

            // A missing flexure envelope for the element counts as a failed design, so the element
            // is flagged instead of contoured.
            PlateFlexureReinforcementEnvelope plateResult = outputData.GetPlateFlexureEnvelope(elementId);
            if (plateResult == null)
            {
                return true;
            }

            if (currentContourType == ContourSelectionType.Envelope)
            {
                if ((DirectionalContourType)subSelection == DirectionalContourType.AsX)
                {
                    // AsX reads the _h status and AsY the _v status, matching the area fields used
                    // for each. A status whose integer value exceeds 1 counts as failed.
                    if ((int)plateResult.DesignStatus_h > 1)
                    {
                        return true;
                    }
                }
                else if ((DirectionalContourType)subSelection == DirectionalContourType.AsY)
                {
                    if ((int)plateResult.DesignStatus_v > 1)
                    {
                        return true;
                    }
                }
            }
            else if ((ContourQuantityType)subSelection == ContourQuantityType.ReinfCrackingWithCrackWidth)
            {
                // For crack width, a failure in either the _h or the _v status is enough.
                if ((int)plateResult.DesignStatus_h > 1 || (int)plateResult.DesignStatus_v > 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks the design failure for selections that depend on the design.
        /// </summary>
        /// <param name="elementId">Element id.</param>
        /// <param name="currentContourType">Current contour type.</param>
        /// <param name="subSelection">Subselection.</param>
        /// <returns>True if design failed, otherwise false.</returns>
        public bool ShouldCheckDesignFailure(int elementId, ContourSelectionType currentContourType, Enum subSelection)
        {
            // Unlike IsDesignFailed, this method tests the sub-selection type with a pattern and
            // throws InvalidOperationException on a mismatched pair. Only AsX, AsY and crack width
            // reach IsDesignFailed; every other selection returns false, including limiting-stress
            // cracking.
            if (currentContourType == ContourSelectionType.Envelope)
            {
                if (subSelection is DirectionalContourType type)
                {
                    if (type == DirectionalContourType.AsX || type == DirectionalContourType.AsY)
                    {
                        return IsDesignFailed(elementId, currentContourType, subSelection);
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                if (subSelection is ContourQuantityType xyz)
                {
                    if (xyz == ContourQuantityType.ReinfCrackingWithCrackWidth)
                    {
                        return IsDesignFailed(elementId, currentContourType, subSelection);
                    }
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the reinforcement area of a plate.
        /// </summary>
        /// <param name="design">Plate design envelope.</param>
        /// <param name="subType">Sub selection.</param>
        /// <param name="value">Reinforcement area.</param>
        /// <returns>True if the value is available.</returns>
        private bool TryGetContoursPlateAreaOfSteelPerLengthValues(PlateFlexureReinforcementEnvelope design, DirectionalContourType subType, out float value)
        {
            value = 0;
            // AsY takes the _v area and AsX the _h area; any other directional value returns false
            // with 0.
            switch (subType)
            {
                case DirectionalContourType.AsY:
                    value = design.AreaOfSteel_v;
                    return true;

                case DirectionalContourType.AsX:
                    value = design.AreaOfSteel_h;
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the displacement envelope value of a node.
        /// </summary>
        /// <param name="nodeDisp">Node displacement envelope.</param>
        /// <param name="subType">Sub selection.</param>
        /// <param name="value">Displacement value.</param>
        /// <returns>True if the value is available.</returns>
        private bool TryGetContoursNodeDisplacementValues(NodeDisplacementEnvelope nodeDisp, DirectionalContourType subType, out float value)
        {
            value = 0;
            // Positive selections take the envelope's largest positive value on that axis, and
            // negative selections its most negative value.
            switch (subType)
            {
                case DirectionalContourType.DxPositive:
                    value = nodeDisp.Dx.MaxPositiveValue;
                    return true;
                case DirectionalContourType.DxNegative:
                    value = nodeDisp.Dx.MinNegativeValue;
                    return true;
                case DirectionalContourType.DyPositive:
                    value = nodeDisp.Dy.MaxPositiveValue;
                    return true;
                case DirectionalContourType.DyNegative:
                    value = nodeDisp.Dy.MinNegativeValue;
                    return true;
                case DirectionalContourType.DzPositive:
                    value = nodeDisp.Dz.MaxPositiveValue;
                    return true;
                case DirectionalContourType.DzNegative:
                    value = nodeDisp.Dz.MinNegativeValue;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the displacement value of a node.
        /// </summary>
        /// <param name="nodeDisp">Node displacement.</param>
        /// <param name="subType">Sub selection.</param>
        /// <param name="value">Displacement value.</param>
        /// <returns>True if the value is available.</returns>
        private bool TryGetContoursNodeDisplacementValues(NodeDisplacement nodeDisp, ContourQuantityType subType, out float value)
        {
            value = 0;
            // Only the three translation components are mapped; any other quantity returns false
            // with 0.
            switch (subType)
            {
                case ContourQuantityType.Dx:
                    value = nodeDisp.Dx;
                    return true;
                case ContourQuantityType.Dy:
                    value = nodeDisp.Dy;
                    return true;
                case ContourQuantityType.Dz:
                    value = nodeDisp.Dz;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the internal force or moment of an element.
        /// </summary>
        /// <param name="forces">Element forces and moments.</param>
        /// <param name="subType">Sub selection.</param>
        /// <param name="value">Force or moment value.</param>
        /// <returns>True if the value is available.</returns>
        private bool TryGetContoursElementInternalForcesAndMomentsValues(ElementInternalForcesAndMoments forces, ContourQuantityType subType, out float value)
        {
            value = 0;
            // The only caller passes Nxx through Mxy, so the throwing default is reached only for
            // a quantity outside that group.
            switch (subType)
            {
                case ContourQuantityType.Nxx:
                    value = forces.Nxx;
                    return true;
                case ContourQuantityType.Nyy:
                    value = forces.Nyy;
                    return true;
                case ContourQuantityType.Nxy:
                    value = forces.Nxy;
                    return true;
                case ContourQuantityType.Mxx:
                    value = forces.Mxx;
                    return true;
                case ContourQuantityType.Myy:
                    value = forces.Myy;
                    return true;
                case ContourQuantityType.Mxy:
                    value = forces.Mxy;
                    return true;
                default:
                    throw new ArgumentOutOfRangeException(nameof(subType), subType, null);
            }
        }
    }
}
