/*
 * Contracts of the linear load editor contexts, which edit loads on a selection of linear objects.
 * ILinearLoadEditor adds load creation and the option to replace an existing load to the
 * validating context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MeldaZa.Products.Wall.Model.Entities;

namespace LinearLoadEditing
{
    /// <summary>
    /// The contract the program registers LinearLoadEditorContext under.
    /// </summary>
    internal interface ILinearLoadValidatable : INotifyPropertyChanged
    {
        bool IsValid { get; }

        bool DisableKeyboardEvents { get; set; }

        event EventHandler EditionCompleted;

        event EventHandler AssignedInvalidLoad;

        IReadOnlyList<LinearObjectModel> CurrentSelection { get; }

        /// <summary>
        /// Default argument values are taken from this interface at the call site. Calls made
        /// through it therefore pass false and true unless the caller gives other values.
        /// </summary>
        void UpdateSelection(IList<LinearObjectModel> selection, bool forceExecution = false, bool updateProperties = true);

        void ClearLoadsValues(bool clearingData = false);

        void RefreshOnUiThread();
    }

    /// <summary>
    /// The contract the program registers LinearLoadContext under.
    /// </summary>
    internal interface ILinearLoadEditor : ILinearLoadValidatable
    {
        bool ReplaceExistingLoad { get; set; }

        bool CreateLoads(IList<LinearObjectModel> linearObjects);
    }
}
