/*
 * Holds snapping options as an undoable object that converts to and from the storage
 * SnappingSettings entity: grid spacing along X and Y, plus on/off switches for grid, object,
 * centroid, intersection and smart-guide snapping. FromSettings builds a memento from stored
 * values, and ToSettings copies the current values back into a new entity, so edits made in
 * between are what reaches storage. Every property setter follows the same pattern. It skips the
 * call when the value is unchanged, raises the undoable changing notice with old and new values,
 * writes the field, then raises the changed notice.
 */
using Data.Validation;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;

namespace DraftingSettingsModel;

[WallUndoManager]
internal sealed class SnappingSettingsMemento : MementoUndoableEx
{
    /// <summary>
    /// Spacing between snap points along X; the setter does no range check, so zero or negative
    /// values are stored as given.
    /// </summary>
    private double snapSpacingX;

    private double snapSpacingY;

    /// <summary>
    /// Stored as a plain flag; nothing in this class copies SnapSpacingX into SnapSpacingY when it
    /// is true, so keeping the two spacings equal is left to the code that reads it.
    /// </summary>
    private bool equalXAndYSpacing;

    private bool snapStructuralGrid;

    private bool snapDrawingGrid;

    private bool snapObjects;

    private bool snapObjectsCentroid;

    private bool snapIntersection;

    private bool snappingGridEnabled;

    private bool objectSnappingEnabled;

    private bool snapSmartGuides;

    public double SnapSpacingX
    {
        get
        {
            return snapSpacingX;
        }
        set
        {
            // The equality guard keeps a no-op assignment out of the undo notifications; for
            // doubles, NaN never equals itself, so assigning NaN raises both notices every time.
            if (snapSpacingX != value)
            {
                // The old value is captured before the write so both notices can carry the before
                // and after pair.
                double oldValue = snapSpacingX;
                // Raised while the field still holds the old value; moving the write above this
                // call would let listeners see the new value before they are told it is changing.
                RaiseUndoablePropertyChanging(oldValue, value, "SnapSpacingX");
                snapSpacingX = value;
                // Raised only after the field is written, so a handler that reads SnapSpacingX
                // here gets the new value.
                RaiseUndoablePropertyChanged(oldValue, value, "SnapSpacingX");
            }
        }
    }

    public double SnapSpacingY
    {
        get
        {
            return snapSpacingY;
        }
        set
        {
            // Same guard as SnapSpacingX; the two spacings are independent fields with no link
            // between them.
            if (snapSpacingY != value)
            {
                double oldValue = snapSpacingY;
                RaiseUndoablePropertyChanging(oldValue, value, "SnapSpacingY");
                snapSpacingY = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnapSpacingY");
            }
        }
    }

    public bool EqualXAndYSpacing
    {
        get
        {
            return equalXAndYSpacing;
        }
        set
        {
            if (equalXAndYSpacing != value)
            {
                bool oldValue = equalXAndYSpacing;
                RaiseUndoablePropertyChanging(oldValue, value, "EqualXAndYSpacing");
                equalXAndYSpacing = value;
                RaiseUndoablePropertyChanged(oldValue, value, "EqualXAndYSpacing");
            }
        }
    }

    public bool SnapStructuralGrid
    {
        get
        {
            return snapStructuralGrid;
        }
        set
        {
            if (snapStructuralGrid != value)
            {
                bool oldValue = snapStructuralGrid;
                RaiseUndoablePropertyChanging(oldValue, value, "SnapStructuralGrid");
                snapStructuralGrid = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnapStructuralGrid");
            }
        }
    }

    public bool SnapDrawingGrid
    {
        get
        {
            return snapDrawingGrid;
        }
        set
        {
            if (snapDrawingGrid != value)
            {
                bool oldValue = snapDrawingGrid;
                RaiseUndoablePropertyChanging(oldValue, value, "SnapDrawingGrid");
                snapDrawingGrid = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnapDrawingGrid");
            }
        }
    }

    public bool SnapObjects
    {
        get
        {
            return snapObjects;
        }
        set
        {
            if (snapObjects != value)
            {
                bool oldValue = snapObjects;
                RaiseUndoablePropertyChanging(oldValue, value, "SnapObjects");
                snapObjects = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnapObjects");
            }
        }
    }

