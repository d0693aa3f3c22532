/*
 * Turns an OLE Automation date, a day count from 1899-12-30 with the time of day as a fraction,
 * into DateTime ticks. It rounds to the nearest millisecond and rejects values outside the
 * supported range.
 */
using System;

namespace Serialization
{
    internal static class DateTimeConverter
    {
        private const long TicksPerMillisecond = 10000L;
        private const long TicksPerSecond = TicksPerMillisecond * 1000;
        private const long TicksPerMinute = TicksPerSecond * 60;
        private const long TicksPerHour = TicksPerMinute * 60;
        private const long TicksPerDay = TicksPerHour * 24;

        private const int MillisPerSecond = 1000;
        private const int MillisPerMinute = 60 * MillisPerSecond;
        private const int MillisPerHour = 60 * MillisPerMinute;
        private const int MillisPerDay = 24 * MillisPerHour;

        private const int DaysPerYear = 365;
        private const int DaysPer4Years = DaysPerYear * 4 + 1;
        private const int DaysPer100Years = DaysPer4Years * 25 - 1;
        private const int DaysPer400Years = DaysPer100Years * 4 + 1;

        /// <summary>
        /// Both range ends are exclusive in the test below.
        /// </summary>
        private const double MinOADate = -657435d;
        private const double MaxOADate = 2958466d;

        /// <summary>
        /// Ticks from 0001-01-01 to 1899-12-30, equal to DaysTo1899 times TicksPerDay.
        /// </summary>
        private const long DoubleDateOffset = 599264352000000000;
        private const int DaysTo1899 = 693593;
        private const int DaysTo10000 = 3652059;
        private const long MaxMillis = (long)DaysTo10000 * MillisPerDay;

        internal static long OADateToTicks(double value)
        {
            if (value < MaxOADate && value > MinOADate)
            {
                // Rounds half away from zero; 1.5 gives 129600000 ms, which becomes 1899-12-31
                // 12:00.
                long millis = (long)(value * MillisPerDay + (value >= 0 ? 0.5 : -0.5));
                // For negative dates the fraction still counts forward from midnight: -1.25 gives
                // -108000000 ms, then -64800000 ms, which is 1899-12-29 06:00.
                if (millis < 0) millis -= millis % MillisPerDay * 2;
                millis += DoubleDateOffset / TicksPerMillisecond;
                // Rejects results before year 1 or at or after year 10000.
                if (millis < 0 || millis >= MaxMillis) throw new ArgumentOutOfRangeException("value");
                return millis * TicksPerMillisecond;
            }

            throw new ArgumentOutOfRangeException("value");
        }
    }
}
