using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.Framework.IO;

/// <summary>
/// Settings of an open file dialog.
/// </summary>
public sealed class OpenFileDialogOptions
{
	public OpenFileDialogOptions(IEnumerable<FileExtensionFilter> fileExtensionFilters, string defaultExtension, string initialPath)
	{
		FileExtensionFilters = fileExtensionFilters;
		DefaultExtension = defaultExtension;
		InitialPath = initialPath;
	}

	public IEnumerable<FileExtensionFilter> FileExtensionFilters { get; }

	/// <summary>
	/// Gets the extension added to a name typed without one (no dot).
	/// </summary>
	public string DefaultExtension { get; }

	/// <summary>
	/// Gets the folder the dialog opens in.
	/// </summary>
	public string InitialPath { get; }

	/// <summary>
	/// Gets or sets the window owning the dialog (the owner window of the application when null).
	/// </summary>
	public object Owner { get; set; }
}
