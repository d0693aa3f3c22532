// Stand-in for devDept Eyeshot: devDept.WorkUnit, a unit of background work started by Workspace.StartWork.
using System;
using System.ComponentModel;

namespace devDept
{
    public abstract class WorkUnit
    {
        public virtual void DoWork(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
        }

        /// <summary>True (and the work marked cancelled) when cancellation was asked for.</summary>
        protected bool Cancelled(BackgroundWorker worker, DoWorkEventArgs doWorkEventArgs)
        {
            if (worker != null && worker.CancellationPending)
            {
                if (doWorkEventArgs != null) doWorkEventArgs.Cancel = true;
                return true;
            }
            return false;
        }

        public virtual void WorkCompleted(object sender)
        {
        }

        public virtual void WorkFailed(Exception ex)
        {
        }
    }
}
