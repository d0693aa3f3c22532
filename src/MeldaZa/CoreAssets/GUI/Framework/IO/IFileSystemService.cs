/*
 * Abstracts file-system and shell work behind one service. It covers open, save and folder
 * dialogs; reading and writing text, lines and bytes; existence checks, moving, deleting, backing
 * up and listing files and folders; cleaning up and resolving paths; and launching a browser or
 * looking up associated applications.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;

namespace MeldaZa.CoreAssets.GUI.Framework.IO;

public interface IFileSystemService
{
	string ExecuteOpenFileDialog(OpenFileDialogOptions openFileDialogOptions);

	/// <summary>
	/// Multi-select counterpart of ExecuteOpenFileDialog, returning a string array of paths.
	/// </summary>
	string[] ExecuteOpenMultipleFilesDialog(OpenFileDialogOptions openFileDialogOptions);

	string ExecuteFileSaveDialog(SaveFileDialogOptions saveFileDialogOptions);

	Stream OpenWrite(string path);

	bool FileExists(string path);

	bool FileDelete(string path);

	/// <summary>
	/// With no arguments the browse starts at the MyComputer special folder and no initial path is
	/// given.
	/// </summary>
	string BrowseDirectoryDialog(
		Environment.SpecialFolder rootFolder = Environment.SpecialFolder.MyComputer,
		string initialPath = null);

	bool DirectoryExists(string path);

	string GetDefaultWebBrowserExePath();

	string GetDefaultAssociatedApplicationPath(string extension);

	Stream OpenRead(string path);

	/// <summary>
	/// Same save dialog as the other overload, but it also hands back the chosen
	/// FileExtensionFilter through an out parameter.
	/// </summary>
	string ExecuteFileSaveDialog(
		SaveFileDialogOptions saveFileDialogOptions,
		out FileExtensionFilter selectedFilter);

	void WriteAllLines(string path, IEnumerable<string> lines, Encoding encoding);

	void WriteText(string path, string text);

	void OpenInBrowser(string url);

	string ResolveApplicationRelativePath(string relative);

	string[] GetFiles(string path, string searchPattern, SearchOption searchOption);

	string ReadAllText(string path);

	byte[] ReadAllBytes(string path);

	void WriteAllBytes(string path, byte[] data);

	string[] GetDirectories(string path);

	string GetValidPath(string path, string fallbackValue);

	string CleanFileName(string fileName, string replacement = "");

	/// <summary>
	/// The owner is the window of the dialog.
	/// </summary>
	string BrowseDirectoryDialogAsFile(
		object owner,
		Environment.SpecialFolder rootFolder = Environment.SpecialFolder.MyComputer,
		string initialPath = null);

	void MoveFile(string sourcePath, string destinationPath, bool replace);

	void CreateDirectory(string path);

	void CreateBackup(string source, string target);
}
