using System;

namespace Runtime.Utilities
{
    internal static partial class RetryHelpers
    {
        /// <summary>
        /// Calls func up to numberOfAttempts times; an exception of type T1 is retried after the
        /// delay, except on the last attempt, where it propagates.
        /// </summary>
        public static T0 Retry<T0, T1>(Func<T0> func, int numberOfAttempts, TimeSpan delay)
            where T1 : Exception
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return func();
                }
                catch (T1) when (attempt < numberOfAttempts)
                {
                    Sleep(delay);
                }
            }
        }

        public static void Retry<T0>(Action action, int numberOfAttempts, TimeSpan delay)
            where T0 : Exception
        {
            Retry<object, T0>(() => { action(); return null; }, numberOfAttempts, delay);
        }
    }
}
