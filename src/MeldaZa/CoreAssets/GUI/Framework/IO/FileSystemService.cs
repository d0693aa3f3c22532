using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using StorageAccess;

using Vanara.PInvoke;
using Alphaleonis.Win32.Filesystem;
using File = Alphaleonis.Win32.Filesystem.File;
using Path = Alphaleonis.Win32.Filesystem.Path;
using Directory = Alphaleonis.Win32.Filesystem.Directory;
using FileInfo = Alphaleonis.Win32.Filesystem.FileInfo;

namespace MeldaZa.CoreAssets.GUI.Framework.IO
{
	/// <summary>
	/// FileSystem service wrapper for IFileSystemService.
	/// </summary>
	public sealed class FileSystemService : IFileSystemService
	{
		#region Methods

		/// <summary>
		/// Create Backup of a file by copying it to new
		/// a new location.
		/// </summary>
		/// <param name="source">The source path.</param>
		/// <param name="target">The target path.</param>
		public void CreateBackup(string source, string target)
		{
			if (string.IsNullOrWhiteSpace (source)) {
				// A whitespace-only path is also reported as ArgumentNullException.
				throw new ArgumentNullException ("source");
			}

			if (string.IsNullOrWhiteSpace (target)) {
				throw new ArgumentNullException ("target");
			}

			// This check is needed because the destination is deleted before copying, so equal
			// paths would destroy the source. The comparison ignores case to match Windows paths,
			// for example "C:\A.txt" and "c:\a.txt".
			if (string.Equals(source, target, StringComparison.OrdinalIgnoreCase)) {
				throw new ArgumentException ("Source must not be equal target".Localize ());
			}

			if (!File.Exists(source))
			{
				throw new ArgumentException("Source does not exist".Localize());
			}

			// Clear destination
			if (File.Exists(target))
			{
				// File.Delete is called without the ignore-read-only flag, so the read-only
				// attribute is cleared first so that the delete can succeed.
				var info = new FileInfo (target);
				if (info.IsReadOnly)
				{
					info.IsReadOnly = false;
				}

				File.Delete(target);
			}

			// Copy file to  destination.
			File.Copy(source, target, true);

			// Set file timestamp
			var now = DateTime.Now;
			// All three timestamps are set to the local current time, so the backup shows when it
			// was made rather than the times carried over from the source.
			File.SetTimestamps (target, now, now, now);
		}

		/// <summary>
		/// Attempt to clean the specified file name from invalid file name characters.
		/// </summary>
		/// <param name="fileName">The file name to clean.</param>
		/// <param name="replacement">An optional replacement character.</param>
		/// <returns>
		/// Returns the cleaned up file name.
		/// </returns>
		public string CleanFileName(string fileName, string replacement = "")
		{
			if (string.IsNullOrWhiteSpace(fileName))
			{
				// A null, empty or whitespace name is returned unchanged.
				return fileName;
			}

			foreach (var character in Path.GetInvalidFileNameChars())
			{
				// The replacement may be longer than one character. For example, "a:b?" with "_"
				// gives "a_b_".
				fileName = fileName.Replace(character.ToString(), replacement);
			}

			return fileName;
		}

