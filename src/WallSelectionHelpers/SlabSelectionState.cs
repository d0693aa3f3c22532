/*
 * Slab selection state that adds two flags to the shared object selection state: whether any
 * selected slab carries a uniform area load or a linear area load. Both look up loads by the
 * load-case name stored in the render options' NodesLoadCasePointLoadColorFilter, and each is true
 * only while plates and that load kind are shown.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MeldaZa.CoreAssets.AppFramework.Editor.Selection;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model.Entities;

namespace WallSelectionHelpers
{
    [DebuggerDisplay("Any: {AnySelected}, Only: {OnlySelected}, Single: {SingleSelected}, UniformAreaLoads: {AreUniformAreaLoadsSelected}")]
    internal sealed class SlabSelectionState : ObjectSelectionState
    {
        private readonly SelectionManager selection;
        private bool areUniformAreaLoadsSelected;
        private bool areLinearAreaLoadsSelected;

        public SlabSelectionState(SelectionManager selection)
            : base()
        {
            this.selection = selection;
        }

        public bool AreUniformAreaLoadsSelected
        {
            get => this.areUniformAreaLoadsSelected;
            private set => this.SetProperty(ref this.areUniformAreaLoadsSelected, value);
        }

        public bool AreLinearAreaLoadsSelected
        {
            get => this.areLinearAreaLoadsSelected;
            private set => this.SetProperty(ref this.areLinearAreaLoadsSelected, value);
        }

        public override void UpdateSelectionState(
            IObjectsSelectionManager manager,
            IReadOnlyCollection<IObjectsSelectionManager> allSelectionManagers)
        {
            // The base update runs first, so AnySelected is current before it is used below.
            base.UpdateSelectionState(manager, allSelectionManagers);

            var renderOptions = this.selection.Selector.RenderOptions;
            string loadCaseName = renderOptions.NodesLoadCasePointLoadColorFilter;
            // True only when plates are shown and at least one area-load kind is visible.
            bool showAreaLoads = renderOptions.ShowPlates
                && (renderOptions.ShowUniformAreaLoads || renderOptions.ShowLinearAreaLoads);

            // Both flags short-circuit, so the selected slabs are scanned only when that load kind
            // is visible and something is selected; a slab counts when it has a load of that kind
            // for the filtered load case.
            this.AreUniformAreaLoadsSelected = showAreaLoads
                && renderOptions.ShowUniformAreaLoads
                && this.AnySelected
                && this.selection.Slabs.SelectedObjects.Any(a => a.Assignments.GetUniformAreaLoad(loadCaseName) != null);

            this.AreLinearAreaLoadsSelected = showAreaLoads
                && renderOptions.ShowLinearAreaLoads
                && this.AnySelected
                && this.selection.Slabs.SelectedObjects.Any(a => a.Assignments.GetLinearAreaLoad(loadCaseName) != null);
        }
    }
}
