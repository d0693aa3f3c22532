using MeldaZa.CoreAssets.GUI.DesktopControls.Tree;
using MeldaZa.CoreAssets.GUI.Framework.Collections;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// Simple service allowing to attach context menu actions to the model editor.
    /// </summary>
    public sealed class ModelEditorContextMenuService : IModelEditorContextMenuService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModelEditorContextMenuService"/> class.
        /// </summary>
        public ModelEditorContextMenuService()
        {
            // Both collections are created once; the setters are private, so callers edit the
            // contents but never replace the collections.
            this.GlobalContextMenuItems = new CustomObservableCollection<ITreeItemData>();
            this.LocalContextMenuItems = new CustomObservableCollection<ITreeItemData>();
        }

        #region Public Properties

        /// <summary>
        /// Gets global context menu items.
        /// </summary>
        /// <value>
        /// The global context menu items.
        /// </value>
        public CustomObservableCollection<ITreeItemData> GlobalContextMenuItems { get; private set; }

        /// <summary>
        /// Gets local context menu items.
        /// </summary>
        /// <value>
        /// The local context menu items.
        /// </value>
        public CustomObservableCollection<ITreeItemData> LocalContextMenuItems { get; private set; }

        #endregion
    }
}
