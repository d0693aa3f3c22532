/*
 * Holds the diagram view's selection, analytical model, diagram centre and stiffener snap lines.
 * It answers whether diagrams can be drawn and whether a stiffener internal-force item is
 * selected, and CopyFrom pulls this state from another IDiagramSet.
 */
using System.Collections.Generic;
using EditorSupport;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;

namespace App.Diagrams
{
    internal sealed class DiagramSelection : IDiagramSet
    {
        public object? SelectedItem { get; set; }

        public AnalyticalModel? AnalyticalModel { get; set; }
        
        public List<LinearElementSnappingLine> StiffenerElementsSnapItems { get; } = [];
        
        public double? DiagramCenter { get; set; }

        /// <summary>
        /// True only when the selection is a DiagramTreeItem in the StiffenerInternalForce
        /// category. It is false for null or for any other selection type.
        /// </summary>
        public bool IsStiffenerItemSelected()
        {
            return SelectedItem is DiagramTreeItem item
                   && item.Category == DiagramCategory.StiffenerInternalForce;
        }

        /// <summary>
        /// Diagrams can be drawn once a diagram item is selected and the analytical model is known.
        /// </summary>
        public bool IsDiagramsValid() => SelectedItem is DiagramTreeItem && AnalyticalModel != null;

        /// <summary>
        /// A null context clears all three values and leaves the snap list as it is. Otherwise snap
        /// items are added after the existing ones, so calling this twice leaves duplicates.
        /// </summary>
        public void CopyFrom(IDiagramSet? context)
        {
            SelectedItem = context?.SelectedItem;
            AnalyticalModel = context?.AnalyticalModel;
            DiagramCenter = context?.DiagramCenter;
            if (context is not null) 
                StiffenerElementsSnapItems.AddRange(context.StiffenerElementsSnapItems); 
        }
    }
}
