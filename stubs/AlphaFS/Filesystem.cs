// Stand-in for AlphaFS (Alphaleonis.Win32.Filesystem): the File, Directory, Path and FileInfo members the code
// calls, forwarding to System.IO.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using IO = System.IO;

namespace Alphaleonis.Win32.Filesystem
{
	/// <summary>
	/// This stub defines only None and ReplaceExisting. AlphaFS's MoveOptions also has further
	/// flags, such as CopyAllowed and WriteThrough.
	/// </summary>
	[Flags]
	public enum MoveOptions
	{
		None = 0,
		ReplaceExisting = 1,
	}

	public static class File
	{
		public static bool Exists(string path) => IO.File.Exists(path);

		public static void Delete(string path) => IO.File.Delete(path);

		/// <summary>Deletes the file, first clearing its read-only attribute when ignoreReadOnly is set.</summary>
		public static void Delete(string path, bool ignoreReadOnly)
		{
			if (ignoreReadOnly && IO.File.Exists(path))
			{
				var attributes = IO.File.GetAttributes(path);
				if ((attributes & FileAttributes.ReadOnly) != 0)
					IO.File.SetAttributes(path, attributes & ~FileAttributes.ReadOnly);
			}
			IO.File.Delete(path);
		}

		public static void Copy(string sourceFileName, string destinationFileName, bool overwrite) => IO.File.Copy(sourceFileName, destinationFileName, overwrite);

		/// <summary>Moves the file; with ReplaceExisting an existing destination is replaced.</summary>
		public static void Move(string sourceFileName, string destinationFileName, MoveOptions moveOptions)
		{
			// Here a replace deletes the destination and then moves, in two separate steps.
			// AlphaFS passes the flag to a single Windows move call.
			if ((moveOptions & MoveOptions.ReplaceExisting) != 0 && IO.File.Exists(destinationFileName))
				IO.File.Delete(destinationFileName);
			IO.File.Move(sourceFileName, destinationFileName);
		}

		public static FileStream Create(string path) => IO.File.Create(path);

		public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share) => IO.File.Open(path, mode, access, share);

		public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize) => new FileStream(path, mode, access, share, bufferSize);

		public static FileStream OpenRead(string path) => IO.File.OpenRead(path);

		public static FileStream OpenWrite(string path) => IO.File.OpenWrite(path);

		public static byte[] ReadAllBytes(string path) => IO.File.ReadAllBytes(path);

		public static string ReadAllText(string path) => IO.File.ReadAllText(path);

		public static void WriteAllBytes(string path, byte[] bytes) => IO.File.WriteAllBytes(path, bytes);

		public static void WriteAllText(string path, string contents) => IO.File.WriteAllText(path, contents);

		/// <summary>Writes the lines; a null encoding writes UTF-8.</summary>
		public static void WriteAllLines(string path, IEnumerable<string> contents, Encoding encoding) => IO.File.WriteAllLines(path, contents, encoding ?? new UTF8Encoding(false));

		public static void SetTimestamps(string path, DateTime creationTime, DateTime lastAccessTime, DateTime lastWriteTime)
		{
			IO.File.SetCreationTime(path, creationTime);
			IO.File.SetLastAccessTime(path, lastAccessTime);
			IO.File.SetLastWriteTime(path, lastWriteTime);
		}
	}

	public static class Directory
	{
		public static bool Exists(string path) => IO.Directory.Exists(path);

		public static void CreateDirectory(string path) => IO.Directory.CreateDirectory(path);

		public static string GetCurrentDirectory() => IO.Directory.GetCurrentDirectory();

		public static string[] GetDirectories(string path) => IO.Directory.GetDirectories(path);

		public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption) => IO.Directory.GetFiles(path, searchPattern, searchOption);
	}

	public static class Path
	{
		public static string ChangeExtension(string path, string extension) => IO.Path.ChangeExtension(path, extension);

		public static string Combine(params string[] paths) => IO.Path.Combine(paths);

		public static string GetDirectoryName(string path) => IO.Path.GetDirectoryName(path);

		public static string GetExtension(string path) => IO.Path.GetExtension(path);

		public static string GetFileName(string path) => IO.Path.GetFileName(path);

		public static string GetFileNameWithoutExtension(string path) => IO.Path.GetFileNameWithoutExtension(path);

		public static string GetFullPath(string path) => IO.Path.GetFullPath(path);

		public static char[] GetInvalidFileNameChars() => IO.Path.GetInvalidFileNameChars();

		public static string GetPathRoot(string path) => IO.Path.GetPathRoot(path);

		public static bool IsPathRooted(string path) => IO.Path.IsPathRooted(path);
	}

	public sealed class FileInfo
	{
		private readonly IO.FileInfo info;

		public FileInfo(string fileName)
		{
			info = new IO.FileInfo(fileName);
		}

		public bool IsReadOnly
		{
			get => info.IsReadOnly;
			set => info.IsReadOnly = value;
		}
	}
}
