using System.Threading;

namespace ViewportState
{
    /// <summary>
    /// Base of the viewports: the state the viewports manager keeps per viewport (host pane, scope
    /// settings, activity, a running number, closing mark); the view is the subclass's.
    /// </summary>
    internal abstract class ViewportBase
    {
        private static int lastIdentifier;

        protected ViewportBase()
        {
            AutoIdentifier = Interlocked.Increment(ref lastIdentifier);
        }

        public abstract object View { get; }

        public bool IsActive { get; set; }

        public ViewportHost Host { get; set; }

        public ToolSelectionState ScopeSettings { get; } = new ToolSelectionState();

        public int AutoIdentifier { get; }

        public bool MarkedForClosing { get; set; }

        public virtual void Close()
        {
            IsActive = false;
        }
    }
}
