/*
 * Describes one stored item by its path and version and carries a stream that the caller sets.
 * Both the path and version are checked and fixed at construction; only the stream can change
 * later.
 */
using System;
using System.IO;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Storage;

namespace StorageAccess
{
    internal sealed class StorageEntry : IStorageEntry
    {
        /// <summary>
        /// Stays null until SetStream runs, so GetStream returns null before that.
        /// </summary>
        private Stream stream;
        private string path;
        private Version version;

        public StorageEntry(string path, Version version)
        {
            Guard.RequireNotEmpty(path, nameof(path), Component.StorageFile, "{0C830B6C-E525-40FB-8856-D101FFF15361}");
            Guard.RequireNotNull(version, nameof(version), Component.StorageFile, "{099AE130-B014-44E5-9DB2-D0B3E75F9CD2}");

            Path = path;
            Version = version;
        }

        public string Path
        {
            get
            {
                return path;
            }

            private set
            {
                path = value;
            }
        }

        public Version Version
        {
            get
            {
                return version;
            }

            private set
            {
                version = value;
            }
        }

        public Stream GetStream()
        {
            return this.stream;
        }

        /// <summary>
        /// Replaces any earlier stream without disposing it; the entry only holds the reference and
        /// never closes it.
        /// </summary>
        public void SetStream(Stream stream)
        {
            Guard.RequireNotNull(stream, nameof(stream), Component.StorageFile, "{DD26E70A-3CAD-4726-A8B6-CC6B3FBD9334}");

            this.stream = stream;
        }
    }
}
