using App.AreaLoadEditing;
using Wall.Editor.DisplayOptions;
using WallInfrastructure;

namespace App.Diagrams
{
    /// <summary>
    /// The contract the program registers UniformAreaLoadPropertiesViewModel under.
    /// </summary>
    internal interface IAreaLoadPanel : IViewHost<IAssignUniformAreaLoadPopup>
    {
        DisplayOptionsPopupViewModel DisplayOptionsPopup { get; }
    }
}
