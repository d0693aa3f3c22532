using System.Threading;

namespace MeldaZa.CoreAssets.Infrastructure
{
    /// <summary>
    ///     Convenience wrapper to prevent reentrancy.
    /// </summary>
    public sealed class NonBlockingLock
    {
        int lockCount;

        /// <summary>
        ///     <see cref="NonBlockingLock" /> initializer. Initializes lock state as unlocked.
        /// </summary>
        public NonBlockingLock()
        {
            this.lockCount = 0;
        }

        #region D2 / <D2File>NonBlockingLock.cs

        /// <summary>
        ///     Are any of the <see cref="NonBlockingLock" /> state locked.
        /// </summary>
        public static bool AnyLocked(params NonBlockingLock[] nonBlockingLocks)
        {
            // A null array throws; an empty array returns false. A null element throws
            // NullReferenceException.
            CoreUtilities.Guard.
                RequireNotNull(nonBlockingLocks, "nonBlockingLocks", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.
                                                                          Infrastructure,
                     "{88A086E1-53C5-46F2-AC59-462B390A210B}");
            return System.Linq.Enumerable.Any(nonBlockingLocks, a0 => a0.IsLocked());
        }

        /// <summary>
        ///     Sets all of the <see cref="NonBlockingLock" /> states to unlocked state.
        /// </summary>
        public static void ReleaseAll(params NonBlockingLock[] nonBlockingLocks)
        {
            CoreUtilities.Guard.
                RequireNotNull(nonBlockingLocks, "nonBlockingLocks", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.
                                                                          Infrastructure,
                     "{12F1CC61-AB4D-48D0-B771-A1C80ED50C74}");
            // Every lock is released in order; a null element throws partway through, and earlier
            // locks stay released.
            foreach (var nonBlockingLock in nonBlockingLocks)
            {
                nonBlockingLock.
                    Release();
            }
        }
        
        #endregion

        #region Members

        /// <summary>
        ///     Gets the current lock state.
        /// </summary>
        public bool IsLocked()
        {
            // CompareExchange with 1 and 1 is an atomic read; the state is only ever 0 or 1.
            return Interlocked.CompareExchange(ref this.lockCount, 1, 1)
                == 1;
        }

        /// <summary>
        ///     Attempts to lock/set the state. There can only be one lock owner per each state.
        /// </summary>
        /// <returns>Lock could have been acquired.</returns>
        public bool TryAcquire()
        {
            // Exchange sets the state to 1 and reports whether it was 0 before, so only one caller
            // succeeds until Release.
            return Interlocked.Exchange(ref this.lockCount, 1)
                == 0;
        }

        /// <summary>
        ///     Release the lock when done.
        /// </summary>
        public void Release()
        {
            // Release does not check the owner, so any caller can unlock, even one that never
            // acquired.
            Interlocked.Exchange(ref this.lockCount, 0);
        }

        #endregion
    }
}
