using System;
using System.Collections.Generic;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeshGeneration
{
    /// <summary>
    /// Provides settings to the generation process.
    /// </summary>
    public sealed class MeshSizeOptions
    {
        #region Fields (2)

        double _maxMeshSizeX;
        double _maxMeshSizeY;

        #endregion Fields

        #region Properties (2)

        /// <summary>
        /// Gets the maximal length of mesh elements (only where shapes are defined) in the X direction.
        /// </summary>
        public double MaxMeshSizeX
        {
            get
            {
                return _maxMeshSizeX;
            }
            set
            {
                _maxMeshSizeX = value;
            }
        }

        /// <summary>
        /// Gets the maximal length of mesh elements (only where shapes are defined) in the Y direction.
        /// </summary>
        public double MaxMeshSizeY
        {
            get
            {
                return _maxMeshSizeY;
            }
            set
            {
                _maxMeshSizeY = value;
            }
        }

        #endregion Properties
    }

    /// <summary>
    /// Creates the mesh settings from a wall, applies optional size limits, generates the model,
    /// checks assignments and builds indexes.
    /// </summary>
    static class AnalyticalModelFactory
    {
        #region Methods (1)

        // Public Methods (1) 

        public static AnalyticalModel Create(WallStorageModel model, CancellationChecker cancellationToken, MeshSizeOptions settings = null)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }
            var creationSettings = AnalyticalModelGenerator.CreateMeshParameters(model, cancellationToken);
            // Only the per-direction sizes are copied; other settings keep the values derived from
            // the wall.
            if (settings != null)
            {
                creationSettings.MaxMeshSizeY = settings.MaxMeshSizeY;
                creationSettings.MaxMeshSizeX = settings.MaxMeshSizeX;
            }
            var builder = new AnalyticalModelGenerator();
            var analyticalModel = builder.Generate(creationSettings);
            var tester = new AnalyticalAssignmentsAnalyzer();
            // The analyzer runs before BuildIndexes so that any changes it makes are indexed.
            tester.Analyze(analyticalModel, model, creationSettings);
            analyticalModel.BuildIndexes();
            return analyticalModel;
        }

        #endregion Methods
    }

    /// <summary>
    /// Provides settings to the generation process.
    /// </summary>
    public sealed class ModelGenerationOptions
    {
        #region Fields (12)

        double _maxMeshSize;
        double _maxMeshSizeX;
        double _maxMeshSizeY;
        private List<ShapeGeometry> _geometries = new List<ShapeGeometry>();
        private List<ILinearObject> _stiffeners = new List<ILinearObject>();
        private List<Point> _meshNodes = new List<Point>();
        private List<Point> _freeNodes = new List<Point>();
        /// <summary>
        /// Defaults match MeshRequest: 0.5 for normal cells, 0.45 for small ones, and a small-cell
        /// area threshold of 1.
        /// </summary>
        private double _requiredElementAreaRatio = 0.5;
        private double _smallElementAreaThreshold = 1d;
        private double _smallElementRequiredAreaRatio = 0.45;
        private CancellationChecker _cancellationToken;

        #endregion Fields

        #region Properties (11)

        /// <summary>
        /// Setting this overwrites both MaxMeshSizeX and MaxMeshSizeY; setting those afterwards
        /// lets X and Y differ.
        /// </summary>
        public double MaxMeshSize
        {
            get
            {
                return _maxMeshSize;
            }
            set
            {
                _maxMeshSize = value;
                MaxMeshSizeX = value;
                MaxMeshSizeY = value;
            }
        }
        /// <summary>
        /// Gets the maximal length of mesh elements (only where shapes are defined) in the X direction.
        /// </summary>
        public double MaxMeshSizeX
        {
            get
            {
                return _maxMeshSizeX;
            }
            set
            {
                _maxMeshSizeX = value;
            }
        }

        /// <summary>
        /// Gets the maximal length of mesh elements (only where shapes are defined) in the Y direction.
        /// </summary>
        public double MaxMeshSizeY
        {
            get
            {
                return _maxMeshSizeY;
            }
            set
            {
                _maxMeshSizeY = value;
            }
        }

        /// <summary>
        /// Gets or sets the geometries.
        /// </summary>
        /// <value>
        /// The geometries.
        /// </value>
        public List<ShapeGeometry> Geometries
        {
            get
            {
                return _geometries;
            }
            set
            {
                _geometries = value;
            }
        }

        /// <summary>
        /// Gets or sets the stiffeners.
        /// </summary>
        /// <value>
        /// The stiffeners.
        /// </value>
        public List<ILinearObject> Stiffeners
        {
            get
            {
                return _stiffeners;
            }
            set
            {
                _stiffeners = value;
            }
        }

        /// <summary>
        /// Gets or sets the mesh nodes which must be included in the analytical model.
        /// </summary>
        /// <value>
        /// The mesh nodes.
        /// </value>
        public List<Point> MeshNodes
        {
            get
            {
                return _meshNodes;   
            }
            set
            {
                _meshNodes = value;
            }
        }

        /// <summary>
        /// Gets or sets the free nodes which must be removed from the analytical model.
        /// </summary>
        /// <value>
        /// The free nodes.
        /// </value>
        public List<Point> FreeNodes
        {
            get
            {
                return _freeNodes;
            }
            set
            {
                _freeNodes = value;
            }
        }

        /// <summary>
        /// Given in [0; 1] range.
        /// </summary>
        public double RequiredElementAreaRatio
        {
            get
            {
                return _requiredElementAreaRatio;
            }
            set
            {
                _requiredElementAreaRatio = value;
            }
        }

        public double SmallElementAreaThreshold
        {
            get
            {
                return _smallElementAreaThreshold;
            }
            set
            {
                _smallElementAreaThreshold = value;
            }
        }

        public double SmallElementRequiredAreaRatio
        {
            get
            {
                return _smallElementRequiredAreaRatio;
            }
            set
            {
                _smallElementRequiredAreaRatio = value;
            }
        }

        public CancellationChecker CancellationToken
        {
            get
            {
                return _cancellationToken;
            }
            set
            {
                _cancellationToken = value;
            }
        }
        #endregion Properties
    }
}
