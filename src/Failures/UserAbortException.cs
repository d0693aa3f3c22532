/*
 * Defines an exception for an aborted operation that can record whether the user caused the abort.
 */
using System;

namespace Failures
{
    internal sealed class UserAbortException : System.Exception
    {
        #region Fields

        bool abortedByUser;

        #endregion

        #region Properties

        public bool AbortedByUser
        {
            get { return this.abortedByUser; }
            private set { this.abortedByUser = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Only this constructor sets AbortedByUser. The message overloads leave it at false, and
        /// the parameterless one passes false explicitly.
        /// </summary>
        public UserAbortException(bool abortedByUser)
        {
            this.AbortedByUser = abortedByUser;
        }

        public UserAbortException()
            : this(false)
        {
        }

        public UserAbortException(string message)
            : base(message)
        {
        }

        public UserAbortException(string message, Exception inner)
            : base(message, inner)
        {
        }

        #endregion
    }
}
