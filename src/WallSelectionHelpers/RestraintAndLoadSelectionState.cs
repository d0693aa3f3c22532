/*
 * Tracks whether the current node selection carries visible restraints or visible point loads, as
 * two change-notifying flags added to the base selection state. UpdateSelectionState first lets
 * the base class refresh its own flags, then recomputes both flags from the selection manager's
 * selected nodes and the selector's current render options. A flag is therefore false while the
 * matching markers are hidden, even if selected nodes have them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MeldaZa.CoreAssets.AppFramework.Editor.Selection;
using MeldaZa.Products.Wall.Editor.Select.Core;

namespace WallSelectionHelpers
{
    [DebuggerDisplay(
        "Any: {" + nameof(AnySelected) + "}, Only: {" + nameof(OnlySelected) + "}, Single: {" + nameof(SingleSelected) +
        "}, Restraints: {" + nameof(AreRestraintsSelected) + "}, PointLoads: {" + nameof(ArePointLoadsSelected) + "}")]
    internal sealed class RestraintAndLoadSelectionState : ObjectSelectionState
    {
        private readonly SelectionManager selectionManager;
        private bool areRestraintsSelected;
        private bool arePointLoadsSelected;

        public RestraintAndLoadSelectionState(SelectionManager selectionManager)
        {
            this.selectionManager = selectionManager;
        }

        public bool AreRestraintsSelected
        {
            get => areRestraintsSelected;
            set
            {
                // PropertyChanged is raised only on a real change, so repeated updates with the
                // same result send no notification.
                if (areRestraintsSelected != value)
                {
                    areRestraintsSelected = value;
                    RaisePropertyChanged(nameof(AreRestraintsSelected));
                }
            }
        }

        public bool ArePointLoadsSelected
        {
            get => arePointLoadsSelected;
            set
            {
                if (arePointLoadsSelected != value)
                {
                    arePointLoadsSelected = value;
                    RaisePropertyChanged(nameof(ArePointLoadsSelected));
                }
            }
        }

        public override void UpdateSelectionState(IObjectsSelectionManager firstSelection, IReadOnlyCollection<IObjectsSelectionManager> additionalSelectors)
        {
            base.UpdateSelectionState(firstSelection, additionalSelectors);
            var renderOptions = selectionManager.Selector.RenderOptions;
            // A node counts only when a shown kind of restraint has a non-blank label: a support
            // label only while ShowSupports is on, a spring label only while ShowSprings is on.
            AreRestraintsSelected = selectionManager.Nodes.Any &&
                                    selectionManager.Nodes.SelectedObjects.Any(node =>
                                                                      (renderOptions.ShowSupports &&
                                                                       !string.IsNullOrWhiteSpace(node.Assignments.SupportLabel)) ||
                                                                      (renderOptions.ShowSprings &&
                                                                       !string.IsNullOrWhiteSpace(node.Assignments.SpringLabel)));
            var pointLoadCaseFilter = renderOptions.NodesLoadCasePointLoadColorFilter;
            // Point loads require both ShowPointLoads and ShowNodes, and only the load case chosen
            // by the point-load colour filter is checked.
            var showPointLoads = renderOptions.ShowPointLoads && renderOptions.ShowNodes;
            ArePointLoadsSelected = showPointLoads && selectionManager.Nodes.Any &&
                                    selectionManager.Nodes.SelectedObjects.Any(node => node.Assignments.GetPointLoad(pointLoadCaseFilter) != null);
        }
    }
}
