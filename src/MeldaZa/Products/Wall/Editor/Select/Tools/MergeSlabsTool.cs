/*
 * Merges the selected slab shapes into new plates and gives the resulting solids one chosen set of
 * assignments. Enabling the tool either starts the merge straight away, when the selection is
 * already usable, or asks for a reference object and waits for a left click on a selected solid
 * slab. Both paths store the chosen assignments in mergedPlateAssignments and then call
 * MergeAndUpdateSelectedPlates. That method converts the solids and openings to polygons and
 * merges them inside an undoable action. It then swaps the old shapes for the results and
 * refreshes the selection, snapping and rendering.
 */
using EditorContracts;
using System;
using System.Collections.Generic;
using System.Linq;
using App.Diagrams;
using CustomEntities;
using EditorSupport;
using Palettes;
using SelectScopeViewModels;
using Wall.Editor.MoveTool;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.AppManager.Wall.Helpers;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools.Helpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Plates;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Assignments;
using devDept.Geometry;
using devDept.Eyeshot.Entities;
using Entity = devDept.Eyeshot.Entities.Entity;
using Plate = MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Plate;

namespace MeldaZa.Products.Wall.Editor.Select.Tools
{
	/// <summary>
	/// Merge slabs tool
	/// </summary>
	internal sealed class MergeSlabsTool : SelectionEditToolBase, IEditorTool, IChildWallEditorTool, MergeSlabsTool2
	{
		private readonly EditorService editorService;
		private readonly SelectStateInvalidator contextsSelectStateInvalidator;

		/// <summary>
		/// Create new instance of <see cref="MergeSlabsTool"/>
		/// </summary>
		public MergeSlabsTool(ToolServices services, EditorService editorService, SelectStateInvalidator contextsSelectStateInvalidator)
			: base(services)
		{
			this.editorService = editorService;
			this.contextsSelectStateInvalidator = contextsSelectStateInvalidator;
		}

		/// <summary>
		/// Assignments copied from the reference slab before a merge; every solid plate the merge
		/// produces receives these values and the plate definition held here.
		/// </summary>
		private readonly PlateAssignmentsModel mergedPlateAssignments = new PlateAssignmentsModel();

		private bool isEnabled;

		/// <summary>
		/// Indicates if this tool is enabled
		/// </summary>
		public bool IsEnabled
		{
			get => isEnabled;
			set
			{
				// Only a real change of state does anything, so setting the same value twice
				// neither restarts the prompt nor schedules a second merge.
				if (isEnabled != value)
				{
					isEnabled = value;
					var canUseSlabsFromSelection = false;
					if (isEnabled)
					{
						canUseSlabsFromSelection = UseSlabsFromSelection();
					}

					// The prompt appears only when enabling with a selection that cannot be merged
					// directly; disabling, or a merge already scheduled from the selection, hides
					// the input instead.
					if (!canUseSlabsFromSelection && value)
					{
						StartDynamicInput(CoreAssets.Localizer.Strings.StringSelectReferenceObject, true, false, true);
					}
					else
					{
						HideDynamicInput();
					}
				}
			}
		}

		/// <summary>
		/// Handles mouse down
		/// </summary>
		/// <param name="args">The mouse args</param>
		/// <param name="screenPosition">Screen position of the cursor</param>
		/// <param name="planePosition">Cursor in running plane position</param>
		public override void HandleMouseDown(System.Windows.Input.MouseButtonEventArgs args, System.Drawing.Point screenPosition, Point3D planePosition)
		{
			base.HandleMouseDown(args, screenPosition, planePosition);
			// Only left clicks that the base handlers did not already consume pick the reference
			// slab.
			if (HandledMouseEvent(true) && !TryHandleMouseButton(args) && args.ChangedButton == System.Windows.Input.MouseButton.Left)
			{
				Plate mergedPlate = null;
				var point = new Point2D(planePosition.X, planePosition.Y);
				// Only slabs in the current selection can serve as the reference, so regions are
				// filtered by these plate ids before the point test.
				var selectedIds = EditorContext.Selection.Slabs.SelectedObjects.Select(it => it.Assignments.PlateId).ToHashSet();
				var intersectedPlates = Editor.Entities.Where(it => string.Equals(it.LayerName, LayerNames.SlabsLayer)).Select(it => (Region)it)
					.Where(it => selectedIds.Contains(((Plate)it.EntityData).Assignments.PlateId) && it.IsPointInside(point)).ToList();
				if (intersectedPlates.Any())
				{
					// Where selected regions overlap at the click, the plate with the highest
					// Order wins; with orders 1 and 3 under the cursor, the order 3 plate is used.
					mergedPlate = intersectedPlates.MaxBy(it => ((Plate)it.EntityData).Assignments.Order).EntityData as Plate;
				}

				// Clicking an opening or empty space, or having fewer than two selected slabs,
				// does nothing and leaves the tool waiting for another click.
				if (mergedPlate != null && mergedPlate.Assignments.PlateType == ShapeType.Solid && EditorContext.Selection.Slabs.SelectedObjects.Count > 1)
				{
					mergedPlateAssignments.ResetUniformAreaLoads();
					mergedPlateAssignments.CopyFromAssignments(mergedPlate.Assignments);
					// The definition is looked up by the copied label so that the solids added
					// after the merge get the matching plate definition.
					mergedPlateAssignments.PlateDefinition = Project.Model.Definitions.FindPlate(mergedPlateAssignments.PlateLabel);

					MergeAndUpdateSelectedPlates();

					Cancel();
				}
			}
		}

