using MeldaZa.CoreAssets.GUI.DesktopControls.Tree;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
namespace MeldaZa.CoreAssets.GUI.Framework.Items
{
    /// <summary>
    /// Provides a tree item that can be hidden and disabled.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Hideable")]
    public sealed class HideableTreeItem : TreeItem, INotifyPropertyChanged, IHideableTreeItemData
    {
        #region Properties

        /// <summary>
        /// Both flags start true, so a new item is shown and enabled until a caller clears them.
        /// </summary>
        private bool isVisible = true;
        /// <inheritdoc />
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible != value)
                {
                    // PropertyChanging is raised before the field changes and PropertyChanged
                    // after; nothing is raised when the value is the same.
                    RaisePropertyChanging(nameof(IsVisible));
                    isVisible = value;
                    RaisePropertyChanged(nameof(IsVisible));
                }
            }
        }

        private bool isEnabled = true;
        /// <inheritdoc />
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    // PropertyChanging is raised before the field changes and PropertyChanged
                    // after; nothing is raised when the value is the same.
                    RaisePropertyChanging(nameof(IsEnabled));
                    isEnabled = value;
                    RaisePropertyChanged(nameof(IsEnabled));
                }
            }
        }

        #endregion Properties

        #region Constructors
        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="header">The header of this tree item.</param>
        public HideableTreeItem(string header) : base(header)
        {
        }

        #endregion Constructors
    }
}
