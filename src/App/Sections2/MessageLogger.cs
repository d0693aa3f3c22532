namespace App.Sections2
{
    internal static class MessageLogger
    {
        /// <summary>
        /// Routes the message through the legacy engine's error path.
        /// </summary>
        private static void PostMessage(string a)
        {
            App.Support.LegacyEngineState.ThrowLegacyError(a);
        }
    }
}