		/// <summary>
		/// Cancels this tool
		/// </summary>
		public override void Cancel()
		{
			base.Cancel();
			HideDynamicInput();
			Renderer?.UpdateAll();
			Services.MessageBus.ShowContextMenu(this);
		}

		/// <summary>
		/// Handles mouse button event
		/// </summary>
		/// <param name="args">Mouse button event args</param>
		/// <returns>True, if the event was cancelled</returns>
		protected override bool TryHandleMouseButton(System.Windows.Input.MouseButtonEventArgs args)
		{
			var cancel = base.TryHandleMouseButton(args);
			// The event is marked handled whatever the base returns, so while the tool is active
			// no other handler acts on these clicks.
			args.Handled = true;
			return cancel;
		}

		private bool UseSlabsFromSelection()
		{
			var selection = EditorContext.Selection.Slabs;
			if (selection.Any)
			{
				// The selection is usable as is when it holds only openings, exactly one solid, or
				// solids whose assignments are uniform.
				if (selection.SelectedObjects.All(it => it.Assignments.PlateType == ShapeType.Opening)
					    || (selection.SelectedObjects.Count(it => it.Assignments.PlateType == ShapeType.Solid) == 1 || WallPlatesHelper.HasUniformPlateAssignments(selection.SelectedObjects)))
				{
					// The merge is deferred to the application thread, so the setter first returns
					// true and hides the dynamic input, and only then does the merge and Cancel
					// run.
					LayoutHelper.BeginInvokeOnApplicationThread(() =>
					{
						var firstSolidSlab = selection.SelectedObjects.FirstOrDefault(it => it.Assignments.PlateType == ShapeType.Solid);
						if (firstSolidSlab != null)
						{
							mergedPlateAssignments.CopyFrom(firstSolidSlab.Assignments);
						}

						MergeAndUpdateSelectedPlates();
						Cancel();
					});
					return true;
				}
			}

			return false;
		}

		private void MergeAndUpdateSelectedPlates()
		{
			// The shapes are captured before the undoable action, because that action removes
			// shapes and clears the selection.
			var selectedShapes = Selection.Slabs.SelectedInNaturalOrder.ToList();
			var solidsFromSelection = selectedShapes.Where(it => it.Assignments.PlateType == ShapeType.Solid).Select(it => it.ToPlate()).ToList();
			var openingsFromSelection = selectedShapes.Where(it => it.Assignments.PlateType == ShapeType.Opening).Select(it => it.ToPlate()).ToList();

			Services.MouseAndKeyboard.CommitOrCancelEditionInApplication();
			Services.Editor.RunUndoableAction(() =>
			{
				var merger = new ShapesMergeHelper(solidsFromSelection.Select(GeometryConverter.ToPolygonGeometry).ToList(), openingsFromSelection.Select(GeometryConverter.ToPolygonGeometry).ToList());
				// If the merge fails, a warning appears only when the result reports
				// MergeSuccessful as false; either way the model is left untouched.
				if (!merger.TryMerge(out var result))
				{
					if (!result.MergeSuccessful)
					{
						Services.DialogService.Warning(Services.DialogService.MainWindow, result.Message);
					}

					return false;
				}

				var resultPlates = result.Polygons.SelectMany(GeometryConverter.ToPlates).ToList();

				// Plates that the merger reports as unchanged keep their shapes; for example, if
				// A, B and C are selected and C is unchanged, only A and B are removed.
				var solidPlatesNotToRemoveIds = result.Unchanged.SelectMany(GeometryConverter.ToPlates).Select(it => it.Assignments.PlateId).ToHashSet();
				var oldPlatesIds = solidsFromSelection.Union(openingsFromSelection).Select(it => it.Assignments.PlateId).ToHashSet();
				oldPlatesIds.RemoveWhere(it => solidPlatesNotToRemoveIds.Contains(it));
				WallPlatesHelper.RemoveShapes(EditorContext, editorService, selectedShapes.Where(it => oldPlatesIds.Contains(it.Assignments.PlateId)).ToList());

				var result2 = new List<ShapeModel>();
				foreach (var plate in resultPlates)
				{
					var resultShape = new ShapeModel(plate);
					result2.Add(resultShape);
					// When the result has only openings, every plate is added as an opening,
					// including any that report as solid.
					if (plate.IsSolid() && !result.OnlyHasOpenings)
					{
						resultShape.Assignments.CopyFrom(mergedPlateAssignments);
						WallPlatesHelper.AddPlateShape(Project.Model, resultShape, mergedPlateAssignments.PlateDefinition, ShapeType.Solid);
					}
					else
					{
						WallPlatesHelper.AddPlateShape(Project.Model, resultShape, null, ShapeType.Opening);
					}
				}

				// The new shapes replace the old selection, so after the merge the user is working
				// on the merged result.
				Selection.Slabs.ClearSelection();
				Selection.Slabs.AddToSelection(result2, true);
				Services.RenderingContext.Geometry.RebuildGeometries();
				Services.RenderingContext.Geometry.UpdateGeometries();
				return true;
			});
			// These refresh steps run after the undoable action whether or not the merge
			// succeeded, bringing the selection, toolbar, snapping cache and rendering up to date.
			Selection.State.UpdateSelection();
			Services.MessageBus.RefreshToolbar();
			contextsSelectStateInvalidator.SynchronizeSelection(EditorContext, force: false, notify: true);
			SelectToolHelper.ResetEditorState(EditorContext);
			EditorContext.SnappingCache.UpdateFromModelArgs(Project);
			Renderer.RebuildAll();
			Renderer.DrawAll();
		}
	}
}
