/*
 * Holds a file path split into its directory and file-name parts for display, plus a bindable flag
 * for whether its context menu is open. Instances come only from Create, which returns null
 * instead of throwing when the path can't be used.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace ResourceLinks
{
    internal sealed class PathItem : NotifyPropertyChangedObjectBase
    {
        private bool contextMenuIsOpen;
        private readonly string fullPath;
        private readonly string displayValue;
        private readonly string directoryPath;

        private PathItem(string fullPath, string displayName, string directoryPath)
        {
            this.fullPath = fullPath;
            this.displayValue = displayName;
            this.directoryPath = directoryPath;
        }

        public string FullPath { get => this.fullPath; }
        public string DisplayValue { get => this.displayValue; }
        public string DirectoryPath { get => this.directoryPath; }
        public bool IsContextMenuOpen { get => this.contextMenuIsOpen; set => this.SetProperty(ref this.contextMenuIsOpen, value); }

        public static PathItem Create(string path)
        {
            PathItem result = null;
            try
            {
                var directoryPath = Alphaleonis.Win32.Filesystem.Path.GetDirectoryName(path);
                var displayValue = Alphaleonis.Win32.Filesystem.Path.GetFileName(path);
                // A null or whitespace value in any of the three parts gives null. For example, a
                // path with no directory part or no file-name part gives null, and any exception
                // from the path parsing is caught and also gives null.
                if (!string.IsNullOrWhiteSpace(displayValue)
                    && !string.IsNullOrWhiteSpace(directoryPath)
                    && !string.IsNullOrWhiteSpace(path))
                {
                    result = new PathItem(path, displayValue, directoryPath);
                }
            }
            catch { }

            return result;
        }
    }
}
