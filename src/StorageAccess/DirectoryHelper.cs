/*
 * Creates every missing directory along a path by walking up to the nearest existing ancestor. It
 * then creates the missing levels from the top down, using a stack so each parent is made before
 * its child.
 */
namespace StorageAccess {
    using System;
    using System.Collections.Generic;
    using Alphaleonis.Win32.Filesystem;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using Strings = MeldaZa.CoreAssets.Localizer.Strings;

    internal static class DirectoryHelper {
        #region Methods

        /// <summary>
        /// <para>Creates the path.</para>
        /// </summary>
        /// <param name="path">The path.</param>
        public static void EnsureDirectoryExists(string path) {
            if (string.IsNullOrEmpty(path)) {
                throw new ArgumentNullException("path");
            }

            // If the path is rooted the drive needs to exists.
            if (Path.IsPathRooted(path) && !Directory.Exists(Path.GetPathRoot(path))) {
                throw new InvalidOperationException(Strings.StringRootElementOfThePathDoesNotExists.ShortPath());
            }

            // Example: for C:\a\b\c where only C:\a exists, the loop pushes c, then b, and stops
            // at C:\a. Popping then creates C:\a\b before C:\a\b\c.
            Stack<string> stack = new Stack<string>();
            while (path != null) {
                if (Directory.Exists(path)) {
                    break;
                }

                string directortName = Alphaleonis.Win32.Filesystem.Path.GetFileName(path);
                // An empty final segment, as for a bare root or an empty relative remainder, ends
                // the walk; the check below decides whether that point can be built on.
                if (string.IsNullOrWhiteSpace(directortName)) {
                    break;
                }

                stack.Push(directortName);
                path = Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(path);
            }

            if (!string.IsNullOrWhiteSpace(path)) {
                if (Directory.Exists(path)) {
                    while (stack.Count > 0) {
                        path = Alphaleonis.Win32.Filesystem.Path.Combine(path, stack.Pop());
                        if (!Directory.Exists(path)) {
                            Directory.CreateDirectory(path);
                        }
                    }

                    return;
                }
            }

            // Reached when the walk ends on a null, blank or missing path, meaning no existing
            // ancestor was found.
            throw new InvalidOperationException(Strings.StringRootElementOfThePathDoesNotExists.ShortPath());
        }
        #endregion Methods
    }
}
