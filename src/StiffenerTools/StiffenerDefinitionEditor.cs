/*
 * Stiffener-definition editing tool built on StiffenerToolBase; its constructor hands services and
 * layer visibility to the base and then sets StiffenerDefinition to null.
 */
using EditorSupport;

namespace StiffenerTools
{
    internal sealed class StiffenerDefinitionEditor : StiffenerToolBase, EditorContracts.IEditorTool, IStiffenerDefinitionEditor
    {
        public StiffenerDefinitionEditor(EditorContracts.ToolServices services, ILayerVisibility layerVisibility) : base(services, layerVisibility)
        {
            StiffenerDefinition = null;
        }
    }
}
