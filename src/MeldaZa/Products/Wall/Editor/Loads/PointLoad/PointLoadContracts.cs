/*
 * Contract of the point load editor context, which edits loads on a selection of nodes. It can
 * check whether loads may be assigned, tell whether any load value is non-zero, and reset or
 * refresh its values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MeldaZa.Products.Wall.Model.Entities;

namespace PointLoadContexts
{
    /// <summary>
    /// The contract the program registers PointLoadEditorContext under.
    /// </summary>
    internal interface ILoadValidator : INotifyPropertyChanged
    {
        bool IsValid { get; }

        bool DisableKeyboardEvents { get; set; }

        event EventHandler EditionCompleted;

        event EventHandler AssignedInvalidLoad;

        IReadOnlyList<NodeModel> CurrentSelection { get; }

        bool CanAssignToSelection(IList<NodeModel> args);

        bool HasNonZeroAnyLoad();

        /// <summary>
        /// Default argument values come from this interface at the call site. Callers through it
        /// get false and true unless they pass other values.
        /// </summary>
        void UpdateSelection(IList<NodeModel> value, bool forceUpdate = false, bool notifyTextChanges = true);

        void ResetLoads(bool clear = false);

        void RefreshOnUiThread();

        void SetAutoApply(bool value);
    }
}
