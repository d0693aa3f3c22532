/*
 * Drives the progress window around one analysis: loading shows the status and starts both timers,
 * closing stops them, and StartSolve runs the solver on the UI thread while the buttons follow its
 * progress.
 */
using System;
using System.Windows.Forms;

namespace FeaAnalysis
{
    internal sealed partial class AnalysisForm
    {
        /// <summary>
        /// The solver whose analysis the Solve button (or, with a nonzero LogLevel, the timer)
        /// starts.
        /// </summary>
        internal AnalysisSolver Solver;

        private void AnalysisForm_Load(object sender, EventArgs e)
        {
            lblStatus.Text = AnalysisState.GetStatus();
            lblCounter.Text = "";
            lblTotalCount.Text = "";
            Timer1.Enabled = true;
            Timer2.Enabled = true;
        }

        private void AnalysisForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Timer1.Enabled = false;
            Timer2.Enabled = false;
        }

        private void StartSolve()
        {
            cmdControl.Text = "&Suspend";
            cmdCancel.Enabled = false;
            lblStatus.Text = AnalysisState.GetStatus();
            // Repaints the new captions before Solve blocks the thread.
            System.Windows.Forms.Application.DoEvents();
            Solver?.Solve();
            lblStatus.Text = AnalysisState.GetStatus();
            // Solve leaves StatusFlags at 6 only on success, so OK follows a finished analysis and
            // Exit every other outcome.
            cmdControl.Text = AnalysisState.StatusFlags == 6 ? "&OK" : "E&xit";
            cmdCancel.Enabled = true;
        }
    }
}
