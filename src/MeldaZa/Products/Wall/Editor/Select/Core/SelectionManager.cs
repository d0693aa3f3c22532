/*
 * Coordinates five selection managers (nodes, slabs, grid lines, area loads and linear objects)
 * behind one object. It also provides the operations that span them: clearing, saving and
 * restoring, index round-trips, bounding boxes and pruning against the model. Each operation fans
 * out to every manager, usually through the Managers list, whose order is nodes, slabs, grid, area
 * loads, linear objects. State.UpdateSelection is called after the operations that change the
 * selection as a whole. The ghost-movement flag is the only drag state held here; it is set by
 * EnableGhostMovement and cleared by CancelTranslation.
 */
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.AppFramework.Editor.Selection;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using Helpers;
using Palettes;
using WallSelectionHelpers;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.Editor.Select.Core;

[DebuggerDisplay("{" + nameof(GetDescription) + "()}")]
internal sealed class SelectionManager : NotifyPropertyChangedObjectBase, IDisposable
{
	/// <summary>
	/// Backing delegate for AnySelectionCleared, changed only through the lock-free accessors below
	/// and nulled on dispose.
	/// </summary>
	private EventHandler? _anySelectionCleared;
	private readonly IReadOnlyList<IObjectsSelectionManager> _managers;
	private readonly ObjectsSelector _selector;
	private readonly ObjectsSelectionManager<NodeModel> _nodes = new();
	private readonly SlabsSelectionManager _slabs = new();
	private readonly GridSelectionManager _grid;
	private readonly ObjectsSelectionManager<ShapeModel> _areaLoads = new();
	private readonly ObjectsSelectionManager<LinearObjectModel> _linearObjects = new();
	private readonly SelectionState _state;
	private readonly DelegateCommand _removeFromSelectionCommand;
	/// <summary>
	/// True between EnableGhostMovement and CancelTranslation; MustBeUsedGhosts also requires a
	/// non-empty selection.
	/// </summary>
	private bool _ghostMovement;
	/// <summary>
	/// Occurs when objects of one type have been removed from the selection through <see cref="RemoveFromSelectionCommand"/>.
	/// </summary>
	public event EventHandler AnySelectionCleared
	{
		add
		{
			// Lock-free subscribe: read the current delegate, combine, and swap it in only if no
			// other thread replaced it meanwhile; otherwise retry with the newer value.
			EventHandler? current = _anySelectionCleared;
			EventHandler? previous;
			do
			{
				previous = current;
				current = Interlocked.CompareExchange(ref _anySelectionCleared, (EventHandler?)Delegate.Combine(previous, value), previous);
			}
			while(!ReferenceEquals(current, previous));
		}
		remove
		{
			// Same compare-and-swap loop as add, using Delegate.Remove, so concurrent unsubscribes
			// never lose a handler.
			EventHandler? current = _anySelectionCleared;
			EventHandler? previous;
			do
			{
				previous = current;
				current = Interlocked.CompareExchange(ref _anySelectionCleared, (EventHandler?)Delegate.Remove(previous, value), previous);
			}
			while(!ReferenceEquals(current, previous));
		}
	}
	public IReadOnlyList<IObjectsSelectionManager> Managers => _managers;
	public ObjectsSelector Selector => _selector;
	public ObjectsSelectionManager<NodeModel> Nodes => _nodes;
	public SlabsSelectionManager Slabs => _slabs;
	public GridSelectionManager Grid => _grid;
	public ObjectsSelectionManager<ShapeModel> AreaLoads => _areaLoads;
	public ObjectsSelectionManager<LinearObjectModel> LinearObjects => _linearObjects;
	public SelectionState State => _state;
	public DelegateCommand RemoveFromSelectionCommand => _removeFromSelectionCommand;
	public EyeshotBoundingBoxDataLight BoundingBox { get; private set; }
	public SelectionManager(ObjectsSelector selector)
	{
		_selector = selector;
		_state = new SelectionState(this);
		_grid = new GridSelectionManager(selector.Project);
		// The lambdas read selector.Project.Model at call time, so the managers follow whatever
		// model the project holds later, not the one present now.
		_nodes.ModelObjects = () => selector.Project.Model.Nodes;
		_slabs.ModelObjects = () => selector.Project.Model.Shapes;
		_linearObjects.ModelObjects = () => selector.Project.Model.LinearObjects;
		// _grid is assigned above so the Grid property is non-null here; this list fixes the
		// iteration order of every loop over Managers.
		_managers = new List<IObjectsSelectionManager>
		{
			Nodes,
			Slabs,
			Grid,
			AreaLoads,
			LinearObjects
		};
		_removeFromSelectionCommand = new DelegateCommand(Handle_RemoveFromCommandCore);
	}
	public EyeshotBoundingBoxDataLight ComputeBoundingBox()
	{
		// Points come from selected slabs, node locations and both ends of linear objects; grid
		// lines and area loads add none.
		var points = new List<Point>(Slabs.SelectedObjects.SelectMany(static i => i.CollectPoints()));
		points.AddRange(Nodes.SelectedObjects.Select(static i => i.Location));
		points.AddRange(LinearObjects.SelectedObjects.Select(static i => i.StartPoint));
		points.AddRange(LinearObjects.SelectedObjects.Select(static i => i.EndPoint));
		// With no points there is no box, so a selection of only grid lines or area loads also
		// yields null.
		if(points.Any() == false)
		{
			return null;
		}
		var boundingBoxDataLight = new BoundingBoxDataLight(points);
		// Only X and Y extents are passed on, so the result is a plan-view rectangle with no Z
		// range.
		return new EyeshotBoundingBoxDataLight(boundingBoxDataLight.MinX, boundingBoxDataLight.MaxX, boundingBoxDataLight.MinY, boundingBoxDataLight.MaxY);
	}
	/// <summary>
	/// Creates a bounding box of the current selection if at least one object has been selected.
	/// </summary>
	/// <returns>The selection bounding box.</returns>
	public EyeshotBoundingBoxDataLight RefreshBoundingBox()
	{
		// Reset first so a previous box never survives once the selection becomes empty.
		BoundingBox = null;
		if(HasAnySelection())
		{
			BoundingBox = ComputeBoundingBox();
		}
		return BoundingBox;
	}
	public void ClearLastSelected()
	{
		Grid.LastSelectedObjects.Clear();
		Slabs.LastSelectedObjects.Clear();
		Nodes.LastSelectedObjects.Clear();
		AreaLoads.LastSelectedObjects.Clear();
		LinearObjects.LastSelectedObjects.Clear();
	}
	public void SaveLastSelection()
	{
		// Clearing first makes the saved snapshot replace the last one instead of appending to it;
		// calling this twice leaves no duplicates.
		ClearLastSelected();
		Grid.LastSelectedObjects.AddRange(Grid.SelectedObjects);
		Slabs.LastSelectedObjects.AddRange(Slabs.SelectedObjects);
		Nodes.LastSelectedObjects.AddRange(Nodes.SelectedObjects);
		AreaLoads.LastSelectedObjects.AddRange(AreaLoads.SelectedObjects);
		LinearObjects.LastSelectedObjects.AddRange(LinearObjects.SelectedObjects);
	}
	public void RestoreLastSelection()
	{
		// Re-adds the saved snapshot on top of whatever is selected now; nothing is cleared first.
		Grid.AddToSelection(Grid.LastSelectedObjects, true);
		Slabs.AddToSelection(Slabs.LastSelectedObjects, true);
		Nodes.AddToSelection(Nodes.LastSelectedObjects, true);
		AreaLoads.AddToSelection(AreaLoads.LastSelectedObjects, true);
		LinearObjects.AddToSelection(LinearObjects.LastSelectedObjects, true);
	}
	/// <summary>
	/// Removes all selection.
	/// </summary>
	/// <returns><see langword="true"/> if there was some selection; otherwise, <see langword="false"/> if there was none.</returns>
	public bool TryClearSelection()
	{
		// The result is taken before the managers are touched, so it reports the state on entry.
		bool result = HasAnySelection();
		foreach(IObjectsSelectionManager manager in Managers)
		{
			manager.HasSelection();
		}
		if(result)
		{
			// UpdateSelection runs only when something was selected on entry, so clearing an empty
			// selection raises no state update.
			State.UpdateSelection();
		}
		return result;
	}
	public void ResetAllManagers()
	{
		foreach(IObjectsSelectionManager manager in Managers)
		{
			manager.CanUndoSelection();
		}
	}
	/// <summary>
	/// Clears the selection and selects the objects provided by the <see cref="Selector"/>.
	/// </summary>
	/// <returns>An instance of <see cref="SelectionSet"/> holding references to the selected model items.</returns>
	public SelectionSet SelectFromSelector()
	{
		// The clear is needed because ApplySelection only adds; without it the selector's set
		// would be merged with the old selection.
		TryClearSelection();
		SelectionSet selection = Selector.CreateFullSelection();
		ApplySelection(selection);
		return selection;
	}
	/// <summary>
	/// Makes the objects of the given set the hovered ones.
	/// </summary>
	public void AddNodesByResult(SelectionSet result)
	{
		// Adds to whatever is already hovered; this method does not clear the hovered lists.
		Nodes.Hovered.AddRange(result.Nodes);
		Slabs.Hovered.AddRange(result.Slabs);
		Grid.Hovered.AddRange(result.Grid);
		AreaLoads.Hovered.AddRange(result.AreaLoads);
		LinearObjects.Hovered.AddRange(result.LinearObjects);
	}
	/// <summary>
	/// Selects each hovered object that is not selected and unselects each one that is.
	/// </summary>
	public void SelectHovered(bool toggle, bool byArea)
	{
		foreach(IObjectsSelectionManager manager in Managers)
		{
			// Each manager toggles its own hovered objects, then the shared state is refreshed
			// once for all of them.
			manager.ToggleSelection();
		}
		State.UpdateSelection();
	}
	/// <summary>
	/// Starts dragging the selection: while on, the selection is drawn as ghosts at the cursor.
	/// </summary>
	public void EnableGhostMovement()
	{
		_ghostMovement = true;
	}
	public bool MustBeUsedGhosts()
	{
		return _ghostMovement && HasAnySelection();
	}
	public void CancelTranslation()
	{
		_ghostMovement = false;
	}
	public bool HasAnySelection()
	{
		// Short-circuits on the first manager with any selected object.
		return Grid.Any || Slabs.Any || Nodes.Any || AreaLoads.Any || LinearObjects.Any;
	}
	public bool HasAnyActiveItem()
	{
		return Nodes.GetActiveItem() != null || Slabs.GetActiveItem() != null || AreaLoads.GetActiveItem() != null || Grid.GetActiveItem() != null
			|| LinearObjects.GetActiveItem() != null;
	}
	public void SetManagerFlags(bool excludePlates, bool exludeOthers)
	{
		foreach(IObjectsSelectionManager manager in Managers)
		{
			// Every manager receives the same two flags; each manager decides how to apply them.
			manager.SetSelectionState(excludePlates, exludeOthers);
		}
	}
	public SelectionSets GetSelectionIndices()
	{
		var result = new SelectionSets();
		WallModel project = Selector.Project.Model;
		// Slabs and area loads are both indexed against project.Shapes, so their indices share one
		// numbering.
		result.LinearObjects.AddRange(LinearObjects.GetSelectionModelIndices(project.LinearObjects));
		result.Nodes.AddRange(Nodes.GetSelectionModelIndices(project.Nodes));
		result.Grid.AddRange(Grid.GetSelectionModelIndices(project.GridLines));
		result.AreaLoads.AddRange(AreaLoads.GetSelectionModelIndices(project.Shapes));
		result.Slabs.AddRange(Slabs.GetSelectionModelIndices(project.Shapes));
		return result;
	}
	/// <summary>
	/// Tries to populate this selection based on the given <see cref="SelectionSets"/>.
	/// Invalid indices will be ignored.
	/// </summary>
	/// <param name="selection">The selection to take states from.</param>
	/// <exception cref="ArgumentNullException"><paramref name="selection"/> is <see langword="null"/>.</exception>
	public void ApplySelectionIndices(SelectionSets selection)
	{
		if(selection == null)
		{
			throw new ArgumentNullException(nameof(selection));
		}
		var project = Selector.Project.Model;
		// ElementAtOrDefault gives null for any index outside the list, negative or too large, and
		// the Where drops it. For example, with three shapes, slab index 5 is skipped silently.
		// Objects are added to the current selection, not in place of it.
		Grid.AddToSelection(selection.Grid.Select(i => project.GridLines.ElementAtOrDefault(i)).Where(static m => m != null), true);
		Slabs.AddToSelection(selection.Slabs.Select(i => project.Shapes.ElementAtOrDefault(i)).Where(static m => m != null), true);
		Nodes.AddToSelection(selection.Nodes.Select(i => project.Nodes.ElementAtOrDefault(i)).Where(static m => m != null), true);
		AreaLoads.AddToSelection(selection.AreaLoads.Select(i => project.Shapes.ElementAtOrDefault(i)).Where(static m => m != null), true);
		LinearObjects.AddToSelection(selection.LinearObjects.Select(i => project.LinearObjects.ElementAtOrDefault(i)).Where(static m => m != null), true);
	}
	public void ApplySelection(SelectionSet selection)
	{
		if(selection == null)
		{
			throw new ArgumentNullException(nameof(selection));
		}
		// Adds each set to its manager without clearing first; callers that need a replacement
		// clear beforehand, as SelectFromSelector does.
		this.Grid.AddToSelection(selection.Grid, true);
		Slabs.AddToSelection(selection.Slabs, true);
		this.Nodes.AddToSelection(selection.Nodes, true);
		AreaLoads.AddToSelection(selection.AreaLoads, true);
		LinearObjects.AddToSelection(selection.LinearObjects, true);
	}
	public void RefreshSelectedObjects()
	{
		// Managers are reset before each one validates its own SelectedObjects.
		ResetAllManagers();
		this.Grid.ValidateSelection(this.Grid.SelectedObjects);
		Slabs.ValidateSelection(Slabs.SelectedObjects);
		this.Nodes.ValidateSelection(this.Nodes.SelectedObjects);
		AreaLoads.ValidateSelection(AreaLoads.SelectedObjects);
		LinearObjects.ValidateSelection(LinearObjects.SelectedObjects);
	}
	public void RefreshSelectionFrom(SelectionSet selection)
	{
		if(selection == null)
		{
			throw new ArgumentNullException(nameof(selection));
		}
		// Unlike RefreshSelectedObjects, validates against the given set and skips
		// ResetAllManagers.
		this.Grid.ValidateSelection(selection.Grid);
		Slabs.ValidateSelection(selection.Slabs);
		this.Nodes.ValidateSelection(selection.Nodes);
		AreaLoads.ValidateSelection(selection.AreaLoads);
		LinearObjects.ValidateSelection(selection.LinearObjects);
	}
	public void ClearExcludedTypes()
	{
		// Each excluded type's manager gets HasSelection; area loads have no include flag and are
		// never touched here.
		if(Selector.IncludePlates == false)
		{
			Slabs.HasSelection();
		}
		if(Selector.IncludeNodes == false)
		{
			Nodes.HasSelection();
		}
		if(Selector.IncludeLinearObjects == false)
		{
			LinearObjects.HasSelection();
		}
		if(Selector.IncludeGrid == false)
		{
			Grid.HasSelection();
		}
		// After the per-type pass, every manager is pruned of objects no longer present in the
		// model.
		ValidateHoveredAndSelection();
	}
	private void DisposeResources(bool disposing)
	{
		if(disposing)
		{
			this.Nodes.Dispose();
			this.Slabs.Dispose();
			this.Grid.Dispose();
			this.AreaLoads.Dispose();
			this.LinearObjects.Dispose();
			// Dropping the delegate releases all subscribers so they are not kept alive by this
			// manager.
			_anySelectionCleared = null;
		}
	}
	public void Dispose()
	{
		DisposeResources(true);
		GC.SuppressFinalize(this);
	}
	private void Handle_RemoveFromCommandCore(object parameter)
	{
		// Unboxing throws if the parameter is null or not a SelectionObjectType.
		var selectionObjectType = (SelectionObjectType)parameter;
		bool somethingIsRemoved;
		switch(selectionObjectType)
		{
			case SelectionObjectType.Nodes:
				somethingIsRemoved = this.Nodes.HasSelection();
				break;
			case SelectionObjectType.Slabs:
				somethingIsRemoved = Slabs.HasSelection();
				break;
			case SelectionObjectType.LinearObjects:
				somethingIsRemoved = LinearObjects.HasSelection();
				break;
			// Only Nodes, Slabs and LinearObjects are handled; any other value returns without
			// updating state or raising the event.
			default: return;
		}
		// The state is updated even when nothing was removed, but the event is raised only when
		// HasSelection returned true.
		State.UpdateSelection();
		if(somethingIsRemoved)
		{
			_anySelectionCleared?.Invoke(this, EventArgs.Empty);
		}
	}
	private void ValidateHoveredAndSelection()
	{
		// Hash sets give constant-time membership checks while RemoveMissing scans each manager's
		// objects.
		var nodeResources = new HashSet<NodeModel>(Selector.Project.Model.Nodes);
		ValidateHoveredAndSelection(nodeResources, this.Nodes);
		// One shape set serves both slabs and area loads because both draw from project.Shapes.
		var shapeResources = new HashSet<ShapeModel>(Selector.Project.Model.Shapes);
		ValidateHoveredAndSelection(shapeResources, Slabs);
		ValidateHoveredAndSelection(shapeResources, AreaLoads);
		var linearObjectResources = new HashSet<LinearObjectModel>(Selector.Project.Model.LinearObjects);
		ValidateHoveredAndSelection(linearObjectResources, LinearObjects);
		var gridLineResources = new HashSet<GridLineModel>(Selector.Project.Model.GridLines);
		ValidateHoveredAndSelection(gridLineResources, this.Grid);
	}
	private void ValidateHoveredAndSelection<T>(HashSet<T> resources, ObjectsSelectionManager<T> selectionManager)
	{
		selectionManager.RemoveMissing(resources);
	}
	/// <summary>
	/// Used by the DebuggerDisplay attribute to show per-type selected counts, one per line.
	/// </summary>
	private string GetDescription()
	{
		var description = new StringBuilder();
		description.AppendLine("Grid: " + Grid.GetSelectedCount());
		description.AppendLine("Slabs: " + Slabs.GetSelectedCount());
		description.AppendLine("Nodes: " + this.Nodes.GetSelectedCount());
		description.AppendLine("Area Loads: " + this.AreaLoads.GetSelectedCount());
		description.AppendLine("Linear objects: " + this.LinearObjects.GetSelectedCount());
		return description.ToString();
	}
}
