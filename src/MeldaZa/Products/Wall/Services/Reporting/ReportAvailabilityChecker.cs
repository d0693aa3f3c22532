/*
 * Decides once a second whether a report is still current by comparing a snapshot of the loaded
 * file path and the undo and redo stack counts with their present values. TakeSnapshot marks the
 * report as up to date for this checker and every child made by CreateChild. Each tick then raises
 * ReportSourceBecameInvalid when anything differs, and ReportAvailabilityChecked in every case.
 * Ticks do nothing while this checker or any ancestor is disabled, or while a timed suppression is
 * running.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using EditorSupport;
using App.WallReports;
using IUndoManager = MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API.IUndoManager;

namespace MeldaZa.Products.Wall.Services.Reporting
{
    internal sealed class ReportAvailabilityChecker : IReportAvailabilityChecker
    {
        private readonly IUndoManager undoManager;
        private readonly IWallProjectContext context;
        /// <summary>
        /// Children created by CreateChild, kept so that a snapshot here also refreshes theirs.
        /// </summary>
        private readonly List<ReportAvailabilityChecker> subscribers = new List<ReportAvailabilityChecker>();
        private readonly DispatcherTimer timer;
        /// <summary>
        /// Ticks before this moment are skipped; null means no timed suppression.
        /// </summary>
        private DateTime? ignoreEventsUntil;
        /// <summary>
        /// Null until the first TakeSnapshot; a null count never equals the live count, so every
        /// check before a snapshot reports a change.
        /// </summary>
        private int? undoStackCount;
        private string currentlyLoadedFilePath;
        private int? redoStackCount;
        private bool isEnabled;
        private ReportAvailabilityChecker parentSubscriber;

        public ReportAvailabilityChecker(IUndoManager undoManager, IWallProjectContext context)
        {
            this.undoManager = undoManager;
            this.context = context;
            // Ticks run on the application dispatcher when there is one, so handlers can touch UI
            // objects; the timer isn't started until IsEnabled is set to true.
            timer = new DispatcherTimer(DispatcherPriority.Normal, Application.Current.Dispatcher ?? Dispatcher.CurrentDispatcher)
            {
                Interval = TimeSpan.FromSeconds(1)
            };
            timer.Tick += onTimerTick;
        }

        public event EventHandler ReportSourceBecameInvalid;

        public event EventHandler<ReportAvailabilityEventArgs> ReportAvailabilityChecked;

        public bool IsEnabled
        {
            // A child counts as enabled only if its whole parent chain is; disabling a parent
            // silences child ticks without stopping their timers.
            get => isEnabled && (parentSubscriber == null || parentSubscriber.IsEnabled);

            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (value)
                    {
                        if (!timer.IsEnabled)
                        {
                            timer.Start();
                        }
                    }
                    else
                    {
                        timer.Stop();
                    }
                }
            }
        }

        public IDisposable SuppressChecks()
        {
            return new ChecksSuppressionScope(this);
        }

        public void SuppressChecksFor(TimeSpan interval)
        {
            // Overwrites any earlier suppression; for example, 3 seconds skips about the next
            // three one-second ticks.
            ignoreEventsUntil = DateTime.Now.Add(interval);
        }

        public void TakeSnapshot()
        {
            // Consider that the report is up to date.
            // After this the timer will monitor for any change in the underlying model
            currentlyLoadedFilePath = context.CurrentlyLoadedFilePath;
            undoStackCount = undoManager.UndoActions.Count;
            redoStackCount = undoManager.RedoActions.Count;
            // Recurses, so a whole tree of checkers is reset from its root.
            subscribers.ForEach(e => e.TakeSnapshot());
        }

        public IReportAvailabilityChecker CreateChild()
        {
            // The child has its own timer and starts disabled; set its IsEnabled to run it.
            var subscriber = new ReportAvailabilityChecker(undoManager, context)
            {
                parentSubscriber = this
            };
            subscribers.Add(subscriber);
            return subscriber;
        }

        public void StopTimer()
        {
            timer.Stop();
        }

        private void onTimerTick(object sender, EventArgs e)
        {
            if (!IsEnabled)
            {
                return;
            }

            if (ignoreEventsUntil.HasValue && DateTime.Now < ignoreEventsUntil.Value)
            {
                return;
            }

            var unchanged = checkForUnchanged();
            if (!IsEnabled)
            {
                return;
            }

            // Until the next TakeSnapshot, every enabled tick raises the invalid event again, once
            // per second.
            if (!unchanged)
            {
                OnReportSourceBecameInvalid();
            }

            OnReportAvailabilityChecked(new ReportAvailabilityEventArgs(unchanged));
        }

        private void OnReportSourceBecameInvalid()
        {
            EventHandler handler = ReportSourceBecameInvalid;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnReportAvailabilityChecked(ReportAvailabilityEventArgs e)
        {
            EventHandler<ReportAvailabilityEventArgs> handler = ReportAvailabilityChecked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private bool checkForUnchanged()
        {
            if (currentlyLoadedFilePath == context.CurrentlyLoadedFilePath
                && undoStackCount == undoManager.UndoActions.Count
                && redoStackCount == undoManager.RedoActions.Count)
            {
                return true;
            }

            return false;
        }

        private sealed class ChecksSuppressionScope : IDisposable
        {
            private readonly ReportAvailabilityChecker checker;

            public ChecksSuppressionScope(ReportAvailabilityChecker checker)
            {
                this.checker = checker;
                // Construction disables the checker and Dispose enables it, whatever its state was
                // before the scope began.
                checker.IsEnabled = false;
            }

            public void Dispose()
            {
                checker.IsEnabled = true;
            }
        }
    }
}
