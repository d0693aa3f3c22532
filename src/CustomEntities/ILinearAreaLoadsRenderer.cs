/*
 * Disposable renderer contract with paired Render and Unrender calls, both parameterless.
 */
namespace CustomEntities
{
    internal interface ILinearAreaLoadsRenderer : System.IDisposable
    {
        void Render();
        void Unrender();
    }
}
