/*
 * Static helpers: shared engine flags, a converter from the VB runtime's Err state into
 * EngineException, and small formatting and array-copy utilities.
 */
using System;
using Microsoft.VisualBasic;
using MeldaZa.CoreAssets.Engine.Wall.Common;

namespace App.Support
{
    internal static class LegacyEngineState
    {
        public static bool IsUserInteractive { get; set; }

        public static string FileName { get; set; }

        /// <summary>
        /// A null, empty or whitespace message returns without throwing anything.
        /// </summary>
        public static void ThrowLegacyError(string message)
        {
            // Convert any active Information.Err() into a typed exception.
            if (!string.IsNullOrWhiteSpace(message))
            {
                Exception underlying = null;
                // If reading Err fails, the EngineException is still thrown, just with no inner
                // exception.
                try { underlying = Information.Err().GetException(); } catch { }
                throw new EngineException(EngineExceptionCode.LegacyEngineError, message, underlying);
            }
        }
    }

    internal static class UtilityHelpers
    {
        /// <summary>
        /// Only index shapes the text, formatted with the current culture: (7, 2, "x") gives "7".
        /// </summary>
        public static string FormatInteger(int index, int selection, string prefix)
        {
            return index.ToString();
        }

        public static double[,,,] CloneArray(double[,,,] values)
        {
            // Clone copies every element into a new array of the same shape; null in gives null
            // out.
            return (double[,,,])values?.Clone();
        }

        public static double[,] CloneArray(double[,] values)
        {
            return (double[,])values?.Clone();
        }

        public static string FormatDuration(TimeSpan elapsed)
        {
            // hh takes only the hours component, so 1.02:03:04 formats as "02:03:04".
            return elapsed.ToString("hh\\:mm\\:ss");
        }
    }
}
