/*
 * Immutable event data that pairs a text message with the import stage it belongs to, which the
 * coordinator hands to the import window for display.
 */
using System;
using CadDocument;

namespace LegacyImport
{
    internal sealed class ImportMessageEventArgs : EventArgs
    {
        private readonly string message;
        private readonly EditorSlot importProgress;

        public ImportMessageEventArgs(string message, EditorSlot importProgress)
        {
            this.message = message;
            this.importProgress = importProgress;
        }

        public string Message => message;

        public EditorSlot ImportProgress => importProgress;
    }
}
