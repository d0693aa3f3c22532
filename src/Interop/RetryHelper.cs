/*
 * Gives native-call retry loops a fixed 50 millisecond blocking pause between attempts.
 */
using System;

namespace Interop
{
    internal static class RetryHelper
    {
        public static void WaitBetweenRetries()
        {
            System.Threading.Thread.Sleep(RetryDelay);
        }

        private static readonly TimeSpan RetryDelay = TimeSpan.FromMilliseconds(50.0);
    }
}
