/*
 * Bundles the state that grid renderer parts share. This is the editor data passed to the
 * constructor, plus settable options, line settings, model info, a bounding box, unit formatting,
 * the editor, a map from each grid line to its segment, and the current selection.
 */
using System.Collections;
using System.Collections.Generic;
using devDept.Eyeshot.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.CoreAssets.Units.UnitSets;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models
{
    public sealed class GridRendererSharedData
    {
        public GridRendererSharedData(IGridRendererSharedEyeshotEditorData rendererSharedData)
        {
            // The editor data is not null-checked and cannot be replaced after construction. Every
            // other property keeps its default until assigned.
            RendererSharedData = rendererSharedData;
        }

        public IGridRendererSharedEyeshotEditorData RendererSharedData { get; }

        public bool ModelHasAnyEntities{ get; set; }
        public BoundingBoxData GridBoundingBoxData { get; set; }
        public GridRendererLineSettings GridRendererLineSettings { get; set; }
        public GridRendererModelInfo GridRendererModelInfo { get; set; }
        public GridRendererOptions GridRendererOptions { get; set; }
        public EyeshotEditor Editor { get; set; }
        public IUnitValueFormatter DimensionStructureFormatter { get; set; }
        public LengthUnit DimensionStructure { get; set; }
        public IUnitSymbol DimensionStructureSymbol { get; set; }
        public IDictionary<IGridRendererRenderData, SegmentData> GridSegments { get; set; }
        public IList<IGridRendererRenderData> SelectedObjects { get; set; }
    }
}
