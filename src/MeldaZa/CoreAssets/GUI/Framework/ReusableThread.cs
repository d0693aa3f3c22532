/*
 * Runs caller-supplied actions one at a time on a single long-lived background thread with a 5 MB
 * stack and a chosen apartment state, so the same thread serves successive jobs. Execute stores
 * the action and signals the job event. The worker loop wakes, runs the action, resets the job
 * event and signals the idle event that WaitForIdle blocks on. Start must be called before a job
 * can run, and Dispose aborts the thread and releases both events.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using CoreUtilities;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.GUI.Framework
{
    public sealed class ReusableThread : IDisposable
    {
        /// <summary>
        /// 1024 * 1024 * 5 = 5,242,880 bytes of stack for the worker thread.
        /// </summary>
        private const int ThreadCallStackSizeInBytes = 1024 * 1024 * 5;

        private readonly Thread thread;

        private readonly ManualResetEvent waitForJobManualResetEvent;

        private readonly ManualResetEvent waitForIdleManualResetEvent;

        private Action actionToExecute;

        public ReusableThread(ApartmentState apartmentState)
        {
            this.thread = new Thread(MyDoWork, ThreadCallStackSizeInBytes);
            this.thread.SetApartmentState(apartmentState);
            this.waitForJobManualResetEvent = new ManualResetEvent(false);
            // The idle event starts signaled, so WaitForIdle returns at once before any job has
            // been submitted.
            this.waitForIdleManualResetEvent = new ManualResetEvent(true);
        }

        public bool IsExecuting { get; private set; }

        public void Start()
        {
            this.thread.Start();
        }

        public void Abort()
        {
            this.thread.Abort();
        }

        public void Execute(Action action)
        {
            Guard.RequireNotNull(action, nameof(action), Component.Infrastructure, "{68F2BBC1-32A3-4F16-984F-D8609D59545B}");

            if (this.IsExecuting)
            {
                throw new InvalidOperationException();
            }
            
            this.actionToExecute = action;
            // Idle is reset before the job is signaled, so a WaitForIdle called right after
            // Execute blocks until the worker finishes this action.
            this.waitForIdleManualResetEvent.Reset();
            this.waitForJobManualResetEvent.Set();
        }

        public void WaitForIdle()
        {
            this.waitForIdleManualResetEvent.WaitOne();
        }

        private void MyDoWork()
        {
            while (true)
            {
                this.waitForJobManualResetEvent.WaitOne();

                bool actionExecuted = false;
                try
                {
                    this.IsExecuting = true;

                    // The field is read once into a local so the same delegate is both
                    // null-checked and invoked.
                    Action action = this.actionToExecute;
                    if (action != null)
                    {
                        actionExecuted = true;
                        action();
                    }
                }
                finally
                {
                    // This runs in finally, so the job event is reset even if the action threw.
                    // Any such exception still propagates out of the loop after this block.
                    this.waitForJobManualResetEvent.Reset();
                    this.IsExecuting = false;

                    // Idle is signaled only when an action actually ran, so a wake-up with a null
                    // action leaves waiters blocked.
                    if (actionExecuted)
                    {
                        this.waitForIdleManualResetEvent.Set();
                    }
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Exceptions from Abort are swallowed so both events below are still disposed.
                    this.Abort();
                }
                catch (Exception)
                {
                    // ignored
                }

                this.waitForIdleManualResetEvent.Dispose();
                this.waitForJobManualResetEvent.Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
