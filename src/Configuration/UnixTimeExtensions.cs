/*
 * Converts between Unix-epoch seconds and DateTime; FromUnixSeconds returns a value of Unspecified
 * kind.
 */
namespace Configuration
{
    using System;

    internal static class UnixTimeExtensions
    {
        public static DateTime FromUnixSeconds(long seconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified).AddSeconds(seconds);
        }

        public static long ToUnixSeconds(this DateTime value)
        {
            var epochTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // DateTime subtraction ignores Kind. Convert.ToInt64 rounds half to even, so 1.5 s
            // gives 2 and 2.5 s gives 2.
            return Convert.ToInt64((value - epochTime).TotalSeconds);
        }
    }
}
