using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppFramework.Editor.Selection;

namespace MeldaZa.Products.Wall.Editor.Select.Core;

/// <summary>
/// The selected and hovered objects of one kind (nodes, slabs, grid lines, ...). The selection
/// keeps the order in which objects were selected.
/// </summary>
internal class ObjectsSelectionManager<T> : IObjectsSelectionManager
{
    private readonly List<T> _selectedObjects = new List<T>();
    private int _noOfSelectedObjects;

    /// <summary>
    /// Raised after objects were added to the selection.
    /// </summary>
    public event EventHandler SelectionAdded;

    /// <summary>
    /// Raised after a non-empty selection was cleared.
    /// </summary>
    public event EventHandler ObjectsSelectionCleared;

    public IReadOnlyList<T> SelectedObjects => _selectedObjects;

    /// <summary>
    /// The objects under the cursor, the last one nearest.
    /// </summary>
    public List<T> Hovered { get; } = new List<T>();

    /// <summary>
    /// The selection saved by SelectionManager.SaveLastSelection.
    /// </summary>
    public List<T> LastSelectedObjects { get; } = new List<T>();

    public int NoOfSelectedObjects
    {
        get => _noOfSelectedObjects;
        set => _noOfSelectedObjects = value;
    }

    public bool Empty => _selectedObjects.Count == 0;

    public bool Any => _selectedObjects.Count > 0;

    public bool ExcludePlates { get; private set; }

    public bool ExcludeOthers { get; private set; }

    /// <summary>
    /// Clears the selection; true when something was selected.
    /// </summary>
    public bool HasSelection()
    {
        bool hadSelection = Any;
        ClearSelection();
        return hadSelection;
    }

    /// <summary>
    /// Resets the hovered objects; true when some were hovered.
    /// </summary>
    public bool CanUndoSelection()
    {
        bool hadHovered = Hovered.Count > 0;
        Hovered.Clear();
        return hadHovered;
    }

    /// <summary>
    /// Selects each hovered object that is not selected and unselects each one that is; true when
    /// something changed.
    /// </summary>
    public bool ToggleSelection(bool pSnapToTarget = true)
    {
        if (Hovered.Count == 0)
        {
            return false;
        }

        List<T> toRemove = Hovered.Where(_selectedObjects.Contains).ToList();
        List<T> toAdd = Hovered.Except(toRemove).ToList();
        RemoveFromSelection(toRemove);
        AddToSelection(toAdd, true);
        return true;
    }

    public void SetSelectionState(bool pRedrawScene, bool pClearSelection)
    {
        ExcludePlates = pRedrawScene;
        ExcludeOthers = pClearSelection;
    }

    public void ClearSelection(bool raiseEvents = true)
    {
        bool hadSelection = Any;
        _selectedObjects.Clear();
        RefreshSelectionFlags();
        if (hadSelection && raiseEvents)
        {
            ObjectsSelectionCleared?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Adds the objects not selected yet, in the given order.
    /// </summary>
    public void AddToSelection(IEnumerable<T> objects, bool raiseEvents)
    {
        bool added = false;
        foreach (T item in objects.ToList())
        {
            if (!_selectedObjects.Contains(item))
            {
                _selectedObjects.Add(item);
                added = true;
            }
        }

        RefreshSelectionFlags();
        if (added && raiseEvents)
        {
            SelectionAdded?.Invoke(this, EventArgs.Empty);
        }
    }

    public void SelectObjects(IEnumerable<T> objects, bool raiseEvents)
    {
        AddToSelection(objects, raiseEvents);
    }

    public void Select(T item, bool raiseEvents)
    {
        AddToSelection(new[] { item }, raiseEvents);
    }

    public void Select(IEnumerable<T> objects, bool raiseEvents)
    {
        AddToSelection(objects, raiseEvents);
    }

    /// <summary>
    /// Makes the given objects the selection, without raising events.
    /// </summary>
    public void ValidateSelection(IEnumerable<T> objects)
    {
        List<T> items = objects.ToList();
        _selectedObjects.Clear();
        foreach (T item in items.Distinct())
        {
            _selectedObjects.Add(item);
        }

        RefreshSelectionFlags();
    }

    public void RemoveFromSelection(IEnumerable<T> objects)
    {
        foreach (T item in objects.ToList())
        {
            _selectedObjects.Remove(item);
        }

        RefreshSelectionFlags();
    }

    public void RemoveFromHovered(IEnumerable<T> objects)
    {
        foreach (T item in objects.ToList())
        {
            Hovered.Remove(item);
        }
    }

    /// <summary>
    /// The positions of the selected objects in the given model list.
    /// </summary>
    public IEnumerable<int> GetSelectionModelIndices(IEnumerable<T> modelObjects)
    {
        return modelObjects.Select((item, index) => new { item, index })
            .Where(pair => _selectedObjects.Contains(pair.item))
            .Select(pair => pair.index)
            .ToList();
    }

    /// <summary>
    /// The object under the cursor, or the default when none is hovered.
    /// </summary>
    public T GetActiveItem()
    {
        return Hovered.LastOrDefault();
    }

    /// <summary>
    /// The objects of this kind the model holds (set by SelectionManager); null when unknown.
    /// </summary>
    public Func<IEnumerable<T>> ModelObjects { get; set; }

    /// <summary>
    /// Drops the selected and hovered objects the model no longer holds; true when some were
    /// dropped.
    /// </summary>
    public bool RemoveInvalid()
    {
        return ModelObjects != null && RemoveMissing(new HashSet<T>(ModelObjects()));
    }

    /// <summary>
    /// Drops the selected and hovered objects that are not among the resources; true when some
    /// were dropped.
    /// </summary>
    public bool RemoveMissing(HashSet<T> resources)
    {
        // Union visits an object that is both selected and hovered once; removals are collected
        // first so the collections are not modified while being enumerated.
        List<T> invalid = _selectedObjects.Union(Hovered).Where(item => !resources.Contains(item)).ToList();
        // The same list is removed from both selection and hover, so neither keeps an object
        // missing from the model.
        RemoveFromSelection(invalid);
        RemoveFromHovered(invalid);
        return invalid.Count > 0;
    }

    public int GetSelectedCount()
    {
        return _selectedObjects.Count;
    }

    /// <summary>
    /// Updates the flags derived from the selection; derived managers add their own.
    /// </summary>
    protected virtual void RefreshSelectionFlags()
    {
        NoOfSelectedObjects = _selectedObjects.Count;
    }

    public void Dispose()
    {
        _selectedObjects.Clear();
        Hovered.Clear();
        LastSelectedObjects.Clear();
        SelectionAdded = null;
        ObjectsSelectionCleared = null;
    }
}
