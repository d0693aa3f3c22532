/*
 * Copies selected stands (shapes), stiffeners (linear objects) and springs (nodes) of the wall
 * model by an offset, and reports whether the model changed. CopyObjects first applies pending
 * definition changes and serializes the model. It then runs the three copy steps in a fixed order,
 * rounds coordinates, refreshes the snapping cache and selection, serializes again and compares
 * the two strings. Each copy gets a fresh id, and its definitions are resolved through the
 * Get*Definition helpers. Those helpers reuse a model definition with equal values, or add a copy
 * under a label that does not collide, resolving nested definitions the same way.
 */
namespace MeldaZa.Products.Wall.Editor.Select.Tools
{
    using System.Collections.Generic;
    using System.Linq;
    using global::App.Diagrams;
    using CoreUtilities;
    using SelectScopeViewModels;
    using MeldaZa.CoreAssets.AppManager.Wall.Core;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
    using MeldaZa.CoreAssets.Infrastructure.Data;
    using MeldaZa.Products.Wall.Editor.Plates;
    using MeldaZa.Products.Wall.Model;
    using MeldaZa.Products.Wall.Model.Entities;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;

    using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

    /// <summary>
    /// Holds no state of its own; every method reads and changes the model reached through the
    /// editor context that is passed in.
    /// </summary>
    internal static class CopyObjectsHelper
    {
        /// <summary>
        /// Returns true only when the model's serialized text differs before and after the copy.
        /// With three empty lists and no coordinate altered by rounding, both strings match and the
        /// result is false. Rounding covers the whole project and runs between the snapshots, so
        /// any coordinate it changes also counts as a change.
        /// </summary>
        public static bool CopyObjects(
            EditorContext2 editorControl,
            List<NodeModel> nodes,
            List<LinearObjectModel> liniearObjects,
            List<ShapeModel> shapes,
            Point copyOffset)
        {
            // Pending definition changes are applied before the first snapshot, so they appear in
            // both strings and are not reported as a result of the copy.
            WallModelHelper.ApplyDefinitionChanges(editorControl.ProjectContext);
            var beforeCopyHash = WallModelHelper.SerializeModel(editorControl.ProjectContext.Model, false);

            // The steps share one model and run in sequence. Support definitions added while
            // copying stiffeners are already in the model when springs with the same support are
            // copied, so those springs reuse them.
            CopyObjectsHelper.CopyStands(editorControl, shapes, copyOffset);
            CopyObjectsHelper.CopyStiffeners(editorControl, liniearObjects, copyOffset);
            CopyObjectsHelper.CopySprings(editorControl, nodes, copyOffset);

            WallModelHelper.RoundAllCoordinates(editorControl.ProjectContext);
            // Refreshed after rounding so the snapping cache sees the final coordinates of the
            // copies.
            editorControl.Snapping.Cache.UpdateFromModelArgs(editorControl.ProjectContext);

            // Each copy step filled the selection with its copies, without raising events. The
            // selection state is brought up to date with them before the second snapshot is taken.
            editorControl.Selection.State.UpdateSelection();

            var afterCopyHash = WallModelHelper.SerializeModel(editorControl.ProjectContext.Model, false);

            // Runs after the second snapshot, so nothing done by the reset affects the returned
            // value.
            SelectToolHelper.ResetEditorState(editorControl);

            return string.Equals(beforeCopyHash, afterCopyHash) == false;
        }

        /// <summary>
        /// Clones each stiffener with a new id and shifts both ends by the offset. Its support and
        /// stiffener definitions are resolved against the model, and the clone is added to the
        /// model at once. The move helper and the selection then receive the whole list of copies.
        /// </summary>
        private static void CopyStiffeners(EditorContext2 editorControl, List<LinearObjectModel> stiffeners, Point copyOffset)
        {
            var model = editorControl.ProjectContext.Model;

            var copies = new List<LinearObjectModel>();
            foreach (var stiffener in stiffeners)
            {
                var copy = stiffener.Clone();
                // Each clone is added to the model before the next iteration asks for an id.
                copy.LinearObjectAssignments.Id = model.GetNextLinearObjectId();

                // Both ends move by the same offset, which keeps length and direction. For
                // example, a start of (1, 2) with an offset of (3, 0) becomes (4, 2).
                copy.StartPoint = copy.StartPoint + copyOffset;
                copy.EndPoint = copy.EndPoint + copyOffset;

                // The lookups run against the source's definitions, not the clone's. The result
                // may be an existing model definition rather than a new object.
                copy.LinearObjectAssignments.SupportDefinition = GetSupportDefinition(model, stiffener.LinearObjectAssignments.SupportDefinition);
                copy.LinearObjectAssignments.StiffenerDefinition = GetStiffenerDefinition(model, stiffener.LinearObjectAssignments.StiffenerDefinition);

                model.LinearObjects.Add(copy);
                copies.Add(copy);
            }

            // The copies are already at their target, so the move helper runs on them with a zero
            // offset, and its out value is discarded.
            MoveObjectsHelper.MoveLinearObjects(editorControl.ProjectContext, copies, default(Point), out _);
            editorControl.Selection.LinearObjects.ValidateSelection(copies);
        }

