using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.Framework.IO;

/// <summary>
/// Settings of a save file dialog.
/// </summary>
public sealed class SaveFileDialogOptions
{
	public SaveFileDialogOptions(IEnumerable<FileExtensionFilter> fileExtensionFilters, string defaultExtension, string initialDirectory)
	{
		FileExtensionFilters = fileExtensionFilters;
		DefaultExtension = defaultExtension;
		InitialDirectory = initialDirectory;
	}

	public IEnumerable<FileExtensionFilter> FileExtensionFilters { get; }

	/// <summary>
	/// Gets the extension added to a name typed without one (no dot).
	/// </summary>
	public string DefaultExtension { get; }

	/// <summary>
	/// Gets the folder the dialog opens in.
	/// </summary>
	public string InitialDirectory { get; }

	/// <summary>
	/// Gets or sets the zero-based index of the preselected filter.
	/// </summary>
	public int FilterIndex { get; set; }

	/// <summary>
	/// Gets or sets the file name the dialog suggests.
	/// </summary>
	public string InitialFileName { get; set; }

	/// <summary>
	/// Gets or sets whether an existing file at the chosen path is backed up before it is replaced.
	/// </summary>
	public bool CreateBackupOfExistingFile { get; set; }

	/// <summary>
	/// Gets or sets the window owning the dialog (the owner window of the application when null).
	/// </summary>
	public object Owner { get; set; }
}
