/*
 * Contract for a renderer that draws a model and clears its layer.
 */
namespace CustomEntities
{
    internal interface AnalyticalModelRendererBase
    {
        void RenderModel();
        void ClearLayer();
    }
}
