/*
 * Holds the options a WallAnalysisRunner reads during a run. The results folder and the
 * multiple-results-file flag are fixed by the constructor, while the form, save and cancellation
 * options can be changed afterward.
 */
using System.Threading;

namespace EngineSupport
{
    public sealed class AnalysisSettings
    {
        private readonly string resultsFilesPath;

        /// <summary>
        /// When true, the path-based RunAnalysis saves results files after a Completed or
        /// AnalysisOnly run, and a failed save becomes ResultsSaveFailed.
        /// </summary>
        private readonly bool saveMultipleResFiles;

        private bool showEngineForms;

        private bool saveDesignResults;

        /// <summary>
        /// Null makes the runner's cancellation checks return without testing anything.
        /// </summary>
        private CancellationToken? cancellationToken;

        /// <summary>
        /// Starts true, so a full analysis writes its results file unless turned off; the design
        /// flag starts false.
        /// </summary>
        private bool saveAnalysisResults = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalysisSettings"/> class.
        /// </summary>
        /// <param name="resultsFilesPath">The results files directory path.</param>
        /// <param name="saveMultipleResultsFiles">A value indicating whether to save the results files.</param>
        public AnalysisSettings(string resultsFilesPath, bool saveMultipleResultsFiles)
        {
            this.resultsFilesPath = resultsFilesPath;
            saveMultipleResFiles = saveMultipleResultsFiles;
        }

        public string ResultsFilesPath
        {
            get { return resultsFilesPath; }
        }

        public bool SaveMultipleResFiles
        {
            get { return saveMultipleResFiles; }
        }

        public bool ShowEngineForms
        {
            get { return showEngineForms; }
            set { showEngineForms = value; }
        }

        public bool SaveAnalysisResults
        {
            get { return saveAnalysisResults; }
            set { saveAnalysisResults = value; }
        }

        public bool SaveDesignResults
        {
            get { return saveDesignResults; }
            set { saveDesignResults = value; }
        }

        public CancellationToken? CancellationToken
        {
            get { return cancellationToken; }
            set { cancellationToken = value; }
        }
    }
}
