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
    }

    /// <summary>
    /// The contract the program registers LinearLoadContext under.
    /// </summary>
    internal interface ILinearLoadEditor : ILinearLoadValidatable
    {
        bool ReplaceExistingLoad { get; set; }
    }
}
