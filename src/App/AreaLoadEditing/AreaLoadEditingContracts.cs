using System;
using App.Diagrams;
using WallInfrastructure;

namespace App.AreaLoadEditing
{
    /// <summary>
    /// The contract the program registers ValidatedAreaLoadEditorContext under.
    /// </summary>
    internal interface UniformAreaLoadSettings : AreaLoadEditorContext
    {
        bool ReplaceExistingLoad { get; set; }
    }

    /// <summary>
    /// The contract the program registers UniformAreaLoadPanelView under.
    /// </summary>
    internal interface IAssignUniformAreaLoadPopup : IPanelView
    {
        event EventHandler LoadsSelectionChanged;
    }
}
