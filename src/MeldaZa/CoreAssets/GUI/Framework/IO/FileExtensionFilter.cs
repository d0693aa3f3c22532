namespace MeldaZa.CoreAssets.GUI.Framework.IO;

/// <summary>
/// One entry of a file dialog's type list: a label and an extension without the dot (or several,
/// separated by ';').
/// </summary>
public class FileExtensionFilter
{
	public FileExtensionFilter(string label, string extension)
	{
		Label = label;
		Extension = extension;
	}

	public string Label { get; }

	public string Extension { get; }
}
