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
    /// Changes to any of the four values push a snapshot of the undo manager's owner before they
    /// apply.
    /// </summary>
    [WallUndoManager]
    internal sealed class DrawingGridViewModel : MementoUndoableEx {

        //  storage
        private double spacingX;
        private double spacingY;
        private bool gridEnabled;
        private bool equalXAndYSpacing;

        #region Public properties

        /// <summary>
        /// Gets or sets the spacing in the X direction.
        /// </summary>
        /// <value>
        /// The x spacing.
        /// </value>
        public double SpacingX {
            get { return spacingX; }
            set {
                // This is a plain double comparison. Assigning NaN always counts as a change,
                // because NaN never equals itself.
                if (spacingX != value) {
                    var oldValue = spacingX;
                    // Recording happens before the field is written, so the saved state still
                    // holds the previous spacing.
                    RaiseUndoablePropertyChanging(oldValue, value);
                    spacingX = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the spacing in the Y direction.
        /// </summary>
        /// <value>
        /// The y spacing.
        /// </value>
        public double SpacingY {
            get { return spacingY; }
            set {
                if (spacingY != value) {
                    var oldValue = spacingY;
                    RaiseUndoablePropertyChanging(oldValue, value);
                    spacingY = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [grid enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [grid enabled]; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>
        /// Grid may be enabled or disabled.
        /// </remarks>
        public bool GridEnabled {
            get { return gridEnabled; }
            set {
                if (gridEnabled != value) {
                    var oldValue = gridEnabled;
                    RaiseUndoablePropertyChanging(oldValue, value);
                    gridEnabled = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [spacing x and y are equal].
        /// </summary>
        /// <value>
        /// <c>true</c> if [spacing x and y are equal]; otherwise, <c>false</c>.
        /// </value>
        public bool EqualXAndYSpacing {
            // This flag is stored as given. Setting it does not change SpacingX or SpacingY.
            get { return equalXAndYSpacing; }
            set {
                if (equalXAndYSpacing != value) {
                    var oldValue = equalXAndYSpacing;
                    RaiseUndoablePropertyChanging(oldValue, value);
                    equalXAndYSpacing = value;
                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the drawing grid settings state instance.
        /// </summary>
        public DrawingGridSettings ToDrawingGridSettings() {
            return new DrawingGridSettings {
                SpacingX = this.SpacingX,
                SpacingY = this.SpacingY,
                GridEnabled = this.GridEnabled,
                EqualXAndYSpacing = this.EqualXAndYSpacing
            };
        }

        /// <summary>
        /// Loads the specified Drawing grid settings.
        /// </summary>
        /// <param name="settings">The drawing grid settings.</param>
        public static DrawingGridViewModel FromDrawingGridSettings(DrawingGridSettings settings) {
            // The initializer goes through the undoable setters. Values equal to the defaults (0
            // and false) are skipped. Others may push snapshots if a manager is already attached.
            // settings must be non-null.
            return new DrawingGridViewModel {
                SpacingX = settings.SpacingX,
                SpacingY = settings.SpacingY,
                GridEnabled = settings.GridEnabled,
                EqualXAndYSpacing = settings.EqualXAndYSpacing
            };
        }

        #endregion

    }
}
