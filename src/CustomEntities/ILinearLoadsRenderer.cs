/*
 * Disposable renderer contract whose two calls, render and refresh, take no arguments.
 */
namespace CustomEntities
{
    internal interface ILinearLoadsRenderer : System.IDisposable
    {
        void Render();
        void Refresh();
    }
}
