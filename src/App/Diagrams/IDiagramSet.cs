using System.Collections.Generic;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;

namespace App.Diagrams
{
    /// <summary>
    /// The diagram selection of an editor context (implemented by DiagramSelection).
    /// </summary>
    internal interface IDiagramSet
    {
        object? SelectedItem { get; set; }

        AnalyticalModel? AnalyticalModel { get; set; }

        List<LinearElementSnappingLine> StiffenerElementsSnapItems { get; }

        double? DiagramCenter { get; set; }

        void CopyFrom(IDiagramSet? context);

        bool IsStiffenerItemSelected();

        bool IsDiagramsValid();
    }
}
