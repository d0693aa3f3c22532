/*
 * Delays actions on a WPF dispatcher, either debouncing or throttling them. Both methods share one
 * timer field, so a call to either cancels any action still pending from the other. Only the
 * latest action and param run.
 */
using System;
using System.Windows.Threading;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.CodeEditor.JsEditor.Intellisense
{
    public sealed class DebounceDispatcher
    {
        private DispatcherTimer timer;
        /// <summary>
        /// Time of the last Throttle call; it starts a year back so the first Throttle waits its
        /// full interval.
        /// </summary>
        private DateTime TimerStarted { get; set; } = DateTime.UtcNow.AddYears(-1);

        public void Debounce(int interval, Action<object> action, object param = null,
        DispatcherPriority priority = DispatcherPriority.ApplicationIdle, Dispatcher disp = null)
        {
            // Example: interval 300 with calls at 0, 100 and 200 ms runs only the last action, at
            // about 500 ms.
            timer?.Stop();
            timer = null;
            // Without a given dispatcher, the timer runs on the calling thread's dispatcher.
            if (disp == null)
                disp = Dispatcher.CurrentDispatcher;

            // timer is recreated for each event and effectively 
            // resets the timeout. Action only fires after timeout has fully
            // elapsed without other events firing in between
            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority, (s, e) =>
            {
                // The shared timer is stopped and cleared before invoking, so the DispatcherTimer
                // does not tick again and the action runs once.
                if (timer == null)
                    return;

                timer?.Stop();
                timer = null;
                action.Invoke(param);
            }, disp);

            timer.Start();
        }

        public void Throttle(int interval, Action<object> action, object param = null,
        DispatcherPriority priority = DispatcherPriority.ApplicationIdle, Dispatcher disp = null)
        {
            timer?.Stop();
            timer = null;
            if (disp == null)
                disp = Dispatcher.CurrentDispatcher;

            var now = DateTime.UtcNow;
            // Shortens the wait by the time since the previous Throttle call. Example: with
            // interval 300, a call at 0 schedules 300 ms; a call at 100 replaces it with a 200 ms
            // timer, so it still fires at 300, with the newer param.
            if (now.Subtract(TimerStarted).TotalMilliseconds < interval) {
                interval -= (int)(now.Subtract(TimerStarted).TotalMilliseconds);
            }

            timer = new DispatcherTimer(TimeSpan.FromMilliseconds(interval), priority, (s, e) =>
                {
                    if (timer == null)
                        return;

                    timer?.Stop();
                    timer = null;
                    action.Invoke(param);
                }, disp);

            timer.Start();

            TimerStarted = now;
        }
    }
}
