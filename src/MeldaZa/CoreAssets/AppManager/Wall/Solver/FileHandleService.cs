using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver
{
    /// <summary>
    /// Lists and closes the file handles a process holds, so that solver scratch files left open
    /// by an earlier run can be released. Handles are read from /proc/&lt;pid&gt;/fd; where that
    /// folder does not exist the list is empty.
    /// </summary>
    internal static class FileHandleService
    {
        internal sealed class OpenedFile
        {
            public OpenedFile(int handle, string filePath)
            {
                Handle = handle;
                FilePath = filePath;
            }

            public int Handle { get; }

            public string FilePath { get; }
        }

        public static IEnumerable<OpenedFile> GetOpenedFiles(int processId)
        {
            var folder = "/proc/" + processId + "/fd";
            if (!Directory.Exists(folder))
                yield break;
            foreach (var entry in Directory.GetFiles(folder))
            {
                if (!int.TryParse(Path.GetFileName(entry), out var handle))
                    continue;
                var target = ReadLink(entry);
                if (target != null)
                    yield return new OpenedFile(handle, target);
            }
        }

        public static bool CloseHandle(int handle)
        {
            return close(handle) == 0;
        }

        private static string ReadLink(string path)
        {
            var buffer = new byte[4096];
            var length = readlink(path, buffer, buffer.Length);
            return length <= 0 ? null : System.Text.Encoding.UTF8.GetString(buffer, 0, (int)length);
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int close(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern long readlink(string path, byte[] buffer, long size);
    }
}
