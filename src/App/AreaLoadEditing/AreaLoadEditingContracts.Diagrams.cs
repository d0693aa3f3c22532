using System;
using System.Collections.Generic;
using System.ComponentModel;
using App.AreaLoadEditing;
using EditorSupport;
using MeldaZa.Products.Wall.Model.Entities;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers UniformAreaLoadPropertiesViewModel under.
    /// </summary>
    internal interface IAreaLoadPanel : IViewHost<IAssignUniformAreaLoadPopup>, ILinearLoadsViewModel
    {
        DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }
    }

    /// <summary>
    /// The contract the program registers UniformAreaLoadEditorContext under: the uniform area
    /// load values of the selected plates for the selected load case.
    /// </summary>
    internal interface AreaLoadEditorContext : INotifyPropertyChanged
    {
        bool IsValid { get; }

        /// <summary>
        /// True while the editor works on the plates selected in the select scope (set by the plate
        /// properties panel).
        /// </summary>
        bool IsInSlabSelectMode { get; set; }

        bool DisableKeyboardEvents { get; set; }

        IReadOnlyList<ShapeModel> CurrentSelection { get; }

        List<ShapeModel> PreviousSelectedSlabs { get; }

        event EventHandler EditionCompleted;

        event EventHandler AssignedInvalidLoad;

        void UpdateSelection(IList<ShapeModel> slabs, bool forceUpdate = false, bool runAssociatedCommands = true);

        bool ApplyLoadsToSelection(IList<ShapeModel> slabs);

        void ResetConfiguration(bool beginningOfDialogExecution = false);

        void RefreshOnUiThread();
    }
}
