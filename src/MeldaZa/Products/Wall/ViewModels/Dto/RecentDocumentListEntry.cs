/*
 * A recent-document entry that splits a file path into the file name shown to the user and its
 * directory. It can only be built through TryCreate, which returns null instead of throwing.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using Alphaleonis.Win32.Filesystem;

namespace MeldaZa.Products.Wall.ViewModels.Dto;

internal sealed class RecentDocumentListEntry : NotifyPropertyChangedObjectBase
{
    private readonly string fullPath;

    private readonly string displayValue;

    private readonly string directoryPath;

    private bool isContextMenuOpen;

    public string FullPath => fullPath;

    public string DisplayValue => displayValue;

    public string DirectoryPath => directoryPath;

    public bool IsContextMenuOpen
    {
        get
        {
            return isContextMenuOpen;
        }
        set
        {
            SetProperty(ref isContextMenuOpen, value, "IsContextMenuOpen");
        }
    }

    private RecentDocumentListEntry(string fullPath, string displayValue, string directoryPath)
    {
        this.fullPath = fullPath;
        this.displayValue = displayValue;
        this.directoryPath = directoryPath;
    }

    /// <summary>
    /// For example, C:\docs\a.wal gives display value a.wal and directory C:\docs. A path with no
    /// file name part, such as a bare root, or any exception while splitting the path, yields null,
    /// so callers must check the result.
    /// </summary>
    public static RecentDocumentListEntry TryCreate(string filePath)
    {
        RecentDocumentListEntry result = null;
        try
        {
            var directoryName = Path.GetDirectoryName(filePath);
            var fileName = Path.GetFileName(filePath);
            if (!string.IsNullOrWhiteSpace(fileName) && !string.IsNullOrWhiteSpace(directoryName) && !string.IsNullOrWhiteSpace(filePath))
            {
                result = new RecentDocumentListEntry(filePath, fileName, directoryName);
            }
        }
        catch
        {
        }

        return result;
    }
}
