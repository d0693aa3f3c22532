using System.Windows;
using WallInfrastructure;

namespace WallAnalysis.Presentation
{
    /// <summary>The analysis progress window (SolverProcessingWindowView).</summary>
    internal interface ISolverProcessingWindowView : IPanelView
    {
        Visibility Visibility { get; }

        void SetOwner(Window owner);

        bool? ShowDialog();

        void Close();
    }

    /// <summary>Runs the analysis of the current project in the progress window.</summary>
    internal interface ISolverProcessingWindow
    {
        void StartAnalysis();
    }
}