        /// <summary>
        /// For each node, builds a clone with a new id and resolved spring and support definitions,
        /// then looks for a node at the shifted 2D location. If a node that is not in the copied
        /// list sits there, it takes the clone's assignments and stands in for the copy, and the
        /// clone is dropped. Otherwise the clone is moved there and added to the model.
        /// </summary>
        private static void CopySprings(EditorContext2 editorControl, List<NodeModel> nodes, Point copyOffset)
        {
            var model = editorControl.ProjectContext.Model;

            var copies = new List<NodeModel>();
            foreach (var node in nodes)
            {
                var copy = node.Clone();
                copy.Id = model.GetNextNodeId();

                copy.Assignments.SpringDefinition = GetSpringDefinition(model, node.Assignments.SpringDefinition);
                copy.Assignments.SupportDefinition = GetSupportDefinition(model, node.Assignments.SupportDefinition);

                // Only X and Y are shifted. The 2D point is then converted with a second argument
                // of 0 so FindNodeAt can search in its own point form.
                var copyLocation = new Point(copy.Location.X + copyOffset.X, copy.Location.Y + copyOffset.Y);
                var copyLocationD3D = Converter.ConvertD3D(copyLocation, 0d);
                var existingNode = WallModelHelper.FindNodeAt(model, copyLocationD3D);
                // Source nodes are never overwritten. With nodes at (0, 0) and (1, 0) and an
                // offset of (1, 0), the first copy lands on the second source node, so a new node
                // is added on top of it instead.
                if (existingNode != null && nodes.Contains(existingNode) == false)
                {
                    // The existing node keeps its id and location; only its assignments change. It
                    // is added to the copies so the selection covers it.
                    existingNode.Assignments.CopyFromAssignments(copy.Assignments);
                    copies.Add(existingNode);
                }
                else
                {
                    // The clone's location is set only in this branch. A dropped clone keeps its
                    // source position and is never added to the model.
                    copy.Location = copyLocation;
                    copies.Add(copy);
                    model.Nodes.Add(copy);
                }
            }

            editorControl.Selection.Nodes.ValidateSelection(copies);
        }

