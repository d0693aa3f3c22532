using System.Threading;

namespace MeldaZa.CoreAssets.Infrastructure
{
    /// <summary>
    ///     Keeps track of nested scopes.
    /// </summary>
    public sealed class NestedScopeTracker
    {
        #region Fields

        int scopeCounter;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets a value indicating whether any scope is currently active.
        /// </summary>
        /// <value><c>true</c> if any scope is currently active, otherwise <c>false</c>.</value>
        public bool AnyScopeActive
        {
            // CompareExchange with equal values is an atomic read of the counter, with no change.
            get { return Interlocked.CompareExchange(ref this.scopeCounter, 0, 0)
                            > 0; }
        }

        #endregion

        #region Members

        /// <summary>
        ///     Enters a new scope.
        /// </summary>
        /// <returns>Scope instance to be disposed at the end of the scope.</returns>
        public System.IDisposable EnterScope()
        {
            return new ScopeHandle(this);
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Increments the counter on creation and decrements it on Dispose. Disposing the same
        /// handle twice decrements twice and can drive the count below zero.
        /// </summary>
        sealed class ScopeHandle : System.IDisposable
        {
            #region Fields

            readonly NestedScopeTracker tracker;

            #endregion

            #region Constructors

            public ScopeHandle(NestedScopeTracker tracker)
            {
                this.tracker = tracker;
                Interlocked.Increment(ref tracker.scopeCounter);
            }

            #endregion

            #region Members

            public void Dispose()
            {
                Interlocked.Decrement(ref this.tracker.scopeCounter);
            }

            #endregion
        }

        #endregion
    }
}