		/// <summary>
		/// Determines the first valid existing path by checking the specified path and
		/// then - in case that path does not exist - backtracking it until the first valid
		/// directory is found.
		/// </summary>
		/// <param name="path">The path to check and backtrack.</param>
		/// <param name="fallbackValue">The fallback value.</param>
		/// <returns>
		/// Returns the first backtracked path that is valid or the fallback-path in case that no valid path found.
		/// </returns>
		/// <example>
		/// The given path is "C:\Temp\Just\Some\Rnd\Dir" but that path does not exist in the filesystem,
		/// so this method cuts off the last part of that path until the first valid part is reached.
		/// That is "C:\Temp" in this case because it does exist.
		/// </example>
		public string GetValidPath(string path, string fallbackValue)
		{
			while (!string.IsNullOrWhiteSpace(path))
			{
				if (Directory.Exists(path))
				{
					break;
				}

				var directory = Path.GetDirectoryName(path);
				// Path.GetDirectoryName returns null for a root such as "C:\", which ends the loop
				// through the whitespace check. The equality check stops paths that do not shorten
				// any further. For example, "C:\Temp\Just\Dir" goes to "C:\Temp\Just" and then
				// "C:\Temp".
				if (string.Equals(path, directory))
				{
					break;
				}

				path = directory;
			}

			// The loop can stop on a path that does not exist, through the equality break or a
			// missing drive root, so existence is checked again before the path is used.
			if (!string.IsNullOrWhiteSpace(path) && Directory.Exists(path))
			{
				return path;
			}

			return fallbackValue;
		}

		/// <summary>
		/// Shows the open multiple files dialog with the provided <paramref name="openFileDialogOptions">configuration options</paramref>.
		/// </summary>
		/// <param name="openFileDialogOptions">The open file dialog options.</param>
		/// <exception cref="ArgumentNullException">openFileDialogOptions cannot be null.</exception>
		/// <returns>
		/// Returns the selected file names or null/empty array when no file has been selected.
		/// </returns>
		public string[] ExecuteOpenMultipleFilesDialog(OpenFileDialogOptions openFileDialogOptions)
		{
			if (openFileDialogOptions == null)
			{
				throw new ArgumentNullException("openFileDialogOptions");
			}

			var fileDialog = PrepareOpenFileDialogFromOptions(openFileDialogOptions, true);
			// Options.Owner is used only when it is a WPF Window. Otherwise the active window or
			// the main window is used.
			var owner = openFileDialogOptions.Owner as Window ?? GetOwnerWindow();
			// ShowDialog returns bool?, and null is treated the same as cancel. On cancel this
			// returns null, not an empty array.
			if (fileDialog.ShowDialog(owner).GetValueOrDefault()) 
			{
				return fileDialog.FileNames;
			}

			return null;
		}

		/// <summary>
		/// Shows the open file dialog with the provided <paramref name="openFileDialogOptions">configuration options</paramref>.
		/// </summary>
		/// <param name="openFileDialogOptions">The open file dialog options.</param>
		/// <exception cref="ArgumentNullException">openFileDialogOptions cannot be null.</exception>
		/// <returns>Returns the file name or null/empty string when no file has been selected.</returns>
		public string ExecuteOpenFileDialog(OpenFileDialogOptions openFileDialogOptions)
		{
			if (openFileDialogOptions == null)
			{
				throw new ArgumentNullException("openFileDialogOptions");
			}

			var fileDialog = PrepareOpenFileDialogFromOptions(openFileDialogOptions);
			var owner = openFileDialogOptions.Owner as Window ?? GetOwnerWindow();
			if (fileDialog.ShowDialog(owner).GetValueOrDefault())
			{
				return fileDialog.FileName;
			}

			return null;
		}

		/// <summary>
		/// Opens the target file as a read-write <see cref="Stream"/>.
		/// If the file exists, it will be overwritten!
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>
		/// Returns the <see cref="Stream"/>.
		/// </returns>
		public Stream OpenWrite(string path)
		{
			// FileMode.Create truncates an existing file. FileShare.None keeps other handles out
			// until the caller disposes the returned stream.
			return File.Open(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
		}

		/// <summary>
		/// Opens the target file as a read-only <see cref="Stream"/>.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>
		/// Returns the <see cref="Stream"/>.
		/// </returns>
		public Stream OpenRead(string path)
		{
			// Other readers are allowed but writers are not. 65536 is the buffer size in bytes.
			return File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read, 65536);
		}

