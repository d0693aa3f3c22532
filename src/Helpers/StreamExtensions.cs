using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace Helpers
{
    static class StreamExtensions
    {
        /// <summary>
        /// Seeks to the beginning of the specified stream.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the provided stream is seekable and <c>Seek</c> was called; otherwise <c>false</c>.
        ///   </returns>
        public static bool SeekToBeginning(this Stream a)
        {
            Guard.RequireNotNull(a, "stream", Component.Infrastructure, "{3B6EB6A2-D9EE-44A1-B37B-276FAA6369B2}");

            var result = false;

            if (a.CanSeek)
            {
                a.Seek(0, SeekOrigin.Begin);
                result = true;
            }

            return result;
        }

        public static void Writeline(this Stream a, string data)
        {
            Guard.RequireNotNull(a, "stream", Component.Infrastructure, "{A57BF399-5927-4B9E-A5BE-ED9A159840EB}");

            // Disposing the writer also closes the stream, so the stream cannot be used
            // afterwards. UTF8 here writes a byte order mark at the start of the stream.
            using (var writer = new StreamWriter(a, Encoding.UTF8, 2048))
            {
                writer.WriteLine(data);
                writer.Flush();
            }
        }

        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when the stream is null.
        /// </summary>
        public static void ThrowIfNull(this Stream a)
        {
            if (a == null)
                throw new ArgumentNullException("stream");
        }

        /// <summary>
        /// Disposes the stream when the process exits, for streams handed to work that outlives
        /// the caller (e.g. a legacy import running in the background).
        /// </summary>
        public static void TrackLargeStreamForDisposal(this Stream a)
        {
            ThrowIfNull(a);

            AppDomain.CurrentDomain.ProcessExit += (sender, e) => a.Dispose();
        }

        public static MemoryStream ToStream(this byte[] array)
        {
            if (array == null)
                throw new ArgumentNullException("array");

            // The MemoryStream wraps the array without copying it and is writable. Writes to the
            // stream change the caller's array, and the stream cannot grow.
            return new MemoryStream(array);
        }

    }
}
