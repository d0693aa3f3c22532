namespace Analysis.Design
{
    internal static class Notifier
    {
        /// <summary>
        /// Passes the message on to the shared legacy error mechanism.
        /// </summary>
        private static void ReportError(string message)
        {
            App.Support.LegacyEngineState.ThrowLegacyError(message);
        }
    }
}
