/*
 * Holds status bar options as an undoable object that converts to and from the storage
 * StatusBarSettings entity: whether coordinates are shown, plus two integer precision settings. It
 * uses the same guarded setter pattern as the snapping memento, which compares the values, raises
 * the undoable changing notice, writes the field and raises the changed notice.
 */
using Data.Validation;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;

namespace DraftingSettingsModel;

[WallUndoManager]
internal sealed class StatusBarSettingsMemento : MementoUndoableEx
{
    private bool showCoordinates;

    /// <summary>
    /// The setter performs no range check, so any int is stored as given, including zero and
    /// negative values.
    /// </summary>
    private int floatingPointPrecision;

    private int footInchPrecision;

    public bool ShowCoordinates
    {
        get
        {
            return showCoordinates;
        }
        set
        {
            // An unchanged value returns early, so no undo notices are raised for it.
            if (showCoordinates != value)
            {
                bool oldValue = showCoordinates;
                RaiseUndoablePropertyChanging(oldValue, value, "ShowCoordinates");
                showCoordinates = value;
                RaiseUndoablePropertyChanged(oldValue, value, "ShowCoordinates");
            }
        }
    }

    public int FloatingPointPrecision
    {
        get
        {
            return floatingPointPrecision;
        }
        set
        {
            if (floatingPointPrecision != value)
            {
                int oldValue = floatingPointPrecision;
                RaiseUndoablePropertyChanging(oldValue, value, "FloatingPointPrecision");
                floatingPointPrecision = value;
                RaiseUndoablePropertyChanged(oldValue, value, "FloatingPointPrecision");
            }
        }
    }

    public int FootInchPrecision
    {
        get
        {
            return footInchPrecision;
        }
        set
        {
            if (footInchPrecision != value)
            {
                int oldValue = footInchPrecision;
                RaiseUndoablePropertyChanging(oldValue, value, "FootInchPrecision");
                footInchPrecision = value;
                RaiseUndoablePropertyChanged(oldValue, value, "FootInchPrecision");
            }
        }
    }

    /// <summary>
    /// Copies the three values into a new storage entity; all are value types, so nothing is shared
    /// with this memento.
    /// </summary>
    public MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.StatusBarSettings ToSettings()
    {
        return new MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.StatusBarSettings
        {
            ShowCoordinates = ShowCoordinates,
            FloatingPointPrecision = FloatingPointPrecision,
            FootInchPrecision = FootInchPrecision
        };
    }

    public static StatusBarSettingsMemento FromSettings(MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others.StatusBarSettings settings)
    {
        // The initializer goes through the setters, so only stored values that differ from false
        // or 0 raise notifications; a null settings argument throws NullReferenceException.
        return new StatusBarSettingsMemento
        {
            ShowCoordinates = settings.ShowCoordinates,
            FloatingPointPrecision = settings.FloatingPointPrecision,
            FootInchPrecision = settings.FootInchPrecision
        };
    }
}
