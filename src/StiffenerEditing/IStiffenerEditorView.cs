/*
 * Docked stiffener editor panel that exposes its properties editor.
 */
using VisualTree;
using WallInfrastructure;

namespace StiffenerEditing
{
    internal interface IStiffenerEditorView : IDockLayoutHost, IPanelView
    {
        IPropertiesEditor PropertiesEditor
        {
            get;
        }
    }
}
