/*
 * Answers visibility and lock queries for a layer given by integer index.
 */
namespace EditorSupport
{
    internal interface ILayerVisibility
    {
        bool IsLayerVisible(int layerIndex);

        bool IsLayerLocked(int layerIndex);
    }
}
