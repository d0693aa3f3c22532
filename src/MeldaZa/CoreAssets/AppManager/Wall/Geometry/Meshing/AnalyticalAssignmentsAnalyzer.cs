/*
 * Copies support, load and stiffener assignments from the wall storage model onto the joints and
 * elements of an analytical mesh. Analyze builds a support lookup keyed by label and a set of mesh
 * node points. It then runs three passes in order: point nodes, supports along linear objects, and
 * stiffeners along linear objects. Supports are merged into joints rather than replaced, so line
 * supports combine with node supports already placed on the same joints. The stiffener pass first
 * tags mesh elements along each object, then scans the whole grid to turn the tags into numbered
 * linear mesh elements.
 */
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using Point3D = devDept.Geometry.Point3D;
using Helpers;
using MeshGeneration;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    internal sealed class AnalyticalAssignmentsAnalyzer
    {
        public void Analyze(AnalyticalModel analyticalModel, WallStorageModel wallModel, ModelGenerationOptions geometryModel)
        {
            // Labels are trimmed and null becomes empty, so every lookup must use the same
            // normalization; ToDictionary throws if two definitions share a normalized label, for
            // example " A" and "A".
            Dictionary<string, SupportDefinition> uniqueSupportDefinitionsByLabel = wallModel.SupportDefinitions.ToDictionary(a => ToEmptyIfNullOrTrim(a.Label));
            // Mesh nodes and wall points both pass through the same conversion, so the HashSet
            // lookups below compare points in one representation and need exact equality.
            HashSet<Point3D> meshNodes = geometryModel.MeshNodes.Select(a => Converter.ConvertD3D(a)).ToHashSet();
            AnalyzeNodeSAssignments(analyticalModel, wallModel, uniqueSupportDefinitionsByLabel, meshNodes);
            AnalyzeLinearObjectsSupportAssignments(analyticalModel, wallModel, uniqueSupportDefinitionsByLabel, meshNodes);
            AnalyzeLinearObjectsStiffenerAssignments(analyticalModel, wallModel);
        }

        private void AnalyzeLinearObjectsStiffenerAssignments(
            AnalyticalModel analyticalModel,
            WallStorageModel wallModel)
        {
            // The first call fills StiffenerElements from only the objects with a stiffener label;
            // the second fills LinearElements from every linear object, so labelled objects are
            // processed in both calls.
            AnalyzeLinearObjectsStiffenerAssignments(
                analyticalModel,
                wallModel.LinearObjects.Where(a => !string.IsNullOrWhiteSpace(a.Assignments.StiffenerLabel)).ToList(),
                analyticalModel.StiffenerElements);

            AnalyzeLinearObjectsStiffenerAssignments(
                analyticalModel,
                wallModel.LinearObjects,
                analyticalModel.LinearElements);
        }

        /// <summary>
        /// Tags each mesh element along a linear object on its left edge (vertical objects) or
        /// bottom edge (horizontal objects), then emits one LinearMeshElement per tagged edge into
        /// linearElements.
        /// </summary>
        private void AnalyzeLinearObjectsStiffenerAssignments(
            AnalyticalModel analyticalModel,
            IList<LinearObject> linearObjects,
            List<LinearMeshElement> linearElements)
        {
            // currentId only counts tagged elements to size the output list; the emitted ids come
            // from a separate counter that starts at 1.
            int currentId = 0;
            // Direction is normalized on the listed objects themselves, not on copies, and before
            // sorting, because the walk below advances only while the start coordinate is below
            // the end coordinate.
            linearObjects.ForEach(it => DefinitionsHelper.NormalizeDirection(it));

            // Vertical objects come first, ordered by start Y, then horizontal ones ordered by
            // start X.
            foreach (LinearObject linearObject in linearObjects
                .OrderBy(it => DefinitionsHelper.IsHorizontal(it))
                .ThenBy(a => DefinitionsHelper.IsHorizontal(a) ? a.StartPoint.X : a.StartPoint.Y))
            {
                LinearObject linearObjectCopy = new LinearObject(linearObject);
                bool horizontal = DefinitionsHelper.IsHorizontal(linearObjectCopy);

                // Both end points are expected to lie on joints; if the start joint is missing,
                // the next line throws.
                MeshJoint startJoint = analyticalModel.GetJointAt(linearObjectCopy.StartPoint.X, linearObjectCopy.StartPoint.Y)!;
                MeshJoint endJoint = analyticalModel.GetJointAt(linearObjectCopy.EndPoint.X, linearObjectCopy.EndPoint.Y)!;
                MeshElement? meshElement = analyticalModel.GetElementAt(startJoint.Column, startJoint.Row);
                // The edge flag is !horizontal: true marks the left edge for a vertical object,
                // false marks the bottom edge for a horizontal one.
                meshElement!.SetStiffener(true, !horizontal, linearObject);
                currentId++;

                MeshElement? initialElement = meshElement;
                // Steps joint by joint along the axis until the end coordinate is reached, and the
                // element at the end joint is tagged too. Example: a horizontal object from x=0 to
                // x=2 with joints at 0, 1 and 2 tags the elements at all three joints.
                while (GetPointCoordinate(startJoint.Location, horizontal) < GetPointCoordinate(endJoint.Location, horizontal))
                {
                    startJoint = analyticalModel.GetAdjacentJoint(startJoint.JointId, horizontal)!;
                    if (startJoint == null)
                    {
                        break;
                    }
                    meshElement = analyticalModel.GetElementAt(startJoint.Column, startJoint.Row);
                    if (meshElement == null)
                    {
                        break;
                    }
                    meshElement.SetStiffener(true, !horizontal, linearObject);
                    currentId++;
                }

                // When the walk moved, the last element tagged is the one at the final joint
                // reached; clearing this object from both of its edges brings the tags back to one
                // per span, while tags that hold other objects stay. A walk that never moved, or
                // stopped on a missing element, clears nothing.
                if (meshElement != null && initialElement != meshElement)
                {
                    ILinearObject? topLeftLinearObject = meshElement.GetStiffener(true, true);
                    meshElement.SetStiffener(true, true, topLeftLinearObject == linearObject ? null : topLeftLinearObject);
                    ILinearObject? bottomLeftMeshElement = meshElement.GetStiffener(true, false);
                    meshElement.SetStiffener(true, false, bottomLeftMeshElement == linearObject ? null : bottomLeftMeshElement);
                }
            }
            // Entries are appended after whatever linearElements already holds, and ids restart at
            // 1 on every call.
            ListHelper.EnsureTotalCapacity(linearElements, currentId + 1);
            int id = 1;
            // Rows form the outer loop and columns the inner one, so ids follow row order. An
            // element with both tags yields its bottom edge first, then its left edge.
            for (int row = 0; row < analyticalModel.Lines.CountY; row++)
            {
                for (int column = 0; column < analyticalModel.Lines.CountX; column++)
                {
                    MeshElement? meshElement = analyticalModel.GetElementAt(column, row);
                    if (meshElement == null)
                    {
                        continue;
                    }
                    ILinearObject? stiffenerLabelCurrent = meshElement.GetStiffener(true, false);
                    if (stiffenerLabelCurrent != null)
                    {
                        linearElements.Add(new LinearMeshElement(id++, meshElement.BottomLeftJoint, meshElement.BottomRightJoint, stiffenerLabelCurrent, meshElement));
                    }
                    stiffenerLabelCurrent = meshElement.GetStiffener(true, true);
                    if (stiffenerLabelCurrent != null)
                    {
                        linearElements.Add(new LinearMeshElement(id++, meshElement.BottomLeftJoint, meshElement.TopLeftJoint, stiffenerLabelCurrent, meshElement));
                    }
                }
            }
        }

        /// <summary>
        /// Merges the labelled support into every joint along each linear object, including both
        /// end joints.
        /// </summary>
        private void AnalyzeLinearObjectsSupportAssignments(
            AnalyticalModel analyticalModel,
            WallStorageModel wallModel,
            Dictionary<string, SupportDefinition> uniqueSupportDefinitionsByLabel,
            HashSet<Point3D> meshNodes)
        {
            foreach (LinearObject linearObject in wallModel.LinearObjects
                .OrderBy(a => DefinitionsHelper.IsHorizontal(a))
                .ThenBy(a => DefinitionsHelper.IsHorizontal(a) ? a.StartPoint.X : a.StartPoint.Y))
            {
                if (!string.IsNullOrWhiteSpace(linearObject.Assignments.SupportLabel))
                {
                    // An unknown label throws KeyNotFoundException, because the indexer is used
                    // rather than TryGetValue.
                    SupportDefinition supportDefinition = uniqueSupportDefinitionsByLabel[ToEmptyIfNullOrTrim(linearObject.Assignments.SupportLabel)];
                    // Direction is normalized on a copy here, so this pass leaves the wall model's
                    // objects unchanged.
                    LinearObject linearObjectCopy = new LinearObject(linearObject);
                    DefinitionsHelper.NormalizeDirection(linearObjectCopy);
                    bool horizontal = DefinitionsHelper.IsHorizontal(linearObjectCopy);
                    // Objects whose two ends are not both mesh nodes are skipped without error.
                    if (meshNodes.Contains(Converter.ConvertD3D(linearObjectCopy.StartPoint)) && meshNodes.Contains(Converter.ConvertD3D(linearObjectCopy.EndPoint)))
                    {
                        var startJoint = analyticalModel.GetJointAt(linearObjectCopy.StartPoint.X, linearObjectCopy.StartPoint.Y)!;
                        var endJoint = analyticalModel.GetJointAt(linearObjectCopy.EndPoint.X, linearObjectCopy.EndPoint.Y)!;
                        startJoint.EnsureSupportDefinition();
                        DefinitionsHelper.MergeSupport(startJoint.SupportDefinition, supportDefinition);
                        // Example: a start joint at y=0 and an end at y=3, with joints at each
                        // unit, merges into the joints at 0, 1, 2 and 3. The start is merged
                        // before the loop and the end on the last step.
                        while (GetPointCoordinate(startJoint.Location, horizontal) < GetPointCoordinate(endJoint.Location, horizontal))
                        {
                            startJoint = analyticalModel.GetAdjacentJoint(startJoint.JointId, horizontal)!;
                            if (startJoint == null)
                            {
                                break;
                            }
                            startJoint.EnsureSupportDefinition();
                            DefinitionsHelper.MergeSupport(startJoint.SupportDefinition, supportDefinition);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies node-level assignments onto the joint at each node's location; nodes that are not
        /// mesh nodes, or that have no joint, are ignored.
        /// </summary>
        private void AnalyzeNodeSAssignments(
            AnalyticalModel analyticalModel,
            WallStorageModel wallModel,
            Dictionary<string, SupportDefinition> uniqueSupportDefinitionsByLabel,
            HashSet<Point3D> meshNodes)
        {
            foreach (Node node in wallModel.Nodes)
            {
                if (meshNodes.Contains(Converter.ConvertD3D(node.Location)))
                {
                    int? jointId = analyticalModel.FindJointIdAt(node.Location.X, node.Location.Y);
                    if (jointId != null)
                    {
                        var joint = analyticalModel.FindJoint((int)jointId)!;
                        if (!string.IsNullOrWhiteSpace(node.Assignments.SupportLabel))
                        {
                            SupportDefinition supportDefinition = uniqueSupportDefinitionsByLabel[ToEmptyIfNullOrTrim(node.Assignments.SupportLabel)];
                            joint.EnsureSupportDefinition();
                            DefinitionsHelper.MergeSupport(joint.SupportDefinition, supportDefinition);
                        }
                        // NodeId and SpringLabel are overwritten, even with null, so when two
                        // nodes share a joint the last one wins. Point loads are appended as new
                        // PointLoadAssignment instances built from each node load, so they
                        // accumulate.
                        joint.NodeId = node.Id;
                        joint.PointLoads.AddRange(node.Assignments.PointLoads.Select(a => new PointLoadAssignment(a)));
                        joint.SpringLabel = node.Assignments.SpringLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string for null input, otherwise the trimmed text.
        /// </summary>
        private string ToEmptyIfNullOrTrim(string source)
        {
            return source?.Trim() ?? string.Empty;
        }

        /// <summary>
        /// Picks the coordinate along a line's axis: X for horizontal lines, Y otherwise.
        /// </summary>
        private double GetPointCoordinate(Point pointX, bool horizontal)
        {
            return horizontal ? pointX.X : pointX.Y;
        }
    }
}
