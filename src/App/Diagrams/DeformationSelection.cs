/*
 * Holds the state shared by a deformation view: data, the selected item, the analytical model, the
 * active point mover and stiffener snap lines. CopyFrom pulls that state from another IContourSet.
 */
using System.Collections.Generic;
using App.Geometry;
using EditorSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;

namespace App.Diagrams
{
    internal sealed class DeformationSelection : IContourSet
    {
        public object? Data { get; set; }
        
        public AnalyticalModel? AnalyticalModel { get; set; }
        public object? SelectedItem { get; set; }
        public IPointMover? CurrentDeformer { get; set; }
        
        public List<LinearElementSnappingLine> StiffenerElementsSnapItems { get; } = [];

        /// <summary>
        /// A null context sets the three properties to null. CurrentDeformer is never touched. Snap
        /// items are appended, so entries already in the list stay.
        /// </summary>
        public void CopyFrom(IContourSet? context)
        {
            Data = context?.Data;
            SelectedItem = context?.SelectedItem;
            AnalyticalModel = context?.AnalyticalModel;
            if (context is not null) 
                StiffenerElementsSnapItems.AddRange(context.StiffenerElementsSnapItems); 
        }
    }
}
