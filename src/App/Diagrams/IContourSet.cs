using System.Collections.Generic;
using App.Geometry;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;

namespace App.Diagrams
{
    /// <summary>
    /// The contour selection of an editor context (implemented by DeformationSelection).
    /// </summary>
    internal interface IContourSet
    {
        object? Data { get; set; }

        AnalyticalModel? AnalyticalModel { get; set; }

        object? SelectedItem { get; set; }

        IPointMover? CurrentDeformer { get; set; }

        List<LinearElementSnappingLine> StiffenerElementsSnapItems { get; }

        void CopyFrom(IContourSet? context);
    }
}
