using App.Diagrams;
using CoreUtilities;
using CustomEntities;
using devDept.Geometry;
using EditorSupport;
using Helpers;
using SchemaAndOptions;
using SelectScopeViewModels;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using System.Collections.Generic;
using System.Linq;
using StorageModel = MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace MeldaZa.Products.Wall.Model
{
	/// <summary>
	/// Wall model utility methods.
	/// </summary>
	internal static partial class WallModelHelper
	{
		public static int DefaultTolerance = 5;

		public static bool HasAnyGeometry(WallModel model)
		{
			return model.Nodes.Any()
				|| model.Shapes.Any()
				|| model.LinearObjects.Any();
		}

		public static NodeModel FindNodeAt(WallModel model, Point3D location)
		{
			return location == null ? null
				: QueryNodesAt(model.Nodes, location.X, location.Y)?.FirstOrDefault();
		}

		public static NodeModel FindNodeAt(WallModel model, System.Drawing.Point location)
		{
			return QueryNodesAt(model.Nodes, location.X, location.Y)?.FirstOrDefault();
		}

		public static IList<NodeModel> FindNodesAt(WallModel model, Point3D location)
		{
			return location == null ? null
				: QueryNodesAt(model.Nodes, location.X, location.Y).ToList();
		}

		public static IEnumerable<NodeModel> QueryNodesAt(ICollection<NodeModel> nodes, double x, double y)
		{
			// Only X and Y are compared, so nodes at different Z but the same plan position all
			// match.
			return nodes.Where(node =>
				GeometryCalculations.CoordinateComparer.AreEqual(node.Location.X, x)
				&& GeometryCalculations.CoordinateComparer.AreEqual(node.Location.Y, y));
		}

		/// <summary>
		/// The check is a square box with a strict bound. A node exactly one margin away is
		/// excluded, and a margin of 0 matches nothing.
		/// </summary>
		public static IEnumerable<NodeModel> QueryNodesWithin(ICollection<NodeModel> nodes, double x, double y, double margin)
		{
			return nodes.Where(node =>
				System.Math.Abs(node.Location.X - x) < margin
				&& System.Math.Abs(node.Location.Y - y) < margin);
		}

		/// <summary>
		/// Gets set of nodes within collection that match provided coordinates.
		/// </summary>
		/// <param name="nodes">Nodes to query.</param>
		/// <param name="location">Coordinate for search.</param>
		/// <returns>List of nodes.</returns>
		public static IList<NodeModel> FindNodesAt(ICollection<NodeModel> nodes, System.Drawing.Point location)
		{
			return QueryNodesAt(nodes, location.X, location.Y).ToList();
		}

		/// <summary>
		/// Gets set of nodes within collection that match provided coordinates.
		/// </summary>
		/// <param name="nodes">Nodes to query.</param>
		/// <param name="location">Coordinate for search.</param>
		/// <returns>List of nodes.</returns>
		public static IList<NodeModel> FindNodesAt(ICollection<NodeModel> nodes, Point3D location)
		{
			return location == null ? null : QueryNodesAt(nodes, location.X, location.Y).ToList();
		}

		/// <summary>
		/// Gets set of nodes within collection that match provided coordinates.
		/// </summary>
		/// <param name="nodes">Nodes to query.</param>
		/// <param name="location">Coordinate for search.</param>
		/// <param name="margin">Search margin.</param>
		/// <returns>List of nodes.</returns>
		public static IList<NodeModel> FindNodesAt(ICollection<NodeModel> nodes, Point3D location, double margin)
		{
			return location == null ? null : QueryNodesWithin(nodes, location.X, location.Y, margin).ToList();
		}

		/// <summary>
		/// Gets set of Slabs within model for identified plate IDs.
		/// </summary>
		/// <param name="model">Model to query.</param>
		/// <param name="locations">Collection of IDs.</param>
		/// <returns>List of Slabs.</returns>
		public static IList<ShapeModel> FindShapesByPlateIds(WallModel model, ICollection<int> locations)
		{
			// A hash set gives a constant-time lookup for each shape. Duplicate ids have no
			// effect.
			var idSet = locations.ToHashSet();
			return model.Shapes.Where(s => idSet.Contains(s.Assignments.PlateId)).ToList();
		}

		/// <summary>
		/// Gets set of Slabs within model for plate keys.
		/// </summary>
		/// <param name="model">Model to query.</param>
		/// <param name="locations">Collection of IDs.</param>
		/// <returns>List of Slabs.</returns>
		public static IList<ShapeModel> FindShapesByPlateIds(WallModel model, ICollection<string> locations)
		{
			// Keys are matched without regard to case because both sides are upper-cased with the
			// invariant culture.
			var idSet = locations.Select(i => i.ToUpperInvariant()).ToHashSet();
			return model.Shapes
				.Where(s => idSet.Contains(s.Assignments.DisplaySlabId.ToUpperInvariant()))
				.ToList();
		}

		/// <summary>
		/// Storage model comparison method.
		/// </summary>
		/// <param name="object1">Storage model 1.</param>
		/// <param name="object2">Storage model 2.</param>
		/// <returns>True if object are equal, false otherwise.</returns>
		public static bool AreStorageModelsEqual(StorageModel.WallStorageModel object1, StorageModel.WallStorageModel object2)
		{
			// Both models are serialized in parallel, and the comparison waits for both results.
			var task1 = System.Threading.Tasks.Task.Factory.StartNew(
				() => WallModelHelper.SerializeStorage(object1));
			var task2 = System.Threading.Tasks.Task.Factory.StartNew(
				() => WallModelHelper.SerializeStorage(object2));
			System.Threading.Tasks.Task.WaitAll(task1, task2);
			string string1 = task1.Result;
			string string2 = task2.Result;
			// Comparing lengths first is a cheap early exit before the full ordinal comparison.
			return string1.Length == string2.Length
				&& string.Equals(string1, string2, System.StringComparison.Ordinal);
		}

		/// <summary>
		/// Wall <see cref="StorageModel.WallStorageModel"/> serializer method.
		/// </summary>
		/// <param name="sourceModel">Wall storage model to serialize.</param>
		/// <param name="withNodes">Optional switch to leave Node and Plate content out of the result.</param>
		/// <returns>JSON serialized strings.</returns>
		public static string SerializeStorage(StorageModel.WallStorageModel sourceModel, bool withNodes = false)
		{
			List<StorageModel.Entities.Node> nodes = null;
			List<StorageModel.Entities.Plate> plates = null;

			// The node and plate lists are cached, cleared for serialization and appended back
			// afterwards, so the caller's model ends with the same contents in the same order.
			// While this runs, the model is being changed.
			if (withNodes)
			{
				// Cache the node lists and empty the collections.
				nodes = sourceModel.Nodes
					.Transform(node => node);
				plates = sourceModel.Plates
					.Transform(plate => plate);
				sourceModel.Nodes.Clear();
				sourceModel.Plates.Clear();
			}

			string returnString = sourceModel != null
				? Newtonsoft.Json.JsonConvert.SerializeObject(sourceModel)
				: string.Empty;

			if (withNodes)
			{
				// Replace nodes and plates in model.
				sourceModel.Nodes.AddRange(nodes);
				sourceModel.Plates.AddRange(plates);
			}

			return returnString;
		}

		/// <summary>
		/// Wall <see cref="WallModel"/> serializer method.
		/// </summary>
		/// <param name="sourceModel">Wall model to serialize.</param>
		/// <param name="withNodes">Optional switch to leave Node and Plate content out of the result.</param>
		/// <returns>JSON serialized strings.</returns>
		public static string SerializeModel(WallModel sourceModel, bool withNodes = false)
		{
			var watch = System.Diagnostics.Stopwatch.StartNew();
			var returnString = sourceModel != null
				? SerializeStorage(sourceModel.ToStorageModel(), withNodes)
				: string.Empty;
			watch.Stop();
			return returnString;
		}

		/// <summary>
		/// Updates model bounding box and refreshes the render target.
		/// </summary>
		/// <param name="model">Model to update.</param>
		/// <param name="target">Render target.</param>
		public static void ResetGeometryState(WallModel model, IRenderTarget target)
		{
			// The bounding box is updated before the target rebuilds. A null target only updates
			// the box.
			model.BoundingBox.RefreshBoundingBox();
			target?.RebuildAll();
			target?.UpdateAll();
		}

		/// <summary>
		/// Helper for setting new definition label in context.
		/// </summary>
		/// <typeparam name="T">Type of definition.</typeparam>
		/// <param name="set">Set of available definitions.</param>
		/// <param name="obj">Definition object to setup.</param>
		/// <param name="baseLabel">Proposed label after key validation.</param>
		public static void EnsureUniqueLabel<T>(
			ICollection<T> set,
			T obj,
			string baseLabel)
				where T : StorageModel.IDefinition
		{
			var existingLabelSet = set
				.Select(i => i.Label)
				.ToList();
			// The label is replaced when it is blank or already used by a definition in the set.
			// The new label is built from baseLabel against all existing labels.
			if (string.IsNullOrWhiteSpace(obj.Label) || existingLabelSet.Contains(obj.Label))
			{
				obj.Label = LabelSequencer.GetNextPrefixedCode(existingLabelSet, baseLabel);
			}
		}

		/// <summary>
		/// Gives the stiffeners an edited definition: the model's definition with the same values
		/// when there is one, otherwise the edited one, added under the next free label.
		/// </summary>
		public static StiffenerDefinitionModel AssignStiffenerDefinition(
			WallModel model,
			IEnumerable<LinearObjectModel> stiffeners,
			StiffenerDefinitionModel definition)
		{
			var assigned = model.StiffenerDefinitions.FirstOrDefault(item => StorageModel.DefinitionsHelper.ValuesEqual((StorageModel.Entities.Definitions.IStiffenerDefinition)item, definition));
			if (assigned == null)
			{
				assigned = definition;
				EnsureUniqueLabel(model.StiffenerDefinitions, assigned, StorageModel.Entities.Definitions.StiffenerDefinition.LabelPrefix);
				assigned.Guid = IdHelpers.GenerateId();
				model.StiffenerDefinitions.Add(assigned);
			}
			foreach (var stiffener in stiffeners)
			{
				stiffener.LinearObjectAssignments.StiffenerDefinition = assigned;
			}
			return assigned;
		}

		/// <summary>
		/// Checks provided set of points to ensure valid polygon generation is possible for slab or wall plate design.
		/// </summary>
		/// <param name="points">Set of points to check.</param>
		/// <returns>Boolean indicating pass or fail state.</returns>
		public static bool IsValidPolygon(
			IEnumerable<Point3D> points)
		{
			return PolygonValidator.ValidatePolygon(points);
		}

		/// <summary>
		/// Normalises Assignments on slabs by creating definitions for all the locations.
		/// </summary>
		/// <param name="context">Project context.</param>
		public static bool ApplyDefinitionChanges(
			IWallProjectContext context)
		{
			bool dirty;
			// A dry run finds out whether anything would change, so the undo step is opened only
			// when there is work to do and no empty undo entry is recorded.
			if (dirty = NormalizeAssignments(context, false))
			{
				context.UndoManager.BeginCompositeMementoAction();
				// The second pass makes the same decisions as the dry run but writes them, so the
				// refresh and label resolution below run inside the same undoable step.
				NormalizeAssignments(context, true);
				context.Model.Definitions.RebuildAllLookups();
				context.Model.ResolveDefinitionLabels(true);
				context.UndoManager.CompleteCompositeMementoAction();
			}
			return dirty;
		}

		/// <summary>
		/// Precision aware comparison tool for Double values.
		/// </summary>
		/// <param name="context">Project context.</param>
		/// <param name="x">First operand.</param>
		/// <param name="y">Second operand.</param>
		/// <returns>True if provided values are not equal under current precision.</returns>
		public static bool IsLengthChanged(
			IWallProjectContext context,
			double x,
			double y)
		{
			var precision = context.Model.Units.DimensionSectionPrecision;
			// A precision of 3 gives a tolerance of 0.001. A precision of zero or below makes any
			// difference at all count as a change.
			double tolerance = precision <= 0 ? 0 : System.Math.Pow(10, -precision);
			return System.Math.Abs(x - y) > tolerance;
		}

		/// <summary>
		/// Precision aware comparison tool for Double values.
		/// </summary>
		/// <param name="context">Project context.</param>
		/// <param name="x">First operand.</param>
		/// <param name="y">Second operand.</param>
		/// <returns>True if provided values are not equal under current precision.</returns>
		public static bool IsDimensionChanged(
			IWallProjectContext context,
			double x,
			double y)
		{
			var precision = context.Model.Units.DimensionSectionPrecision;
			double tolerance = precision <= 0 ? 0 : System.Math.Pow(10, -precision);
			return System.Math.Abs(x - y) > tolerance;
		}

		/// <summary>
		/// Creates a list of <see cref="MeldaZa.Products.Wall.ViewModels.StatusBar.AttributePrecision"/> for decimal precision.
		/// </summary>
		/// <param name="precision">Precision to display.</param>
		/// <returns>List of values.</returns>
		public static IList<MeldaZa.Products.Wall.ViewModels.StatusBar.AttributePrecision> CreatePrecisionRange(int precision)
		{
			// This yields the values 0 to precision - 1, so a precision of 3 gives 0, 1 and 2, and
			// a precision of 0 gives an empty list.
			return System.Linq.Enumerable.Range(0, precision)
				.Select(i => new MeldaZa.Products.Wall.ViewModels.StatusBar.AttributePrecision(i))
				.ToList();
		}

		/// <summary>
		/// Creates a list of <see cref="MeldaZa.Products.Wall.ViewModels.StatusBar.AttributePrecision"/> for imperial unit based precision.
		/// </summary>
		/// <returns>List of values.</returns>
		public static IList<MeldaZa.Products.Wall.ViewModels.StatusBar.AttributePrecision> CreateStandardPrecisions()
		{
			// These are inch fraction denominators, shown as 1/2" through 1/16".
			var inches = new[] { 2, 4, 8, 16 };
			return inches
				.Select(i => new MeldaZa.Products.Wall.ViewModels.StatusBar.AttributePrecision(i, $"1/{i}\""))
				.ToList();
		}

		/// <summary>
		/// Selects a precision template based on current project unit formatter.
		/// </summary>
		/// <param name="formatter">Unit format provider.</param>
		/// <param name="precision">Precision to display.</param>
		/// <returns>List of values.</returns>
		public static IList<MeldaZa.Products.Wall.ViewModels.StatusBar.AttributePrecision> GetPrecisionOptions(
			CoreAssets.Units.Formatters.IUnitValueFormatter formatter,
			int precision)
		{
			// The exact type must match, so a subclass of the foot-inch formatter gets the decimal
			// range.
			return formatter.GetType() == typeof(CoreAssets.Units.Formatters.FootInchUnitValueFormatter)
				? WallModelHelper.CreateStandardPrecisions()
				: WallModelHelper.CreatePrecisionRange(precision);
		}

		/// <summary>
		/// Operation to add grid line to model in the correct location.
		/// </summary>
		/// <remarks>
		/// Grid lines of the same orientation are kept ordered by increasing location.
		/// </remarks>
		/// <param name="model">Wall model to update.</param>
		/// <param name="gridLine">Grid line to insert.</param>
		///  <param name="isNew">Optional parameter. True if the line is new and needs to be added.</param>
		public static void AddGridLine(this WallModel model, GridLineModel gridLine, bool isNew = true)
		{
			if (model == null)
			{
				throw new System.ArgumentNullException(nameof(model));
			}

			if (gridLine == null)
			{
				throw new System.ArgumentNullException(nameof(gridLine));
			}

			// Ordering is kept only among lines of the same orientation. When none share this
			// orientation, the line is appended, and this also applies when the list is empty.
			if (model.GridLines.All(l => l.IsHorizontal != gridLine.IsHorizontal))
			{
				model.GridLines.Add(gridLine);
				return;
			}

			// The line goes before the first same-orientation line with a greater location, so
			// lines at an equal location end up after the existing ones.
			var targetGridLine = model.GridLines
				.FirstOrDefault(l => l.IsHorizontal == gridLine.IsHorizontal && l.Location > gridLine.Location);

			var targetGridLineIndex = targetGridLine != null
				? model.GridLines.IndexOf(targetGridLine) : model.GridLines.Count;

			if (model.GridLines.Contains(gridLine))
			{
				// If the model contains the grid line then we simply move it.
				var currentGridLineIndex = model.GridLines.IndexOf(gridLine);

				if (currentGridLineIndex == targetGridLineIndex)
				{
					// Inserting at the same position - there's nothing to do.
					return;
				}

				// Since we're moving towards the end, we need to make sure we
				// insert at the the correct position.
				if (currentGridLineIndex < targetGridLineIndex)
				{
					// Taking the line out first shifts the later items down by one. A line at
					// index 1 with a target of 4 moves to index 3.
					targetGridLineIndex--;
				}

				model.GridLines.MoveItem(targetGridLineIndex, gridLine);
			}
			else
			{
				// A line that is not in the list and is not new is left out.
				if (isNew)
				{
					// Insert.
					model.GridLines.Insert(targetGridLineIndex, gridLine);
				}
			}
		}

		/// <summary>
		/// Normalises all spatial objects within a model to ensure consistent rounding.
		/// </summary>
		/// <param name="context">Project context holding the target model.</param>
		public static void RoundAllCoordinates(IWallProjectContext context)
		{
			var model = context.Model;
			model.Nodes.ForEach(
				obj => obj.Location = NtsGeometryHelper.RoundCoordinate(obj.Location));
			model.LinearObjects.ForEach(
				obj => obj.StartPoint = NtsGeometryHelper.RoundCoordinate(obj.StartPoint));
			model.LinearObjects.ForEach(
				obj => obj.EndPoint = NtsGeometryHelper.RoundCoordinate(obj.EndPoint));
			// Only the first polygon of each shape is rounded, and shapes without polygons are
			// skipped.
			model.Shapes
				.Where(obj => obj.PolygonsCount > 0)
				.ForEach(
					obj => obj.GetPolygon(0).SetPoints(obj.GetPolygon(0).Points2D
						.Select(p => NtsGeometryHelper.RoundCoordinate(p))));
		}

		/// <summary>
		/// Removes duplicate nodes in model.
		/// </summary>
		/// <param name="model">Target model.</param>
		public static void MergeCoincidentNodes(WallModel model)
		{
			var duplicateObjects = new List<List<NodeModel>>();
			// Every pair of nodes is compared, so the cost grows with the square of the node
			// count.
			for (var i = 0; i < model.Nodes.Count; i++)
			{
				var firstNode = model.Nodes[i];
				var duplicateLocations = new List<NodeModel>();
				for (var j = i + 1; j < model.Nodes.Count; j++)
				{
					var secondNode = model.Nodes[j];
					// Nodes no more than 0.001 apart in full 3D distance count as coincident.
					if (firstNode.Point.DistanceTo(secondNode.Point) <= 0.001)
						duplicateLocations.Add(secondNode);
				}
				if (duplicateLocations.Any())
				{
					duplicateLocations.Insert(0, firstNode);
					duplicateObjects.Add(duplicateLocations);
				}
			}
			foreach (var duplicateObject in duplicateObjects)
			{
				// The first node of each group keeps its place and absorbs the assignments of the
				// nodes removed after it.
				var referenceNode = duplicateObject[0];
				for (var i = 1; i < duplicateObject.Count; i++)
				{
					var secondObj = duplicateObject[i];
					referenceNode.Assignments.CopyFrom(secondObj.Assignments);
					model.Nodes.Remove(secondObj);
				}
			}
			// Ids are renumbered from 1 after removal. With nodes 1, 2 and 3, where node 2 sits on
			// node 1, the two remaining nodes get ids 1 and 2.
			var newId = 1;
			foreach (var node in model.Nodes)
			{
				node.Id = newId++;
			}
		}

		/// <summary>
		/// Normalises Assignments on slabs by creating definitions for all the locations.
		/// </summary>
		/// <param name="context">Project context.</param>
		/// <param name="setAssignments">True to apply the changes, false to only check for them.</param>
		private static bool NormalizeAssignments(IWallProjectContext context, bool setAssignments)
		{
			// Update temporary definitions if spatial assignments have changed.
			var slabAssignmentDirty = context.TemporaryAssignments.ApplyAssignments(
				context.Model,
				setAssignments);
			// In check mode a change in the temporary assignments is enough to answer, so the
			// per-object scan is skipped.
			if (!setAssignments && slabAssignmentDirty)
			{
				return true;
			}

			var dirty = false;
			var model = context.Model;
			// These sets start with the labels of the stored definitions, so a temporary
			// definition whose label is already stored is never added a second time.
			var lockedPlateLabelSet = new HashSet<string>(
				model.PlateDefinitions.Select(d => d.Label));
			var lockedStiffenerLabelSet = new HashSet<string>(
				model.StiffenerDefinitions.Select(d => d.Label));
			var lockedSpringLabelSet = new HashSet<string>(
				model.SpringDefinitions.Select(d => d.Label));
			var lockedSupportLabelSet = new HashSet<string>(
				model.SupportDefinitions.Select(d => d.Label));

			foreach (var shape in context.Model.Shapes)
			{
				var plateDefinition = context.TemporaryAssignments.GetShapePlate(shape);
				if (plateDefinition != null
					&& !lockedPlateLabelSet.Contains(plateDefinition.Label))
				{
					dirty = true;
					// The label is recorded on first sight, so a definition shared by several
					// shapes is added to the model only once.
					lockedPlateLabelSet.Add(plateDefinition.Label);
					if (setAssignments)
					{
						// Each added definition gets a fresh Guid before it joins the stored list.
						plateDefinition.Guid = IdHelpers.GenerateId();
						model.PlateDefinitions.Add(plateDefinition);
					}
				}
				if (plateDefinition != null)
				{
					// A shape with a plate definition that is still typed as an opening counts as
					// changed and is turned into a solid.
					if (shape.Assignments.PlateLabel != plateDefinition.Label
						|| shape.Assignments.PlateType == StorageModel.ShapeType.Opening)
					{
						dirty = true;
						if (setAssignments)
						{
							shape.Assignments.PlateDefinition = plateDefinition;
							shape.Assignments.PlateType = StorageModel.ShapeType.Solid;
						}
					}
				}
			}

			foreach (var linearObject in context.Model.LinearObjects)
			{
				var stiffnerDefinition = context.TemporaryAssignments.GetStiffener(linearObject);
				if (stiffnerDefinition != null
					&& !lockedStiffenerLabelSet.Contains(stiffnerDefinition.Label))
				{
					dirty = true;
					lockedStiffenerLabelSet.Add(stiffnerDefinition.Label);
					if (setAssignments)
					{
						stiffnerDefinition.Guid = IdHelpers.GenerateId();
						model.StiffenerDefinitions.Add(stiffnerDefinition);
					}
				}
				if (stiffnerDefinition != null
					&& linearObject.LinearObjectAssignments.StiffenerLabel != stiffnerDefinition.Label)
				{
					dirty = true;
					if (setAssignments)
					{
						linearObject.LinearObjectAssignments.StiffenerDefinition = stiffnerDefinition;
					}
				}
			}

			foreach (var node in context.Model.Nodes)
			{
				var springDefinition = context.TemporaryAssignments.GetNodeSpring(node);
				if (springDefinition != null
					&& !lockedSpringLabelSet.Contains(springDefinition.Label))
				{
					dirty = true;
					lockedSpringLabelSet.Add(springDefinition.Label);
					if (setAssignments)
					{
						springDefinition.Guid = IdHelpers.GenerateId();
						model.SpringDefinitions.Add(springDefinition);
					}
				}
				if (springDefinition != null
					&& node.Assignments.SpringLabel != springDefinition.Label)
				{
					dirty = true;
					if (setAssignments)
					{
						node.Assignments.SpringDefinition = springDefinition;
					}
				}
			}

			// Line and node supports share one label set, so a support definition used by both
			// kinds of object is stored once.
			foreach (var linearObject in context.Model.LinearObjects)
			{
				var supportDefinition = context.TemporaryAssignments.GetStiffenerSupport(linearObject);
				if (supportDefinition != null
					&& !lockedSupportLabelSet.Contains(supportDefinition.Label))
				{
					dirty = true;
					lockedSupportLabelSet.Add(supportDefinition.Label);
					if (setAssignments)
					{
						supportDefinition.Guid = IdHelpers.GenerateId();
						model.SupportDefinitions.Add(supportDefinition);
					}
				}
				if (supportDefinition != null
					&& linearObject.LinearObjectAssignments.SupportLabel != supportDefinition.Label)
				{
					dirty = true;
					if (setAssignments)
					{
						linearObject.LinearObjectAssignments.SupportDefinition = supportDefinition;
					}
				}
			}
			foreach (var node in context.Model.Nodes)
			{
				var supportDefinition = context.TemporaryAssignments.GetNodeSupport(node);
				if (supportDefinition != null
					&& !lockedSupportLabelSet.Contains(supportDefinition.Label))
				{
					dirty = true;
					lockedSupportLabelSet.Add(supportDefinition.Label);
					if (setAssignments)
					{
						supportDefinition.Guid = IdHelpers.GenerateId();
						model.SupportDefinitions.Add(supportDefinition);
					}
				}
				if (supportDefinition != null
					&& node.Assignments.SupportLabel != supportDefinition.Label)
				{
					dirty = true;
					if (setAssignments)
					{
						node.Assignments.SupportDefinition = supportDefinition;
					}
				}
			}

			if (setAssignments)
			{
				// Temporary assignments are cleared only after applying, so a later check finds
				// nothing pending and returns false.
				context.TemporaryAssignments.ClearAll();
			}

			return dirty;
		}
	}
}
