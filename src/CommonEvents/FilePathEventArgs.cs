/*
 * Immutable event data pairing a path with a flag saying whether it is a file path; both are fixed
 * at construction.
 */
using System;

namespace CommonEvents
{
    internal sealed class FilePathEventArgs : EventArgs
    {
        private readonly bool isFilePath;
        private readonly string path;

        public FilePathEventArgs(bool isFilePath, string path)
        {
            this.isFilePath = isFilePath;
            this.path = path;
        }

        public bool IsFilePath { get => this.isFilePath; }
        public string Path { get => this.path; }
    }
}
