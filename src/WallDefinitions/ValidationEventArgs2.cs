/*
 * Event arguments through which handlers report whether an edit is valid and should be committed.
 */
using System;

namespace WallDefinitions
{
    internal sealed class ValidationEventArgs2 : EventArgs
    {
        /// <summary>
        /// Commit is on by default; a handler must clear it to stop the commit.
        /// </summary>
        private bool _commitEdition = true;
        /// <summary>
        /// Null until a handler sets it.
        /// </summary>
        private bool? _isValid;

        public bool CommitEdition
        {
            get { return _commitEdition; }
            set { _commitEdition = value; }
        }

        public bool? IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }
    }
}
