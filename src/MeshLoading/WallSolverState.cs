/*
 * Keeps the state of one wall solve: the input model given at construction, a reference input, the
 * analytical and engine models, and the engine results with their caches. Setting EngineResults
 * builds two result caches and converts the user-unit one with ResultsUnitsConverter. That
 * converter is made only when ReferenceUnits is set. ReferenceUnits therefore has to be set to a
 * non-null value before non-null results are assigned. The solved flags are read only from the
 * current results.
 */
using EngineSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Services;
using MeldaZa.CoreAssets.AppManager.Wall.Solver;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using System;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;

namespace MeshLoading
{
    public sealed class WallSolverState
    {
        private IWallUnits _referenceUnits;
        private Results _engineResults;
        private readonly WallStorageModel _input;
        private WallStorageModel _referenceInput;
        private AnalyticalModel _originalAnalyticalModel;
        private AnalyticalModel _referenceAnalyticalModel;
        private Model _engineInputModel;
        private EngineResultsCache _engineResultsCache;
        private EngineResultsCache _engineResultsCacheInUserUnits;
        /// <summary>
        /// Null until a caller stores a status.
        /// </summary>
        private WallAnalysisRunner.AnalysisStatus? _analyzerResult;
        private UnitsConverter _resultsUnitsConverter;
        public WallSolverState(WallStorageModel input)
        {
            // Input is the one member fixed at construction and cannot be null; everything else
            // starts null and is filled by the caller.
            _input = input ?? throw new ArgumentNullException(nameof(input));
        }

        public WallStorageModel Input
        {
            get
            {
                return _input;
            }
        }

        public WallStorageModel ReferenceInput
        {
            get
            {
                return _referenceInput;
            }
            set
            {
                _referenceInput = value;
            }
        }

        public AnalyticalModel OriginalAnalyticalModel
        {
            get
            {
                return _originalAnalyticalModel;
            }

            set
            {
                _originalAnalyticalModel = value;
            }
        }

        public AnalyticalModel ReferenceAnalyticalModel
        {
            get
            {
                return _referenceAnalyticalModel;
            }
            set
            {
                _referenceAnalyticalModel = value;
            }
        }

        public Model EngineInputModel
        {
            get
            {
                return _engineInputModel;
            }

            set
            {
                _engineInputModel = value;
            }
        }

        public Results EngineResults
        {
            get
            {
                return _engineResults;
            }
            set
            {
                _engineResults = value;
                // A null value clears the results but keeps the previous caches, so
                // EngineResultsCache and EngineResultsCacheInUserUnits may still hold data from an
                // earlier run.
                if (value != null)
                {
                    // Both caches are built from the same results and differ only in the flag
                    // passed; only the one built with true is handed to the converter below.
                    EngineResultsCache = new EngineResultsCache(value, false);
                    EngineResultsCacheInUserUnits = new EngineResultsCache(value, true);
                    // Needs ResultsUnitsConverter, which exists only after ReferenceUnits was set
                    // to a non-null value; without it this line throws NullReferenceException.
                    ResultsUnitsConverter.ConvertEngineResults(EngineResultsCacheInUserUnits);
                }
            }
        }

        public EngineResultsCache EngineResultsCache
        {
            get
            {
                return _engineResultsCache;
            }

            private set
            {
                _engineResultsCache = value;
            }
        }

        public EngineResultsCache EngineResultsCacheInUserUnits
        {
            get
            {
                return _engineResultsCacheInUserUnits;
            }

            private set
            {
                _engineResultsCacheInUserUnits = value;
            }
        }

        public WallAnalysisRunner.AnalysisStatus? AnalyzerResult
        {
            get
            {
                return _analyzerResult;
            }

            set
            {
                _analyzerResult = value;
            }
        }

        /// <summary>
        /// False while no results are assigned.
        /// </summary>
        public bool IsAnalysisDone
        {
            get
            {
                return EngineResults?.AnalysisDone ?? false;
            }
        }

        public bool IsDesignDone
        {
            get
            {
                return EngineResults?.DesignDone ?? false;
            }
        }

        /// <summary>
        /// True when either stage is flagged, so results with only the design flag still count as
        /// solved.
        /// </summary>
        public bool IsSolved
        {
            get
            {
                return IsAnalysisDone || IsDesignDone;
            }
        }

        public IWallUnits ReferenceUnits
        {
            get
            {
                return _referenceUnits;
            }

            set
            {
                _referenceUnits = value;
                // Null keeps the previous converter, so results assigned later are converted with
                // the old units pair.
                if (value != null)
                {
                    // Built from the reference units and Input.Units as they are now. Cached
                    // results already present are not converted again, so this must be set before
                    // EngineResults.
                    ResultsUnitsConverter = new UnitsConverter(value, Input.Units);
                }
            }
        }

        public UnitsConverter ResultsUnitsConverter
        {
            get
            {
                return _resultsUnitsConverter;
            }
            private set
            {
                _resultsUnitsConverter = value;
            }
        }
    }
}
