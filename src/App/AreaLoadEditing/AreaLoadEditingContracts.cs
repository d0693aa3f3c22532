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
    /// The uniform area load editor view placed in the plate properties panel.
    /// </summary>
    internal interface IUniformAreaLoadEditor : IPanelView
    {
    }

    /// <summary>
    /// The contract the program registers UniformAreaLoadPanelView under.
    /// </summary>
    internal interface IAssignUniformAreaLoadPopup : IPanelView
    {
        event EventHandler LoadsSelectionChanged;
    }
}
