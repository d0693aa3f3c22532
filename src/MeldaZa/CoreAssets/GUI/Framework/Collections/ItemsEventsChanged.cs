/*
 * Event arguments carrying one item that raises both property-changed and property-changing
 * notifications.
 */
namespace MeldaZa.CoreAssets.GUI.Framework.Collections
{
    using System.ComponentModel;

    public sealed class ItemsEventsChanged<T> : System.EventArgs
        where T : INotifyPropertyChanged, INotifyPropertyChanging
    {
        public ItemsEventsChanged(T item) => this.Item = item;

        public T Item { get; }
    }
}
