/*
 * Renderer contract with paired Render and Unrender calls; unlike the load renderers, it is not
 * disposable.
 */
namespace CustomEntities
{
    internal interface INodesRenderer
    {
        void Render();
        void Unrender();
    }
}