    public bool SnapObjectsCentroid
    {
        get
        {
            return snapObjectsCentroid;
        }
        set
        {
            if (snapObjectsCentroid != value)
            {
                bool oldValue = snapObjectsCentroid;
                RaiseUndoablePropertyChanging(oldValue, value, "SnapObjectsCentroid");
                snapObjectsCentroid = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnapObjectsCentroid");
            }
        }
    }

    public bool SnapIntersection
    {
        get
        {
            return snapIntersection;
        }
        set
        {
            if (snapIntersection != value)
            {
                bool oldValue = snapIntersection;
                RaiseUndoablePropertyChanging(oldValue, value, "SnapIntersection");
                snapIntersection = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnapIntersection");
            }
        }
    }

    public bool SnappingGridEnabled
    {
        get
        {
            return snappingGridEnabled;
        }
        set
        {
            if (snappingGridEnabled != value)
            {
                bool oldValue = snappingGridEnabled;
                RaiseUndoablePropertyChanging(oldValue, value, "SnappingGridEnabled");
                snappingGridEnabled = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnappingGridEnabled");
            }
        }
    }

    public bool ObjectSnappingEnabled
    {
        get
        {
            return objectSnappingEnabled;
        }
        set
        {
            if (objectSnappingEnabled != value)
            {
                bool oldValue = objectSnappingEnabled;
                RaiseUndoablePropertyChanging(oldValue, value, "ObjectSnappingEnabled");
                objectSnappingEnabled = value;
                RaiseUndoablePropertyChanged(oldValue, value, "ObjectSnappingEnabled");
            }
        }
    }

    public bool SnapSmartGuides
    {
        get
        {
            return snapSmartGuides;
        }
        set
        {
            if (snapSmartGuides != value)
            {
                bool oldValue = snapSmartGuides;
                RaiseUndoablePropertyChanging(oldValue, value, "SnapSmartGuides");
                snapSmartGuides = value;
                RaiseUndoablePropertyChanged(oldValue, value, "SnapSmartGuides");
            }
        }
    }

    /// <summary>
    /// Copies all eleven values into a fresh storage entity; all are value types, so later edits to
    /// the memento or the entity do not affect the other.
    /// </summary>
    public MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.SnappingSettings ToSettings()
    {
        return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.SnappingSettings
        {
            SnapSpacingX = SnapSpacingX,
            SnapSpacingY = SnapSpacingY,
            EqualXAndYSpacing = EqualXAndYSpacing,
            SnapStructuralGrid = SnapStructuralGrid,
            SnapDrawingGrid = SnapDrawingGrid,
            SnapObjects = SnapObjects,
            SnapObjectsCentroid = SnapObjectsCentroid,
            SnapIntersection = SnapIntersection,
            SnappingGridEnabled = SnappingGridEnabled,
            ObjectSnappingEnabled = ObjectSnappingEnabled,
            SnapSmartGuides = SnapSmartGuides
        };
    }

    /// <summary>
    /// Builds a memento from a stored entity; a null settings argument throws
    /// NullReferenceException on the first property read.
    /// </summary>
    public static SnappingSettingsMemento FromSettings(MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.SnappingSettings settings)
    {
        // The object initializer assigns through the public setters, so each value that differs
        // from the field default (0 or false) raises the undoable notices on the new instance,
        // while values equal to the default are skipped by the guard. Example: SnapSpacingX 0.5
        // raises its pair of notices, SnapDrawingGrid false raises nothing.
        return new SnappingSettingsMemento
        {
            SnapSpacingX = settings.SnapSpacingX,
            SnapSpacingY = settings.SnapSpacingY,
            EqualXAndYSpacing = settings.EqualXAndYSpacing,
            SnapStructuralGrid = settings.SnapStructuralGrid,
            SnapDrawingGrid = settings.SnapDrawingGrid,
            SnapObjects = settings.SnapObjects,
            SnapObjectsCentroid = settings.SnapObjectsCentroid,
            SnapIntersection = settings.SnapIntersection,
            SnappingGridEnabled = settings.SnappingGridEnabled,
            ObjectSnappingEnabled = settings.ObjectSnappingEnabled,
            SnapSmartGuides = settings.SnapSmartGuides
        };
    }
}
