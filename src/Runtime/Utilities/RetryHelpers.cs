/*
 * Provides a blocking delay and retry overloads that run without a delay.
 */
using System;
using System.Threading;

namespace Runtime.Utilities
{
    internal static partial class RetryHelpers
    {
        #region Members

        public static void Sleep(TimeSpan delay)
        {
            // Zero or negative delays return at once. This also stops a value such as -1 ms, which
            // WaitOne treats as an infinite wait, from blocking.
            if (delay.TotalSeconds <= 0)
            {
                return;
            }

            // The event is never signaled, so WaitOne returns only after the full delay, blocking
            // the calling thread meanwhile.
            using (System.Threading.EventWaitHandle handle = new System.Threading.ManualResetEvent(false))
            {
                handle.WaitOne(delay);
            }
        }

        public static T0 Retry<T0, T1>(System.Func<T0> func,
                                                           int numberOfAttempts)
            where T1 : Exception
        {
            CoreUtilities.Guard.RequireNotNull(func, "func", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure,
                        "{03F22EB1-CBBE-43D1-8851-3CDA67B8AE34}");

            // Checks func for null, then hands off to the overload that takes a delay, passing
            // TimeSpan.Zero. The exception type parameter is passed on unchanged.
            return Retry<T0, T1>(func, numberOfAttempts, TimeSpan.Zero);
        }

        public static void Retry<T0>(Action action, int numberOfAttempts)
            where T0 : System.Exception
        {
            CoreUtilities.Guard.RequireNotNull(action, "action", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure,
                        "{621B3455-D51D-41A2-B5D5-6DC8E67DFC99}");

            Retry<T0>(action, numberOfAttempts, TimeSpan.Zero);
        }

        #endregion
    }
}
