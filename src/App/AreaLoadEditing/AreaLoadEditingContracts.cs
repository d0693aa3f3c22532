using WallInfrastructure;

namespace App.AreaLoadEditing
{
    /// <summary>
    /// The contract the program registers ValidatedAreaLoadEditorContext under.
    /// </summary>
    internal interface UniformAreaLoadSettings
    {
    }

    /// <summary>
    /// The contract the program registers UniformAreaLoadPanelView under.
    /// </summary>
    internal interface IAssignUniformAreaLoadPopup : IPanelView
    {
    }
}
