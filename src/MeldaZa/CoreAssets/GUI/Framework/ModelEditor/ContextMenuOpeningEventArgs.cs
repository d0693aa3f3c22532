/*
 * Event data for a context menu about to open: it carries the click position and a list of tree
 * items that handlers can clear or extend, and, as a CancelEventArgs, it lets a handler stop the
 * opening.
 */
using MeldaZa.CoreAssets.GUI.Framework.Collections;
using MeldaZa.CoreAssets.GUI.DesktopControls.Tree;
using System.Collections.Generic;
using System.ComponentModel;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.GUI.Framework.ModelEditor
{
    public sealed class ContextMenuOpeningEventArgs : CancelEventArgs
    {
        private CustomObservableCollection<ITreeItemData> itemsSource;

        public ContextMenuOpeningEventArgs( Point position )
        {
            itemsSource = new CustomObservableCollection<ITreeItemData>();
            Position = position;
        }

        public Point Position { get; private set; }

        /// <summary>
        /// ItemsSource returns the backing collection itself, so changes made through it or through
        /// the methods below affect the same list.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly" )]
        public IObservableCollection<ITreeItemData> ItemsSource => itemsSource;

        public void ClearItemsSource()
        {
            itemsSource.Clear();
        }

        public void AddItemsSource( IEnumerable<ITreeItemData> items )
        {
            // Appends after any existing items rather than replacing them; call ClearItemsSource
            // first to substitute the list.
            itemsSource.AddRange( items );
        }
    }
}
