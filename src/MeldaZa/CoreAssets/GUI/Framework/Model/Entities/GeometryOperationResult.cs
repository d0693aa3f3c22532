/*
 * Carries the shapes an operation consumed and the shapes it produced, as two read-only sequences
 * fixed at construction. Each constructor rejects a null argument through Guard before storing
 * anything, so neither property is ever null.
 */
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using System.Collections.Generic;
using CoreUtilities;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Entities
{
    public sealed class GeometryOperationResult
    {
        /// <summary>
        /// Both sequences are stored as passed, not copied, so later changes to the caller's
        /// collections show through the properties.
        /// </summary>
        public GeometryOperationResult(IEnumerable<ShapeDataModel> sourceShapes, IEnumerable<ShapeDataModel> resultShapes)
        {
            Guard.RequireNotNull(sourceShapes, nameof(sourceShapes), Component.GUIFramework, "{044BD708-CFE3-4243-8C0D-D504BDB1ECCD}");
            Guard.RequireNotNull(resultShapes, nameof(resultShapes), Component.GUIFramework, "{8AC11E3B-4FC0-4206-9203-E4C789B1AF97}");

            this.SourceShapes = sourceShapes;
            this.ResultShapes = resultShapes;
        }

        /// <summary>
        /// The single source shape is wrapped in a one-element list, while the result sequence is
        /// kept by reference.
        /// </summary>
        public GeometryOperationResult(ShapeDataModel sourceShape, IEnumerable<ShapeDataModel> resultShapes)
        {
            Guard.RequireNotNull(sourceShape, nameof(sourceShape), Component.GUIFramework, "{E83AA9DC-9997-4C39-897D-507ACEC6EF1C}");
            Guard.RequireNotNull(resultShapes, nameof(resultShapes), Component.GUIFramework, "{614A5720-D8E3-4E95-B2E3-B7E79C4A1FF9}");

            this.SourceShapes = new List<ShapeDataModel> { sourceShape };
            this.ResultShapes = resultShapes;
        }

        /// <summary>
        /// For operations with no inputs, SourceShapes is empty and the results are copied into a
        /// new list, so later additions to the caller's collection don't appear here.
        /// </summary>
        public GeometryOperationResult(IEnumerable<ShapeDataModel> resultShapes)
        {
            Guard.RequireNotNull(resultShapes, nameof(resultShapes), Component.GUIFramework, "{F38EEEEB-A06E-4F48-8E68-16ADF5021ED0}");

            this.SourceShapes = new List<ShapeDataModel>();
            this.ResultShapes = new List<ShapeDataModel>(resultShapes);
        }

        public IEnumerable<ShapeDataModel> SourceShapes { get; private set; }

        public IEnumerable<ShapeDataModel> ResultShapes { get; private set; }
    }
}
