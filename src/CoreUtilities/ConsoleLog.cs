/*
 * Writes timestamped console messages in gray, yellow or red, and writes nothing unless Active is
 * true. Before the first output, palette slot 14 is changed once for the screen buffer. ColorScope
 * switches the foreground color for a single write and restores the previous color on dispose.
 * Write indents each line after the first so that it lines up under the text that follows the
 * timestamp.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace CoreUtilities
{
    static class ConsoleLog
    {
        /// <summary>
        /// Set before the Win32 calls, so a failed query is not tried again on later writes.
        /// </summary>
        private static bool _consoleColorSet;

        /// <summary>
        /// Defaults to false, which turns every Write method into a no-op until it is set.
        /// </summary>
        public static bool Active { get; set; }

        public static void WriteInfo(string message = null, bool includeTimeStamp = true)
        {
            if (!Active)
                return;

            SetConsoleColor();
            using (new ColorScope(ConsoleColor.Gray))
                Write(message ?? string.Empty, includeTimeStamp);
        }

        public static void WriteWarning(string message, bool includeTimeStamp = true)
        {
            if (!Active)
                return;

            SetConsoleColor();

            using (new ColorScope(ConsoleColor.Yellow))
                Write(message, includeTimeStamp);
        }

        public static void WriteError(string message, bool includeTimeStamp = true)
        {
            if (!Active)
                return;

            SetConsoleColor();

            using (new ColorScope(ConsoleColor.Red))
                Write(message, includeTimeStamp);
        }

        private static void SetConsoleColor()
        {
            if (_consoleColorSet)
                return;

            _consoleColorSet = true;

            var hOut = Kernel32.GetStdHandle(Kernel32.StdHandleType.STD_OUTPUT_HANDLE);
            var bx = new Kernel32.CONSOLE_SCREEN_BUFFER_INFOEX();
            // The Ex API requires cbSize to hold the structure size before the call.
            bx.cbSize = (uint)Marshal.SizeOf(typeof(Kernel32.CONSOLE_SCREEN_BUFFER_INFOEX));
            if (!Kernel32.GetConsoleScreenBufferInfoEx(hOut, ref bx))
                return;

            // ConsoleColor.Yellow has the value 14, so from here on warnings appear orange (255,
            // 145, 0) rather than yellow.
            bx.ColorTable[14] = new COLORREF(255, 145, 00);
            Kernel32.SetConsoleScreenBufferInfoEx(hOut, ref bx);
        }

        private static void Write(string message, bool includeTimeStamp)
        {
            // Null or blank messages get no timestamp and print nothing, so WriteInfo() with no
            // argument writes no line.
            if (!string.IsNullOrWhiteSpace(message))
                message = includeTimeStamp ? AppendDateTimeStamp(message) : message;

            if (string.IsNullOrWhiteSpace(message))
                return;

            // Environment.NewLine is listed first so that "\r\n" wins over "\n" where both could
            // match, and no stray "\r" is left behind.
            var lines = message.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
            // With the invariant "G" pattern the prefix is 22 characters, so each later line
            // starts with 22 spaces.
            var spaces = includeTimeStamp ? AppendDateTimeStamp(string.Empty) : string.Empty;

            for (var i = 0; i < lines.Length; i++)
            {
                Console.WriteLine((i > 0 ? string.Empty.PadLeft(spaces.Length, ' ') : string.Empty) + lines[i]);
            }
        }

        private static string AppendDateTimeStamp(string message)
        {
            return DateTime.Now.ToString("G", CultureInfo.InvariantCulture) + " - " + message;
        }

        internal sealed class ColorScope : IDisposable
        {
            private readonly ConsoleColor _original;

            public ColorScope(ConsoleColor consoleColor)
            {
                _original = Console.ForegroundColor;
                Console.ForegroundColor = consoleColor;
            }

            public void Dispose()
            {
                Console.ForegroundColor = _original;
            }
        }
    }
}
