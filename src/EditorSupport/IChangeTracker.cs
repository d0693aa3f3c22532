/*
 * Tracks whether changes are pending, lets callers accept or discard them, and notifies property
 * changes.
 */
using System.ComponentModel;

namespace EditorSupport
{
    internal interface IChangeTracker : INotifyPropertyChanged
    {
        bool HasChanges { get; }

        void AcceptChanges();

        void DiscardChanges();
    }
}
