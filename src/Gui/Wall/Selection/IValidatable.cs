/*
 * Plate selection editor contract holding current and previous plate selections, eight nullable
 * top and bottom values, load settings and a validity flag. It raises PropertyChanged and
 * EditionCompleted. A selection arrives through SelectPlates or UpdateSelection, an edit ends with
 * CompleteEdition, and loads are applied to a given list of shapes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;

using MeldaZa.Products.Wall.Model.Entities;

namespace Gui.Wall.Selection
{
    internal interface IValidatable : INotifyPropertyChanged
    {
        event EventHandler EditionCompleted;

        /// <summary>
        /// The top and bottom groups each hold Y, Wx, Wy and Wz as nullable doubles, so any one of
        /// them can be unset.
        /// </summary>
        double? TopY
        {
            get;
            set;
        }

        double? TopWx
        {
            get;
            set;
        }

        double? TopWy
        {
            get;
            set;
        }

        double? TopWz
        {
            get;
            set;
        }

        double? BottomY
        {
            get;
            set;
        }

        double? BottomWx
        {
            get;
            set;
        }

        double? BottomWy
        {
            get;
            set;
        }

        double? BottomWz
        {
            get;
            set;
        }

        bool IsValid
        {
            get;
        }

        /// <summary>
        /// True while the editor works on the plates selected in the select scope (set by the plate
        /// properties panel).
        /// </summary>
        bool IsInSlabSelectMode
        {
            get;
            set;
        }

        /// <summary>
        /// The current selection is read-only, while the previous plates come back typed as a
        /// mutable List.
        /// </summary>
        IReadOnlyList<ShapeModel> CurrentSelection
        {
            get;
        }

        List<ShapeModel> PreviousSelectedPlates
        {
            get;
        }

        string SelectedPlateLabel
        {
            get;
        }

        int NumberOfSelectedPlates
        {
            get;
        }

        bool AreAnyLoadsSelected
        {
            get;
        }

        bool IsLoadsSectionExpanded
        {
            get;
        }

        bool ReplaceExistingLoad
        {
            get;
            set;
        }

        /// <summary>
        /// The defaults are append false and raiseEvents true, so a plain call passes both of those
        /// values.
        /// </summary>
        void SelectPlates(IList<ShapeModel> plates, bool append = false, bool raiseEvents = true);
        void SetLoadsExpanded(bool expanded);
        bool IsSelectionChanged(IList<ShapeModel> plates);
        void HandleBindingValidationError(ValidationErrorEventArgs e);
        void CompleteEdition(bool force = false);
        void ClearSelection();

        /// <summary>
        /// The defaults are skipComparison false and updateUi true.
        /// </summary>
        void UpdateSelection(IList<ShapeModel> selectedModels, bool skipComparison = false, bool updateUi = true);

        /// <summary>
        /// Returns a bool and takes the target shapes as an argument instead of reading
        /// CurrentSelection.
        /// </summary>
        bool ApplyLoadsToSelection(IList<ShapeModel> selectedModels);

        void ClearFormValues(bool forceDefaultValue = false);

        void RefreshOnUiThread();
    }
}
