namespace EditorSupport
{
    using System;
    using System.Threading;

    /// <summary>
    /// Tracks scopes in which analytical changes detection is disabled.
    /// </summary>
    internal sealed class DetectionScopeSettings : IAnalyticalScopeGuard
    {
        #region Fields
        /// <summary>
        /// Counts open scopes so that nested scopes keep detection disabled until the last one
        /// closes.
        /// </summary>
        private long disabledScopesCount;
        /// <summary>
        /// Holds only the value from the last opened scope; closing a scope does not restore an
        /// earlier value.
        /// </summary>
        private bool scopeAffectSolver;
        #endregion

        #region Properties

        /// <summary>
        /// Gets whether any scope currently disables changes detection.
        /// </summary>
        public bool IsAnalyticalChangesDetectionDisabled => Interlocked.Read(ref this.disabledScopesCount) != 0L;

        /// <summary>
        /// Gets whether the last opened scope affects the solver.
        /// </summary>
        public bool ScopeAffectSolver
        {
            get => this.scopeAffectSolver;
            private set => this.scopeAffectSolver = value;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Opens a scope in which changes detection is disabled.
        /// </summary>
        /// <param name="scopeAffectSolver">Whether changes in the scope affect the solver.</param>
        /// <returns>Token which closes the scope when disposed.</returns>
        public IDisposable DisableAnalyticalChangesDetection(bool scopeAffectSolver = true)
        {
            // Set before the token increments the counter.
            this.ScopeAffectSolver = scopeAffectSolver;
            return new ScopeToken(this);
        }
        #endregion

        private sealed class ScopeToken : IDisposable
        {
            private readonly DetectionScopeSettings owner;

            public ScopeToken(DetectionScopeSettings owner)
            {
                this.owner = owner;
                // Increment and decrement go through Interlocked, so scopes may be opened and
                // closed from different threads.
                Interlocked.Increment(ref owner.disabledScopesCount);
            }

            public void Dispose()
            {
                // Disposing the same token twice decrements twice, so each token should be
                // disposed only once.
                Interlocked.Decrement(ref this.owner.disabledScopesCount);
            }
        }
    }
}
