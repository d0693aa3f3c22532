using System.Collections.Generic;
using System.Linq;
using GeometryCalculations;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace MeldaZa.CoreAssets.GUI.Framework.Services
{
    /// <summary>
    /// <see cref="ISnappingPointsUpdater" /> implementation for the bridaTix project.
    /// </summary>
    public sealed class DefaultSnappingPointsUpdater : ISnappingPointsUpdater
    {
        /// <summary>
        /// Collects snapping points from the <paramref name="mainModel" /> and passes them to
        /// the <paramref name="snappingProvider" />.
        /// </summary>
        /// <param name="snappingProvider">A snapping points provider.</param>
        /// <param name="mainModel">A model holding geometric data.</param>
        public void UpdateModelSnappingPoints(ISnappingProvider snappingProvider, IMainModel mainModel)
        {
            // Both arguments are checked before the provider is touched, so a failed guard leaves
            // the existing snapping data unchanged.
            CoreUtilities.Guard.RequireNotNull(snappingProvider, "snappingProvider", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUI, "{D152A9E0-5B25-46EA-B13E-E64ADCDA327C}");
            CoreUtilities.Guard.RequireNotNull(mainModel, "mainModel", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUI, "{B22590D2-4379-4B0E-ABB3-5708E2D91977}");
            
            // Segment and point data are cleared here, so repeated calls replace the model points
            // rather than accumulate them.
            snappingProvider.SnappingSegmentData.Clear();
            snappingProvider.SnappingPointData.Clear();
            snappingProvider.SnappingPointData.AddRange(mainModel.PrepareAllModelSnapPoints());

            // Each model edge is copied into a new SnappingSegmentData, carrying its source
            // polygon, shape, object and segment so a snap can be traced back to the model
            // element.
            snappingProvider.SnappingSegmentData.AddRange(
                mainModel.PrepareAllModelEdges().Select(item 
                    => new SnappingSegmentData(item.StartPoint, item.EndPoint, item.SnapDataOrigin)
                    {
                        SourcePolygon = item.SourcePolygon,
                        SourceShape = item.SourceShape,
                        SourceObject = item.SourceObject,
                        SourceSegment = item.SourceSegment
                    }));
            // Additional key points and reinforcement bar points are appended after the edges, so
            // within this call the point list runs model vertices, then key points, then bar
            // points.
            snappingProvider.SnappingPointData.AddRange(mainModel.PrepareAllAdditionalKeyPoints());
            snappingProvider.SnappingPointData.AddRange(mainModel.PrepareReinforcementBarSnapPoints());
        }

        /// <summary>
        /// Collects snapping points from the <paramref name="gridLines" /> and passes them to
        /// the <paramref name="snappingProvider" />.
        /// </summary>
        /// <param name="snappingProvider">A snapping points provider.</param>
        /// <param name="gridLines">A grid lines by which the snapping points are retrieved.</param>
        public void UpdateGridSnappingPoints(ISnappingProvider snappingProvider, IEnumerable<Model.Entities.GridLineDefinitionModel> gridLines)
        {
            // Nothing is cleared here: grid segments are added to the existing segment data. A
            // model update clears segments first, so calling this method after it keeps both sets.
            CoreUtilities.Guard.RequireNotNull(snappingProvider, "SnappingProvider", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry, "{E2AE1CDB-C39D-4E04-AA25-670AC3A7ADEA}");
            CoreUtilities.Guard.RequireNotNull(gridLines, "gridLines", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Geometry, "{6255CEDB-5011-4E22-9D83-F2A9493879F3}");

            // The sequence is materialised once, reusing it when it is already an array, so a lazy
            // source is not enumerated again.
            var items = gridLines as Model.Entities.GridLineDefinitionModel[] ?? gridLines.ToArray();
            snappingProvider.SnappingSegmentData.AddRange(items.Select(item =>
                new SnappingSegmentData(item.GridLineData.LineSegment, SnapDataOrigin.Grid, item.Label)));
        }
    }
}
