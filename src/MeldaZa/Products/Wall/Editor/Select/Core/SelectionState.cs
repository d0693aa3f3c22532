/*
 * Collects selection state for nodes, slabs and linear objects, all read from one
 * SelectionManager. Nothing updates by itself: UpdateSelection must run after the selection
 * changes so that each category and AnyObjectSelected match the manager again.
 */
using System.Linq;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using WallSelectionHelpers;

namespace MeldaZa.Products.Wall.Editor.Select.Core
{
    internal sealed class SelectionState : NotifyPropertyChangedObjectBase
    {
        private readonly SelectionManager selection;
        private bool anyObjectSelected;

        public SelectionState(SelectionManager selection)
        {
            this.selection = selection;
            this.Nodes = new RestraintAndLoadSelectionState(selection);
            this.Slabs = new SlabSelectionState(selection);
            this.LinearObjects = new LinearObjectsSelectionState(selection);
        }

        public RestraintAndLoadSelectionState Nodes { get; }

        public SlabSelectionState Slabs { get; }

        public LinearObjectsSelectionState LinearObjects { get; }

        public bool AnyObjectSelected
        {
            get => this.anyObjectSelected;
            private set => this.SetProperty(ref this.anyObjectSelected, value);
        }

        /// <summary>
        /// Each category gets its own manager and the full list of managers, and AnyObjectSelected
        /// is computed over that whole list, not only the three category managers.
        /// </summary>
        public void UpdateSelection()
        {
            this.Nodes.UpdateSelectionState(this.selection.Nodes, this.selection.Managers);
            this.Slabs.UpdateSelectionState(this.selection.Slabs, this.selection.Managers);
            this.LinearObjects.UpdateSelectionState(this.selection.LinearObjects, this.selection.Managers);

            this.AnyObjectSelected = this.selection.Managers.Any(a => a.Any);
        }
    }
}
