using System;

namespace MeldaZa.CoreAssets.GUI.DesktopControls
{
    /// <summary>
    /// A value changed from <see cref="OldValue"/> to <see cref="NewValue"/>.
    /// </summary>
    public sealed class SelectedItemChangedEventArgs<T> : EventArgs
    {
        public SelectedItemChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }
    }
}
