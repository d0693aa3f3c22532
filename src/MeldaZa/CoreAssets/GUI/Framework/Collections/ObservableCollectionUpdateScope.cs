using System;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
    /// <summary>
    /// Suspends a collection's change notifications until disposed, so a batch of changes is
    /// reported once when the scope ends.
    /// </summary>
    public sealed class ObservableCollectionUpdateScope : IDisposable
    {
        private ISuspendNotifications collection;

        public ObservableCollectionUpdateScope(ISuspendNotifications collection)
        {
            this.collection = collection ?? throw new ArgumentNullException(nameof(collection));
            collection.SuspendNotifications();
        }

        public void Dispose()
        {
            // A second Dispose does nothing.
            collection?.ResumeNotifications();
            collection = null;
        }
    }
}
