/*
 * Stiffener placement tool whose definition follows each stiffener selection change published on
 * the message bus; placement itself is done by StiffenerToolBase.
 */
using App.Diagrams;
using EditorSupport;
using EditorContracts;

namespace StiffenerTools
{
    internal sealed class SolidStiffenerTool : StiffenerToolBase, IEditorTool, IStiffenerTool
    {
        public SolidStiffenerTool(ToolServices toolServices, ILayerVisibility layerVisibility) : base(toolServices,
            layerVisibility)
        {
            toolServices.MessageBus.StiffenerSelectionChanged += HandleStiffenerSelectionChanged;
        }

        private void HandleStiffenerSelectionChanged(object sender, StiffenerDefinitionEventArgs e)
        {
            // The definition may be null; the base tool then previews with the null stiffener
            // material and the lower Z offset.
            StiffenerDefinition = e.Definition;
        }
    }
}
