using System.Globalization;
using System.Threading;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Helper class for the application culture.
    /// </summary>
    public static class CultureHelper
    {
        /// <summary>
        /// Sets the en-US culture for the current thread and as the default for new threads.
        /// </summary>
        public static void SetDefaultCulture()
        {
            var newCulture = CultureInfo.CreateSpecificCulture("en-US");

            Thread.CurrentThread.CurrentCulture = newCulture;
            Thread.CurrentThread.CurrentUICulture = newCulture;

            // The defaults cover threads that never set their own culture; the two lines above are
            // needed for the thread already running.
            CultureInfo.DefaultThreadCurrentCulture = newCulture;
            CultureInfo.DefaultThreadCurrentUICulture = newCulture;
        }
    }
}
