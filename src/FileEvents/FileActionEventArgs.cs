/*
 * Carries the file action that occurred and the affected file name to handlers of a file event.
 */
using System;

namespace FileEvents
{
    public sealed class FileActionEventArgs : System.EventArgs
    {
        /// <summary>
        /// Until a raiser assigns them, Action holds the enum's zero value and FileName is null.
        /// </summary>
        private WallStorage.FileAction action;
        private string fileName;
        public WallStorage.FileAction Action
        {
            get
            {
                return action;
            }
            set
            {
                action = value;
            }
        }
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }
    }
}
