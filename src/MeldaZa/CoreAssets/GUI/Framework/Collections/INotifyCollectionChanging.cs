/*
 * Event raised before a collection changes, using the standard collection-changed handler type.
 */
using System.Collections.Specialized;

namespace MeldaZa.CoreAssets.GUI.Framework.Collections;

public interface INotifyCollectionChanging
{
	event NotifyCollectionChangedEventHandler CollectionChanging;
}
