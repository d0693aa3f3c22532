/*
 * Groups the drafting options for drawing grid, dynamic input, snapping and status bar into one
 * undoable view model, and converts it to and from a stored DraftingSettings entity. Data comes in
 * through the constructor that takes a DraftingSettings, which builds each section with that
 * section's own factory. It goes out through ToDraftingSettings, which asks each section for its
 * own storage object. The four section setters share one sequence inherited from
 * MementoUndoableEx: undo snapshot and PropertyChanging before the field changes, PropertyChanged
 * after.
 */
using System.Runtime.CompilerServices;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;
using Data.Validation;

namespace DraftingSettingsModel {
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;

    [WallUndoManager]
    internal sealed class DraftingSettingsViewModel : MementoUndoableEx {

        //  storage
        private DrawingGridViewModel drawingGridSettings;
        private DynamicInputViewModel dynamicInputSettings;
        private SnappingSettingsMemento snappingSettings;
        private StatusBarSettingsMemento statusBarSettings;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DraftingSettingsViewModel"/> class.
        /// </summary>
        public DraftingSettingsViewModel() {
            // Fresh sections are assigned through the setters rather than the fields, so a default
            // instance also goes through the change notifications and leaves no section null for
            // ToDraftingSettings.
            this.DrawingGridSettings = new DrawingGridViewModel();
            this.DynamicInputSettings = new DynamicInputViewModel();
            this.SnappingSettings = new SnappingSettingsMemento();
            this.StatusBarSettings = new StatusBarSettingsMemento();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DraftingSettingsViewModel"/> class.
        /// </summary>
        public DraftingSettingsViewModel(DraftingSettings settings) {
            // A null settings throws NullReferenceException here, before any section is assigned;
            // otherwise each section is rebuilt from its matching part of the entity.
            this.DrawingGridSettings = DrawingGridViewModel.FromDrawingGridSettings(settings.DrawingGridSettings);
            this.DynamicInputSettings = DynamicInputViewModel.FromDynamicInputSettings(settings.DynamicInputSettings);
            this.SnappingSettings = SnappingSettingsMemento.FromSettings(settings.SnappingSettings);
            this.StatusBarSettings = StatusBarSettingsMemento.FromSettings(settings.StatusBarSettings);
        }

        #endregion

        #region Public properties

        public DrawingGridViewModel DrawingGridSettings {
            get { return this.drawingGridSettings; }
            set {
                // The != check makes assigning the instance already held a no-op: no memento is
                // pushed and neither change notification fires.
                if (this.drawingGridSettings != value) {
                    var oldValue = this.drawingGridSettings;
                    // This call must come before the assignment. MementoUndoableEx snapshots
                    // UndoManager.Owner here when an undo manager exists, accepts memento actions
                    // and undo is enabled, so the pushed memento captures the old section.
                    // CallerMemberName supplies "DrawingGridSettings" as the property name.
                    this.RaiseUndoablePropertyChanging(oldValue, value);
                    this.drawingGridSettings = value;
                    // Runs after the field is replaced, so PropertyChanged listeners read the new
                    // section.
                    this.RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Same guard, snapshot-before-assign order and notifications as DrawingGridSettings.
        /// </summary>
        public DynamicInputViewModel DynamicInputSettings {
            get { return this.dynamicInputSettings; }
            set {
                if (this.dynamicInputSettings != value) {
                    var oldValue = this.dynamicInputSettings;
                    this.RaiseUndoablePropertyChanging(oldValue, value);
                    this.dynamicInputSettings = value;
                    this.RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        public SnappingSettingsMemento SnappingSettings {
            get { return this.snappingSettings; }
            set {
                if (this.snappingSettings != value) {
                    var oldValue = this.snappingSettings;
                    this.RaiseUndoablePropertyChanging(oldValue, value);
                    this.snappingSettings = value;
                    this.RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        public StatusBarSettingsMemento StatusBarSettings {
            get { return this.statusBarSettings; }
            set {
                if (this.statusBarSettings != value) {
                    var oldValue = this.statusBarSettings;
                    this.RaiseUndoablePropertyChanging(oldValue, value);
                    this.statusBarSettings = value;
                    this.RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Each section produces its own storage object; a section set to null through its setter
        /// makes this call throw NullReferenceException.
        /// </summary>
        public DraftingSettings ToDraftingSettings() {
            return new DraftingSettings {
                DrawingGridSettings = this.DrawingGridSettings.ToDrawingGridSettings(),
                DynamicInputSettings = this.DynamicInputSettings.ToDynamicInputSettings(),
                SnappingSettings = this.SnappingSettings.ToSettings(),
                StatusBarSettings = this.StatusBarSettings.ToSettings()
            };
        }

        #endregion

    }

}
