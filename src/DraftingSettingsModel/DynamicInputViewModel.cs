using System.Runtime.CompilerServices;
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;
using Data.Validation;

namespace DraftingSettingsModel {
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;

    /// <summary>
    /// Each property change snapshots the undo manager's owner before it applies, like the grid
    /// settings.
    /// </summary>
    [WallUndoManager]
    internal sealed class DynamicInputViewModel : MementoUndoableEx {

        //  storage
        private int precision;
        private bool showPrompt;
        private bool showInputBoxes;
        private bool enabled;

        #region Public properties

        /// <summary>
        /// Gets or sets a value indicating whether [show prompt].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show prompt]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowPrompt {
            get { return showPrompt; }
            set {
                if (showPrompt != value) {
                    var oldValue = showPrompt;
                    RaiseUndoablePropertyChanging(oldValue, value);
                    showPrompt = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show input boxes].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show input boxes]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowInputBoxes {
            get { return showInputBoxes; }
            set {
                if (showInputBoxes != value) {
                    var oldValue = showInputBoxes;
                    RaiseUndoablePropertyChanging(oldValue, value);
                    showInputBoxes = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool Enabled {
            get { return enabled; }
            set {
                if (enabled != value) {
                    var oldValue = enabled;
                    RaiseUndoablePropertyChanging(oldValue, value);
                    enabled = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the precision.
        /// </summary>
        /// <value>
        /// The precision.
        /// </value>
        public int Precision {
            get { return precision; }
            set {
                // Precision is taken as given, with no range check. Assigning the current value
                // records nothing.
                if (precision != value) {
                    var oldValue = precision;
                    // The owner's state is saved before the field changes, so undo returns to the
                    // previous precision.
                    RaiseUndoablePropertyChanging(oldValue, value);
                    precision = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Saves the state.
        /// </summary>
        public DynamicInputSettings ToDynamicInputSettings() {
            // Copies the four current values into a new storage object. Later edits to this view
            // model do not affect it.
            return new DynamicInputSettings {
                ShowPrompt = this.ShowPrompt,
                ShowInputBoxes = this.ShowInputBoxes,
                Enabled = this.Enabled,
                Precision = this.Precision
            };
        }

        /// <summary>
        /// Loads the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public static DynamicInputViewModel FromDynamicInputSettings(DynamicInputSettings settings) {
            // The values go through the undoable setters. Only those that differ from the defaults
            // (0 and false) raise change notifications. settings must be non-null.
            return new DynamicInputViewModel {
                ShowPrompt = settings.ShowPrompt,
                ShowInputBoxes = settings.ShowInputBoxes,
                Enabled = settings.Enabled,
                Precision = settings.Precision
            };
        }


        #endregion

    }

}
