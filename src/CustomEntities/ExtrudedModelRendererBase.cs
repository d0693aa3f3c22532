/*
 * Defines the render modes and a disposable renderer contract whose refresh takes one of those
 * modes.
 */
namespace CustomEntities
{
    internal enum RenderMode
    {
        Default = 0,
        Immediate = 1,
        Deferred = 2,
        Forced = 3,
        Recreate = 4,
        Update = 5,
        AllExcludeGrids = 6,
        StiffenersOnly = 7,
    }
}

namespace CustomEntities
{
    internal interface ExtrudedModelRendererBase : System.IDisposable
    {
        /// <summary>
        /// A caller that omits the argument gets Forced (3), not Default (0).
        /// </summary>
        void Refresh(RenderMode mode = RenderMode.Forced);
        void RemoveExtrudeLayerEntities();
    }
}
