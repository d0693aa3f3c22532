using System.Threading.Tasks;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core
{
    /// <summary>
    /// Starts the viewport library once per process, in the background, so that the first editor
    /// or off-screen picture does not wait for it. The viewport library here is the stand-in in
    /// stubs/Eyeshot, which needs no activation, so the start completes at once.
    /// </summary>
    public sealed class EyeshotInitializer
    {
        private Task initialization = Task.CompletedTask;

        public static EyeshotInitializer Instance { get; } = new EyeshotInitializer();

        public Task ActivateEyeshotAsync()
        {
            return initialization;
        }

        /// <summary>
        /// Blocks until the background start has finished.
        /// </summary>
        public void WaitForInitializers()
        {
            initialization.Wait();
        }
    }
}
