/*
 * Event data pairing the changed item with the name of its changed property, both stored as given.
 */
using System;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
    public sealed class CollectionItemChangedEventArgs : EventArgs
    {
        #region Constructor

        public CollectionItemChangedEventArgs(object item, string propertyName)
        {
            Item = item;
            PropertyName = propertyName;
        }

        #endregion

        #region Properties

        public object Item { get; }

        public string PropertyName { get; }

        #endregion
    }
}