		/// <summary>
		/// Determines if a file exists in the filesystem.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <returns>
		/// Returns true of the file exists, false otherwise.
		/// </returns>
		public bool FileExists(string path)
		{
			// Any exception, such as one for a malformed path, is reported as "does not exist".
			try
			{
				return File.Exists(path);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes a file from the filesystem.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <returns>
		/// Returns true of the files exists and was deleted, false otherwise.
		/// </returns>
		public bool FileDelete(string path)
		{
			if (FileExists(path))
			{
				// The second argument ignores the read-only attribute, so read-only files are
				// deleted too. Failures during the delete still throw.
				File.Delete(path, true);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines if a directory exists in the filesystem.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <returns>
		/// Returns true of the directory exists, false otherwise.
		/// </returns>
		public bool DirectoryExists(string path)
		{
			try
			{
				return Directory.Exists(path);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Shows the browse dialog to select an existing directory in the filesystem.
		/// </summary>
		/// <param name="owner">The window that owns the dialog.</param>
		/// <param name="rootFolder">The root folder where the browsing begins.</param>
		/// <param name="initialPath">An optional inital path that is selected by default when the browse dialog is shown.</param>
		/// <returns>
		/// Returns the selected path or null/empty string in case no path was selected.
		/// </returns>
		public string BrowseDirectoryDialogAsFile(object owner, Environment.SpecialFolder rootFolder = Environment.SpecialFolder.MyComputer, string initialPath = null)
		{
			var folderBrowserDialog = new VistaFolderBrowserDialog { RootFolder = rootFolder };
			
			// The initial path is applied only when it exists. Otherwise the dialog starts at
			// RootFolder.
			if (!string.IsNullOrWhiteSpace(initialPath))
			{
				if (DirectoryExists(initialPath))
				{
					folderBrowserDialog.SelectedPath = initialPath;
				}
			}

			// An owner that is not a WPF Window results in a dialog with no owner. On cancel this
			// returns an empty string, while the file dialogs return null.
			if (folderBrowserDialog.ShowDialog(owner as Window).GetValueOrDefault())
			{
				return folderBrowserDialog.SelectedPath;
			}

			return string.Empty;
		}

		/// <summary>
		/// Shows the browse dialog to select an existing directory in the filesystem.
		/// </summary>
		/// <param name="rootFolder">The root folder where the browsing begins.</param>
		/// <param name="initialPath">An optional inital path that is selected by default when the browse dialog is shown.</param>
		/// <returns>
		/// Returns the selected path or null/empty string in case no path was selected.
		/// </returns>
		public string BrowseDirectoryDialog(Environment.SpecialFolder rootFolder = Environment.SpecialFolder.MyComputer, string initialPath = null)
		{
			var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog { RootFolder = rootFolder };

			if (!string.IsNullOrWhiteSpace(initialPath))
			{
				if (DirectoryExists(initialPath))
				{
					folderBrowserDialog.SelectedPath = initialPath;
				}
			}

			if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return folderBrowserDialog.SelectedPath;
			}

			return string.Empty;
		}

		/// <summary>
		/// Shows the file save dialog with the provided <paramref name="saveFileDialogOptions">configuration options</paramref>.
		/// </summary>
		/// <param name="saveFileDialogOptions">The configuration options</param>
		/// <param name="selectedFilter">The selected filter</param>
		/// <returns>
		/// Returns the selected file name or null in case the user cancelled the save file dialog or no file-name was selected.
		/// additionally the <paramref name="selectedFilter"/> argument will return the selected filter.
		/// </returns>
		public string ExecuteFileSaveDialog(SaveFileDialogOptions saveFileDialogOptions, out FileExtensionFilter selectedFilter)
		{
			if (saveFileDialogOptions == null)
			{
				throw new ArgumentNullException("saveFileDialogOptions");
			}

			// This is assigned before the dialog is shown, so it stays null when the user cancels.
			selectedFilter = null;

			var fileDialog = new SaveFileDialog
			{
				CheckPathExists = true,
				OverwritePrompt = true,
				DefaultExt = "." + saveFileDialogOptions.DefaultExtension,
				Filter = MyCreateFilter(saveFileDialogOptions.FileExtensionFilters),
				AddExtension = true,
				FilterIndex = saveFileDialogOptions.FilterIndex + 1
			};

			var absoluteInitialDirectory = saveFileDialogOptions.InitialDirectory;
			if (DirectoryExists(absoluteInitialDirectory))
			{
				fileDialog.InitialDirectory = absoluteInitialDirectory;
			}

			if (!string.IsNullOrWhiteSpace(saveFileDialogOptions.InitialFileName))
			{
				fileDialog.FileName = saveFileDialogOptions.InitialFileName;
			}

			var owner = saveFileDialogOptions.Owner as Window ?? GetOwnerWindow();
			if (fileDialog.ShowDialog(owner).GetValueOrDefault())
			{
				// The dialog's FilterIndex is 1-based and the options list is 0-based, which is
				// why FilterIndex was set to the option plus one. ElementAtOrDefault gives null
				// when the index is outside the list, for example when there are no filters, and
				// then no extension is appended.
				selectedFilter = saveFileDialogOptions.FileExtensionFilters.ElementAtOrDefault(fileDialog.FilterIndex - 1);

				var selectedFileName = fileDialog.FileName;

				if (selectedFilter != null)
				{
					if (!string.IsNullOrWhiteSpace(selectedFileName))
					{
						// Extension is stored without a dot, for example "report" with "csv"
						// becomes "report.csv". The check ignores case.
						if (!selectedFileName.EndsWith(selectedFilter.Extension, StringComparison.OrdinalIgnoreCase))
						{
							selectedFileName += "." + selectedFilter.Extension;
						}
					}
				}

				// The user has already confirmed the overwrite, so the existing file is deleted
				// before returning. The caller gets a path that does not exist yet, and the old
				// file is gone even if the caller never writes.
				if (File.Exists(selectedFileName))
				{
					File.Delete(selectedFileName);
				}

				return selectedFileName;
			}

			return null;
		}

		/// <summary>
		/// Writes the specified IEnumerable 'string' to the target file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="lines">The lines.</param>
		/// <param name="encoding">The encoding; passing null uses UTF8 as default.</param>
		public void WriteAllLines(string path, IEnumerable<string> lines, System.Text.Encoding encoding)
		{
			File.WriteAllLines(path, lines, encoding);
		}

		/// <summary>
		/// Writes the text to the file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="text">The text.</param>
		public void WriteText(string path, string text)
		{
			File.WriteAllText(path, text);
		}

		/// <summary>
		/// Opens the specified <paramref name="url"/> using the system's default web-browser.
		/// </summary>
		/// <param name="url">The URL.</param>
		public void OpenInBrowser(string url)
		{
			WebBrowserHelper.OpenUrl(url);
		}

		/// <summary>
		/// Executes the file save dialog
		/// </summary>
		/// <param name="saveFileDialogOptions">The save file dialog configuration options.</param>
		/// <returns>Returns the file name or null in case the user cancelled or no file name has been selected.</returns>
		public string ExecuteFileSaveDialog(SaveFileDialogOptions saveFileDialogOptions)
		{
			if (saveFileDialogOptions == null)
			{
				throw new ArgumentNullException("saveFileDialogOptions");
			}

			// Unlike the overload with selectedFilter, FilterIndex is passed through unchanged
			// here, so the dialog treats it as 1-based.
			var fileDialog = new SaveFileDialog
			{
				CheckPathExists = true,
				OverwritePrompt = true,
				DefaultExt = "." + saveFileDialogOptions.DefaultExtension,
				Filter = MyCreateFilter(saveFileDialogOptions.FileExtensionFilters),
				AddExtension = true,
				FilterIndex = saveFileDialogOptions.FilterIndex
			};

			var absoluteInitialDirectory = saveFileDialogOptions.InitialDirectory;
			if (DirectoryExists(absoluteInitialDirectory))
			{
				fileDialog.InitialDirectory = absoluteInitialDirectory;
			}

			if (!string.IsNullOrWhiteSpace(saveFileDialogOptions.InitialFileName))
			{
				fileDialog.FileName = saveFileDialogOptions.InitialFileName;
			}

			try
			{
				// If the dialog rejects the initial directory or file name as too long or invalid,
				// it is shown once more with both cleared. Exceptions from that second attempt are
				// not caught here.
				if (PrepareFileDialog(fileDialog, out var fileName))
				{
					return fileName;
				}
			}
			catch (PathTooLongException)
			{
				fileDialog.InitialDirectory = string.Empty;
				fileDialog.FileName = string.Empty;
				PrepareFileDialog(fileDialog, out var fileName);
				return fileName;
			}
			catch (ArgumentException)
			{
				fileDialog.InitialDirectory = string.Empty;
				fileDialog.FileName = string.Empty;

				PrepareFileDialog(fileDialog, out var fileName);
				return fileName;
			}

			return null;

			// This dialog is always owned by GetOwnerWindow, and saveFileDialogOptions.Owner is
			// not consulted. An existing file is optionally backed up as "<name>.bak" (for example
			// "a.txt" becomes "a.txt.bak") and then deleted, so the returned path is free to
			// write.
			bool PrepareFileDialog(FileDialog dialog, out string selectedFileName)
			{
				selectedFileName = null;
				if (dialog.ShowDialog(GetOwnerWindow()).GetValueOrDefault())
				{
					if (File.Exists(dialog.FileName))
					{
						if (saveFileDialogOptions.CreateBackupOfExistingFile)
						{
							var backupFileName = dialog.FileName + ".bak";
							this.CreateBackup(dialog.FileName, backupFileName);
						}

						File.Delete(dialog.FileName);
					}

					selectedFileName = dialog.FileName;
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Determines the path to the default web browser.
		/// </summary>
		/// <returns>Returns the default web browsers file path.</returns>
		public string GetDefaultWebBrowserExePath()
		{
			return WebBrowserHelper.GetDefaultWebBrowserExePath ();
		}

		/// <summary>
		/// Gets the default associated application`s exe path.
		/// </summary>
		/// <param name="extension">The file extension.</param>
		/// <returns>Returns the default application`s exe path.</returns>
		public string GetDefaultAssociatedApplicationPath(string extension)
		{
			return FrameworkNativeMethods.QueryAssociation (ShlwApi.ASSOCSTR.ASSOCSTR_EXECUTABLE, extension);
		}

		/// <summary>
		/// Resolves the application relative path.
		/// </summary>
		/// <param name="relative">The relative path.</param>
		/// <returns>Returns the relative-resolved path or the input value.</returns>
		public string ResolveApplicationRelativePath(string relative)
		{
			var path = ApplicationHelper.GetApplicationFileDirectoryPath();
			// When the application directory cannot be determined, the input is returned
			// unchanged. Path.Combine also returns the input unchanged when it is already rooted.
			if (string.IsNullOrWhiteSpace (path)) {
				return relative;
			}

			return Path.Combine (path, relative);
		}

		/// <summary>
		/// Gets the names of files (including their paths) that match the specified search pattern in the specified directory, using a value to determine whether to search subdirectories.
        /// </summary>
		/// <param name="path">The path.</param>
		/// <param name="searchPattern">The search pattern.</param>
		/// <param name="searchOption">The search option.</param>
		/// <returns>Returns the resulting string-array.</returns>
		public string[] GetFiles(string path, string searchPattern, SearchOption searchOption)
		{
			return Directory.GetFiles (path, searchPattern, searchOption);
		}

		/// <summary>
		/// Reads the file contents into a byte array.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>Returns the read byte array.</returns>
		public byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		/// <summary>
		/// Writes the specified byte array to file.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <param name="data">The data.</param>
		public void WriteAllBytes(string path, byte[] data)
		{
			File.WriteAllBytes(path, data);
		}


		/// <summary>
		/// Gets the sub directories inside of specified directory.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>Returns the directories found.</returns>
		public string[] GetDirectories(string path)
		{
			return Directory.GetDirectories(path);
		}

		/// <summary>
		/// Reads the all text from the specified file path.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns>Returns the read output.</returns>
		public string ReadAllText(string path)
		{
			return File.ReadAllText (path);
		}

		/// <summary>
		/// Moves an existing file, optionally replacing an existing file.
        /// </summary>
		/// <param name="sourcePath">The source path.</param>
		/// <param name="destinationPath">The destination path.</param>
		/// <param name="replace">if set to <c>true</c> [replace].</param>
		public void MoveFile(string sourcePath, string destinationPath, bool replace)
		{
			// With MoveOptions.None, the move fails if the destination already exists.
			var options = replace ? MoveOptions.ReplaceExisting : MoveOptions.None;
			File.Move(sourcePath, destinationPath, options);
		}

		#endregion Methods

		#region Auxiliaries

		/// <summary>
		/// Filters are given without a leading dot. For example, Label "Text" with Extension "txt"
		/// becomes "Text (*.txt)|*.txt", and entries are joined with "|". When there are no
		/// filters, null is returned so the dialog shows no filter list.
		/// </summary>
		private static string MyCreateFilter(IEnumerable<FileExtensionFilter> fileExtensionFilters)
		{
			var extensionFilters = fileExtensionFilters as FileExtensionFilter[] ?? fileExtensionFilters.ToArray();
			if (!extensionFilters.Any())
			{
				return null;
			}

			return string.Join("|", extensionFilters.Select(MyCreateFilterTag));
		}

		private static string MyCreateFilterTag(FileExtensionFilter fileExtensionFilter)
		{
			return "{0} ({1})|{1}".FormatString(fileExtensionFilter.Label, MyCreateExtensionTag(fileExtensionFilter.Extension));
		}

		private static string MyCreateExtensionTag(string extension)
		{
			return "*." + extension;
		}

		private Window GetOwnerWindow()
		{
			try
			{
				// Application.Current can be null outside a WPF application, and the resulting
				// exception becomes null, which means the dialog has no owner.
				return Application.Current.Windows.OfType<Window>().FirstOrDefault(item => item.IsActive) ??
				       Application.Current.MainWindow;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Prepares the open file dialog from the settings passed in via the options.
		/// </summary>
		/// <param name="openFileDialogOptions">The open file dialog options.</param>
		/// <param name="multiselect">if set to <c>true</c> the dialog asks for possible mutiselect</param>
		/// <returns>
		/// Returns the prepared file dialog.
		/// </returns>
		private OpenFileDialog PrepareOpenFileDialogFromOptions(OpenFileDialogOptions openFileDialogOptions, bool multiselect = false)
		{
			var openFileDialog = new OpenFileDialog
			{
				CheckFileExists = true,
				CheckPathExists = true,
				Multiselect = multiselect
			};

			// InitialPath is applied only when the directory exists. Otherwise the dialog's own
			// default is used.
			if (DirectoryExists(openFileDialogOptions.InitialPath))
			{
				openFileDialog.InitialDirectory = openFileDialogOptions.InitialPath;
			}

			// DefaultExtension is expected without a dot, which is why one is prepended here.
			openFileDialog.DefaultExt = "." + openFileDialogOptions.DefaultExtension;
			openFileDialog.Filter = MyCreateFilter(openFileDialogOptions.FileExtensionFilters);
			return openFileDialog;
		}

		#endregion Auxiliaries

		/// <summary>
		/// Creates a new directory at designated path.
		/// </summary>
		/// <param name="path">The path.</param>
		public void CreateDirectory(string path) {
			DirectoryHelper.EnsureDirectoryExists(path);
		}
	}
}
