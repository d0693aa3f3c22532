/*
 * Bundles the inputs for one analytical-model build: the shapes, the stiffeners, the area ratios
 * that decide when a cell belongs to a shape, and the cancellation checker. The lists are stored
 * as given.
 */
using System.Collections.Generic;
using Runtime.Utilities;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;

namespace MeshGeneration
{
    internal sealed class MeshRequest
    {
        #region Fields (2)

        private readonly IList<ShapeGeometry> _shapes;
        private readonly IList<ILinearObject> _stiffeners;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="MeshRequest"/> class.
        /// </summary>
        public MeshRequest(IList<ShapeGeometry> shapes, IList<ILinearObject> stiffeners, double requiredElementAreaRatio = 0.5, bool createAnalyticalGeometry = false)
        {
            _shapes = shapes;
            _stiffeners = stiffeners;
            RequiredElementAreaRatio = requiredElementAreaRatio;
            CreateAnalyticalGeometry = createAnalyticalGeometry;
        }

        #endregion Constructors

        #region Properties (7)

        public bool CreateAnalyticalGeometry { get; }

        public IList<ShapeGeometry> Shapes
        {
            get
            {
                return _shapes;
            }
        }

        public IList<ILinearObject> Stiffeners
        {
            get
            {
                return _stiffeners;
            }
        }

        public double RequiredElementAreaRatio { get;  }

        /// <summary>
        /// Cells with an area at or below this value use SmallElementRequiredAreaRatio instead of
        /// RequiredElementAreaRatio.
        /// </summary>
        public double SmallElementAreaThreshold { get; set; } = 1d;
        public double SmallElementRequiredAreaRatio { get; set; } = 0.45;
        public CancellationChecker CancellationToken { get; set; }

        #endregion Properties
    }
}