        /// <summary>
        /// Stands are sorted so non-solid shapes come first (false sorts before true), then by
        /// Order. For example, a solid at order 5, an opening at 2 and a solid at 3 are copied as
        /// 2, 3, 5. Each copy takes the next plate order, so the copies keep their relative
        /// stacking above the existing plates.
        /// </summary>
        private static void CopyStands(EditorContext2 editorControl, List<ShapeModel> stands, Point copyOffset)
        {
            stands = stands
                .OrderBy(shape => shape.Assignments.PlateType == ShapeType.Solid)
                .ThenBy(shape => shape.Assignments.Order)
                .ToList();

            var copies = new List<ShapeModel>();

            var model = editorControl.ProjectContext.Model;
            foreach (var shape in stands)
            {
                var copy = shape.Clone();
                // Id and order are read from the model after the previous copy was added to
                // Shapes.
                copy.Assignments.PlateId = editorControl.ProjectContext.Model.GetNextPlateId();
                copy.Assignments.Order = editorControl.ProjectContext.Model.GetNextPlateOrder();

                // Only solid plates get a plate definition resolved. Other shape types keep
                // whatever the clone carried.
                if (copy.Assignments.PlateType == ShapeType.Solid)
                {
                    // get existing definition or copy and assign as next definition
                    var plateDefinition = model.PlateDefinitions
                                              .SingleOrDefault(def =>
                                                  ModelHelper.LabelEquals(def.Label, shape.Assignments.PlateLabel)
                                                  && def.CompareProperties(shape.Assignments.PlateDefinition))
                                          ?? model.PlateDefinitions
                                              .LastOrDefault(def => def.CompareProperties(shape.Assignments.PlateDefinition));

                    // No definition with equal properties exists, so a new one is built from the
                    // source. Its label is the source's label unless that label is already used,
                    // in which case it is the next prefixed code.
                    if (plateDefinition == null)
                    {
                        var label = model.PlateDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, shape.Assignments.PlateLabel))
                               ? null
                               : shape.Assignments.PlateLabel;

                        // The constructor copies the source definition. The initializer then
                        // replaces its nested definitions with ones found in or added to this
                        // model, so the new plate definition refers only to definitions in the
                        // model.
                        plateDefinition = new PlateDefinitionModel(shape.Assignments.PlateDefinition)
                        {
                            Label = label ?? LabelSequencer.GetNextPrefixedCode(model.PlateDefinitions.Select(md => md.Label).ToList(), PlateDefinition.LabelPrefix),
                            ConcreteDefinition = GetConcreteDefinition(model, shape.Assignments.PlateDefinition.ConcreteDefinition),
                            ReinforcementDefinition =
                                GetReinforcementDefinition(model, shape.Assignments.PlateDefinition.ReinforcementDefinition),
                            DesignCriteriaDefinition =
                                GetDesignCriteriaDefinition(model, shape.Assignments.PlateDefinition.DesignCriteriaDefinition),
                            CrackingCoefficientDefinition = GetCrackingCoefficientDefinition(model,
                                shape.Assignments.PlateDefinition.CrackingCoefficientDefinition)
                        };
                        model.PlateDefinitions.Add(plateDefinition);
                    }

                    copy.Assignments.PlateDefinition = plateDefinition;
                }

                model.Shapes.Add(copy);
                copies.Add(copy);
            }

            // Unlike stiffeners and springs, stands are shifted only after every copy is in the
            // model, in a single call on the whole list.
            WallPlatesHelper.OffsetAllShapes(editorControl, copies, copyOffset);

