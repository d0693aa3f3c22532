/*
 * Event data carrying a dialog outcome that stays null until set.
 */
using System;

namespace CommonEvents
{
    internal sealed class DialogResultEventArgs : EventArgs
    {
        public DialogResultEventArgs()
        {
        }

        public bool? Result { get; set; }
    }
}
