namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LineLoads
{
    using System.Collections.Generic;
    using System.Linq;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

    /// <summary>
    /// Builds line-load entities for rendering.
    /// </summary>
    public sealed class LineLoadFactory
    {
        private readonly EyeshotEditor editor;
        private readonly LineLoadGeometryFactory geometryFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="LineLoadFactory"/> class.
        /// </summary>
        /// <param name="editor">Editor that owns active load settings.</param>
        /// <param name="geometryFactory">Helper used to build arrow and value labels.</param>
        public LineLoadFactory(
            EyeshotEditor editor,
            LineLoadGeometryFactory geometryFactory)
        {
            this.editor = editor;
            this.geometryFactory = geometryFactory;
        }

        /// <summary>
        /// Builds entities for one line-load contribution.
        /// </summary>
        /// <param name="sharedRenderData">Render data shared by one load family.</param>
        /// <param name="renderData">Contribution segment.</param>
        public IEnumerable<devDept.Eyeshot.Entities.Entity> GetLineLoadEntities(
            LineLoadSharedRenderData sharedRenderData,
            LineLoadRenderData renderData)
        {
            // Each contribution segment becomes exactly one entity. The factory still returns a
            // sequence so callers can flatten many segments with SelectMany.
            yield return new LinearLoadEntity(editor)
            {
                StartPoint = renderData.StartPoint,
                EndPoint = renderData.EndPoint,

                VisualOrder = sharedRenderData.VisualOrder,
                CustomScale = sharedRenderData.Scale,

                SharedRenderData = sharedRenderData,
                RenderData = renderData,
            };
        }

        /// <summary>
        /// Builds entities for line-load contributions.
        /// </summary>
        /// <param name="sharedRenderData">Render data shared by one load family.</param>
        /// <param name="renderData">Contribution segments.</param>
        public IEnumerable<devDept.Eyeshot.Entities.Entity> GetLineLoadsEntities(
            LineLoadSharedRenderData sharedRenderData,
            IEnumerable<LineLoadRenderData> renderData)
        {
            // The result is lazy, so entities are built only when the sequence is enumerated, and
            // built again on each enumeration. An empty input gives an empty sequence.
            return renderData.SelectMany(x => this.GetLineLoadEntities(sharedRenderData, x));
        }
    }
}