            // The copies are registered with the editor geometry before they are put into the slab
            // selection.
            editorControl.ModelContext.Geometry.AddShape(copies, null);
            editorControl.Selection.Slabs.ValidateSelection(copies);
        }

        /// <summary>
        /// Returns null for null. It first looks for the one definition matching both label and
        /// values. SingleOrDefault throws if more than one matches. Next it takes the last
        /// definition with equal values under any label, and otherwise it adds a copy. Example: the
        /// model has C1 with values A and C2 with values B. A source C1 with values B returns C2. A
        /// source C3 with values D adds C3. A source C1 with values D adds a definition with the
        /// next prefixed code, since C1 is taken.
        /// </summary>
        private static ConcreteDefinitionModel GetConcreteDefinition(WallModel model, ConcreteDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result = model.ConcreteDefinitions.SingleOrDefault(def => ModelHelper.LabelEquals(def.Label, definition.Label)
                                                                    && DefinitionsHelper.ValuesEqual(def, definition))
                         ?? model.ConcreteDefinitions.LastOrDefault(def => DefinitionsHelper.ValuesEqual(def, definition));

            if (result == null)
            {
                var label = model.ConcreteDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                // The label is set after the constructor copies the source, so a changed label
                // applies only to the new definition.
                result = new ConcreteDefinitionModel(definition)
                {
                    Label = label ?? LabelSequencer.GetNextPrefixedCode(model.ConcreteDefinitions.Select(md => md.Label).ToList(), ConcreteDefinition.LabelPrefix)
                };
                model.ConcreteDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Same lookup-or-add rule as GetConcreteDefinition, applied to reinforcement definitions.
        /// </summary>
        private static ReinforcementDefinitionModel GetReinforcementDefinition(WallModel model, ReinforcementDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.ReinforcementDefinitions
                    .SingleOrDefault(rd =>
                        ModelHelper.LabelEquals(rd.Label, definition.Label) &&
                        DefinitionsHelper.ValuesEqual(rd, definition))
                ?? model.ReinforcementDefinitions
                    .LastOrDefault(rd => DefinitionsHelper.ValuesEqual(rd, definition));

            if (result == null)
            {
                var label = model.ReinforcementDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                result = new ReinforcementDefinitionModel(definition)
                {
                    Label = label ?? LabelSequencer.GetNextPrefixedCode(model.ReinforcementDefinitions.Select(md => md.Label).ToList(), ReinforcementDefinition.LabelPrefix)
                };
                model.ReinforcementDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Same rule for plate design criteria. When the source label is taken, the sequencer is
        /// given a literal prefix rather than a class constant.
        /// </summary>
        private static PlateDesignCriteriaDefinitionModel GetDesignCriteriaDefinition(WallModel model, PlateDesignCriteriaDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.PlateDesignCriteriaDefinitions
                    .SingleOrDefault(def =>
                        ModelHelper.LabelEquals(def.Label, definition.Label) &&
                        DefinitionsHelper.ValuesEqual(def, definition))
                ?? model.PlateDesignCriteriaDefinitions
                    .LastOrDefault(def => DefinitionsHelper.ValuesEqual(def, definition));

            if (result == null)
            {
                var label = model.PlateDesignCriteriaDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                result = new PlateDesignCriteriaDefinitionModel(definition)
                {
                    Label = label ??
                            LabelSequencer.GetNextPrefixedCode(model.PlateDesignCriteriaDefinitions.Select(md => md.Label).ToList(),
                                "PDC")
                };
                model.PlateDesignCriteriaDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// The plate overload of this name. The stiffener overload further down is chosen by the
        /// argument's type, and each searches its own list in the model.
        /// </summary>
        private static PlateCrackingCoefficientDefinitionModel GetCrackingCoefficientDefinition(WallModel model,
            PlateCrackingCoefficientDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.PlateCrackingCoefficientDefinitions
                    .SingleOrDefault(def =>
                        ModelHelper.LabelEquals(def.Label, definition.Label) &&
                        DefinitionsHelper.ValuesEqual(def, definition))
                ?? model.PlateCrackingCoefficientDefinitions
                    .LastOrDefault(def => DefinitionsHelper.ValuesEqual(def, definition));

            if (result == null)
            {
                var label = model.PlateCrackingCoefficientDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                result = new PlateCrackingCoefficientDefinitionModel(definition)
                {
                    Label = label ?? LabelSequencer.GetNextPrefixedCode(model.PlateCrackingCoefficientDefinitions.Select(md => md.Label).ToList(), PlateCrackingCoefficientDefinition.LabelPrefix)
                };
                model.PlateCrackingCoefficientDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Same rule for spring definitions. It is called once per copied node, so equal
        /// definitions across nodes resolve to the same model entry once the first copy has added
        /// it.
        /// </summary>
        private static SpringDefinitionModel GetSpringDefinition(WallModel model, SpringDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.SpringDefinitions.SingleOrDefault(def =>
                    ModelHelper.LabelEquals(def.Label, definition.Label) && DefinitionsHelper.ValuesEqual(def, definition))
                ?? model.SpringDefinitions
                    .LastOrDefault(sd => DefinitionsHelper.ValuesEqual(sd, definition));

            if (result == null)
            {
                var label = model.SpringDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                result = new SpringDefinitionModel(definition)
                {
                    Label = label ?? LabelSequencer.GetNextPrefixedCode(model.SpringDefinitions.Select(md => md.Label).ToList(), SpringDefinition.LabelPrefix)
                };
                model.SpringDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Shared by stiffener and spring copies, both of which resolve supports against the one
        /// SupportDefinitions list. When the label is taken, the sequencer receives a literal
        /// prefix.
        /// </summary>
        private static SupportDefinitionModel GetSupportDefinition(WallModel model,
            SupportDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.SupportDefinitions.SingleOrDefault(def =>
                    ModelHelper.LabelEquals(def.Label, definition.Label) && DefinitionsHelper.ValuesEqual(def, definition))
                ?? model.SupportDefinitions
                    .LastOrDefault(sd => DefinitionsHelper.ValuesEqual(sd, definition));

            if (result == null)
            {
                var label = model.SupportDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                result = new SupportDefinitionModel(definition)
                {
                    Label = label ?? LabelSequencer.GetNextPrefixedCode(model.SupportDefinitions.Select(md => md.Label).ToList(), "Sup")
                };
                model.SupportDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// The stiffener overload of GetCrackingCoefficientDefinition, working on the stiffener
        /// list in the model.
        /// </summary>
        private static StiffenerCrackingCoefficientDefinitionModel GetCrackingCoefficientDefinition(WallModel model,
            StiffenerCrackingCoefficientDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.StiffenerCrackingCoefficientDefinitions
                    .SingleOrDefault(def =>
                        ModelHelper.LabelEquals(def.Label, definition.Label) &&
                        DefinitionsHelper.ValuesEqual(def, definition))
                ?? model.StiffenerCrackingCoefficientDefinitions
                    .LastOrDefault(def => DefinitionsHelper.ValuesEqual(def, definition));

            if (result == null)
            {
                var label = model.StiffenerCrackingCoefficientDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                result = new StiffenerCrackingCoefficientDefinitionModel(definition)
                {
                    Label = label ?? LabelSequencer.GetNextPrefixedCode(model.StiffenerCrackingCoefficientDefinitions.Select(md => md.Label).ToList(),
                        StiffenerCrackingCoefficientDefinition.LabelPrefix)
                };
                model.StiffenerCrackingCoefficientDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// The stiffener overload of GetDesignCriteriaDefinition, searching the stiffener design
        /// criteria list.
        /// </summary>
        private static StiffenerDesignCriteriaDefinitionModel GetDesignCriteriaDefinition(WallModel model,
            StiffenerDesignCriteriaDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.StiffenerDesignCriteriaDefinitions
                    .SingleOrDefault(def =>
                        ModelHelper.LabelEquals(def.Label, definition.Label) &&
                        DefinitionsHelper.ValuesEqual(def, definition))
                ?? model.StiffenerDesignCriteriaDefinitions
                    .LastOrDefault(def => DefinitionsHelper.ValuesEqual(def, definition));

            if (result == null)
            {
                var label = model.StiffenerDesignCriteriaDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                result = new StiffenerDesignCriteriaDefinitionModel(definition)
                {
                    Label = label ?? LabelSequencer.GetNextPrefixedCode(model.StiffenerDesignCriteriaDefinitions.Select(md => md.Label).ToList(), StiffenerDesignCriteriaDefinition.LabelPrefix)
                };
                model.StiffenerDesignCriteriaDefinitions.Add(result);
            }

            return result;
        }

        /// <summary>
        /// Follows the same lookup, and nested definitions are resolved only when a new stiffener
        /// definition is created. A reused definition keeps the nested definitions it already has.
        /// </summary>
        private static StiffenerDefinitionModel GetStiffenerDefinition(WallModel model,
            StiffenerDefinitionModel definition)
        {
            if (definition == null)
            {
                return null;
            }

            var result =
                model.StiffenerDefinitions
                    .SingleOrDefault(def =>
                        ModelHelper.LabelEquals(def.Label, definition.Label) &&
                        DefinitionsHelper.ValuesEqual(def, definition))
                ?? model.StiffenerDefinitions
                    .LastOrDefault(def => DefinitionsHelper.ValuesEqual(def, definition));

            if (result == null)
            {
                var label = model.StiffenerDefinitions.Any(def => ModelHelper.LabelEquals(def.Label, definition.Label))
                       ? null
                       : definition.Label;

                // The label is computed before the nested lookups run. Those lookups add only to
                // other lists, so they cannot change which stiffener labels are taken.
                result = new StiffenerDefinitionModel(definition)
                {
                    Label = label ??
                            LabelSequencer.GetNextPrefixedCode(model.StiffenerDefinitions.Select(md => md.Label).ToList(), StiffenerDefinition.LabelPrefix),
                    ConcreteDefinition = GetConcreteDefinition(model, definition.ConcreteDefinition),
                    ReinforcementDefinition =
                        GetReinforcementDefinition(model, definition.ReinforcementDefinition),
                    StiffenerCrackingCoefficientDefinition = GetCrackingCoefficientDefinition(model,
                        definition.StiffenerCrackingCoefficientDefinition),
                    StiffenerDesignCriteriaDefinition = GetDesignCriteriaDefinition(model,
                        definition.StiffenerDesignCriteriaDefinition)
                };
                model.StiffenerDefinitions.Add(result);
            }

            return result;
        }
    }

}
