/*
 * Builds and maintains the tree of result diagrams for the wall editor. It has three root headers
 * (stiffener internal forces, wall cross-sectional forces and wall concrete shear strength), each
 * with component children. The constructor builds this fixed skeleton once. UpdateAvailability
 * later fills each stiffener and cross-sectional component with one leaf per ultimate load
 * combination, assigns units, rebuilds the flat item list and parent links, and enables or
 * disables roots from the model. Items is the root collection of the tree, while AllItems is a
 * flattened copy used for lookups, warning clearing and expansion resets, so it must be rebuilt
 * whenever children change.
 */
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Results;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System.Linq;
using System.Collections.Generic;
using Telerik.Windows.Data;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.Products.Wall.Resources;
using DiagramKinds;
using EditorSupport;
using ReportHelpers;
using DataClasses = MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses;

namespace MeldaZa.Products.Wall.Editor.Results.Diagrams
{
    internal sealed class DiagramsItemsContainer : NotifyPropertyChangedObjectBase
    {
        /// <summary>
        /// Flat list of every node reachable from Items, filled by InternalInitializeTreeItems;
        /// after children are replaced it stays stale until that method runs again.
        /// </summary>
        private readonly List<DiagramTreeItem> allItems = new List<DiagramTreeItem>();
        /// <summary>
        /// Root level of the tree; only nodes added by AddNode without a parent land here, so it
        /// holds the three section headers.
        /// </summary>
        private readonly RadObservableCollection<DiagramTreeItem> items = new RadObservableCollection<DiagramTreeItem>();

        public DiagramsItemsContainer()
        {
            this.InitializeTreeItems();
        }

        public RadObservableCollection<DiagramTreeItem> Items => this.items;

        #region Stiffener Internal Forces
        public DiagramTreeItem StiffenerInternalForces { get; private set; }
        public DiagramTreeItem StiffenerInternalForcesNx { get; private set; }
        public DiagramTreeItem StiffenerInternalForcesVy { get; private set; }
        public DiagramTreeItem StiffenerInternalForcesVz { get; private set; }
        public DiagramTreeItem StiffenerInternalForcesTx { get; private set; }
        public DiagramTreeItem StiffenerInternalForcesMy { get; private set; }
        public DiagramTreeItem StiffenerInternalForcesMz { get; private set; }
        #endregion
        #region Wall Cross-Sectional Forces
        public DiagramTreeItem WallCrossSectionalForces { get; private set; }
        public DiagramTreeItem WallCrossSectionalForcesNuy { get; private set; }
        public DiagramTreeItem WallCrossSectionalForcesVux { get; private set; }
        public DiagramTreeItem WallCrossSectionalForcesVuz { get; private set; }
        public DiagramTreeItem WallCrossSectionalForcesMux { get; private set; }
        public DiagramTreeItem WallCrossSectionalForcesMuy { get; private set; }
        public DiagramTreeItem WallCrossSectionalForcesMuz { get; private set; }
        #endregion

        #region Wall Concrete Shear Strength
        public DiagramTreeItem WallConcreteShearStrength { get; private set; }
        public DiagramTreeItem WallConcreteShearStrengthInPlaneShear { get; private set; }
        public DiagramTreeItem WallConcreteShearStrengthOutOfPlaneShear { get; private set; }
        #endregion

        public IReadOnlyList<DiagramTreeItem> AllItems => this.allItems;

        private void InitializeTreeItems()
        {
            #region Stiffener Internal Forces
            // Root headers are created expanded; only this root and the concrete shear root are
            // given a Category.
            this.StiffenerInternalForces = this.AddNode("Stiffener Internal Forces", isExpanded: true);
            this.StiffenerInternalForces.Category = DiagramCategory.StiffenerInternalForce;

            this.StiffenerInternalForcesNx = this.AddNode("Nx", this.StiffenerInternalForces);
            this.StiffenerInternalForcesVy = this.AddNode("Vy", this.StiffenerInternalForces);
            this.StiffenerInternalForcesVz = this.AddNode("Vz", this.StiffenerInternalForces);
            this.StiffenerInternalForcesTx = this.AddNode("Tx", this.StiffenerInternalForces);
            this.StiffenerInternalForcesMy = this.AddNode("My", this.StiffenerInternalForces);
            this.StiffenerInternalForcesMz = this.AddNode("Mz", this.StiffenerInternalForces);
            #endregion

            #region Wall Cross-Sectional Forces
            this.WallCrossSectionalForces = this.AddNode("Wall Cross-Sectional Forces", isExpanded: true);
            this.WallCrossSectionalForcesNuy = this.AddNode("Nuy", this.WallCrossSectionalForces);
            this.WallCrossSectionalForcesVux = this.AddNode("Vux", this.WallCrossSectionalForces);
            this.WallCrossSectionalForcesVuz = this.AddNode("Vuz", this.WallCrossSectionalForces);
            this.WallCrossSectionalForcesMux = this.AddNode("Mux", this.WallCrossSectionalForces);
            this.WallCrossSectionalForcesMuy = this.AddNode("Muy", this.WallCrossSectionalForces);
            this.WallCrossSectionalForcesMuz = this.AddNode("Muz", this.WallCrossSectionalForces);
            #endregion

            #region Wall Concrete Shear Strength
            this.WallConcreteShearStrength = this.AddNode("Wall Concrete Shear Strength", isExpanded: true);
            this.WallConcreteShearStrength.Category = DiagramCategory.WallConcreteShearForce;

            // These two leaves are created directly as items rather than headers, with combination
            // index 0 and only the out-of-plane one checked; SetItems never replaces them.
            this.WallConcreteShearStrengthInPlaneShear = DiagramTreeItem.CreateItem("In-Plane Shear", DiagramType.WallConcreteShearStrengthInPlaneShear, 0, false);
            this.WallConcreteShearStrengthOutOfPlaneShear = DiagramTreeItem.CreateItem("Out-Of-Plane Shear", DiagramType.WallConcreteShearStrengthOutOfPlaneShear, 0, true);
            this.WallConcreteShearStrength.Children.Add(this.WallConcreteShearStrengthInPlaneShear);
            this.WallConcreteShearStrength.Children.Add(this.WallConcreteShearStrengthOutOfPlaneShear);
            #endregion

            // Runs after every node exists, so the flat list and parent links cover the whole
            // skeleton.
            this.InternalInitializeTreeItems();
        }

        private void InternalInitializeTreeItems()
        {
            // Clearing first keeps repeated calls, one per UpdateAvailability, from piling up
            // duplicate entries.
            this.allItems.Clear();
            this.allItems.AddRange(this.Items.FlattenHierarchy(i => i.Children));
            // Roots get a null Parent; each descendant gets the node whose Children list holds it.
            this.SetParents(new[] { this.StiffenerInternalForces, this.WallConcreteShearStrength, this.WallCrossSectionalForces }, null);
        }

        /// <summary>
        /// Recursive depth-first walk over the given nodes and all their descendants, so recursion
        /// depth equals tree depth (root, component, combination leaf).
        /// </summary>
        private void SetParents(IList<DiagramTreeItem> children, DiagramTreeItem parent)
        {
            foreach (var child in children)
            {
                child.Parent = parent;
                this.SetParents(child.Children, child);
            }
        }

        /// <summary>
        /// Collapses every node, then re-expands only the stiffener and cross-sectional roots; the
        /// concrete shear root ends collapsed even though it is created expanded.
        /// </summary>
        internal void ResetExpansion()
        {
            this.allItems.ForEach(i => i.IsExpanded = false);
            StiffenerInternalForces.IsExpanded = true;
            WallCrossSectionalForces.IsExpanded = true;
            WallConcreteShearStrength.IsExpanded = false;
        }

        internal void RefreshAll()
        {
            // Because allItems is flat, this clears warnings on roots, components and combination
            // leaves alike.
            this.allItems.ForEach(i => i.ClearWarnings());
        }

        /// <summary>
        /// Order matters: SetItems may replace combination leaves, so InternalInitializeTreeItems
        /// must follow it for AllItems and Parent to include the new leaves. Example: when no
        /// linear object has a non-blank stiffener label, the stiffener root is disabled and also
        /// collapsed.
        /// </summary>
        internal void UpdateAvailability(IWallProjectContext presenter)
        {
            SetItems(presenter);
            ApplyUnits(presenter);
            this.InternalInitializeTreeItems();

            this.StiffenerInternalForces.IsEnabled = presenter.Model.LinearObjects.Any(l => !string.IsNullOrWhiteSpace(l.LinearObjectAssignments.StiffenerLabel));
            if (!this.StiffenerInternalForces.IsEnabled)
                this.StiffenerInternalForces.IsExpanded = false;

            this.WallConcreteShearStrength.IsEnabled = presenter.Model.SolverOptions.CheckConcreteShearStrength != MeldaZa.CoreAssets.AppManager.Wall.StorageModel.CheckConcreteShearStrength.Disabled;
            if (!this.WallConcreteShearStrength.IsEnabled)
                this.WallConcreteShearStrength.IsExpanded = false;
        }

        /// <summary>
        /// Returns the first node in the flat list that IsSameItem reports as matching, or null for
        /// a null argument or when nothing matches.
        /// </summary>
        internal DiagramTreeItem FindMatchingItem(DiagramTreeItem diagram)
        {
            if (diagram == null)
                return null;

            return this.AllItems.FirstOrDefault(i => i.IsSameItem(diagram));
        }

        /// <summary>
        /// Nx, Vy, Vz, Nuy, Vux and Vuz get the force unit; Tx, My, Mz, Mux, Muy and Muz get the
        /// moment unit; both concrete shear leaves use the force unit. Combination leaves get no
        /// unit here.
        /// </summary>
        internal void ApplyUnits(IWallProjectContext presenter)
        {
            var unitService = presenter.Model.Units;
            StiffenerInternalForcesNx.Unit = unitService.ForcesForce;
            StiffenerInternalForcesVy.Unit = unitService.ForcesForce;
            StiffenerInternalForcesVz.Unit = unitService.ForcesForce;
            StiffenerInternalForcesTx.Unit = unitService.ForcesMoment;
            StiffenerInternalForcesMy.Unit = unitService.ForcesMoment;
            StiffenerInternalForcesMz.Unit = unitService.ForcesMoment;

            WallCrossSectionalForcesNuy.Unit = unitService.ForcesForce;
            WallCrossSectionalForcesVux.Unit = unitService.ForcesForce;
            WallCrossSectionalForcesVuz.Unit = unitService.ForcesForce;
            WallCrossSectionalForcesMux.Unit = unitService.ForcesMoment;
            WallCrossSectionalForcesMuy.Unit = unitService.ForcesMoment;
            WallCrossSectionalForcesMuz.Unit = unitService.ForcesMoment;

            WallConcreteShearStrengthInPlaneShear.Unit = unitService.ForcesForce;
            WallConcreteShearStrengthOutOfPlaneShear.Unit = unitService.ForcesForce;
        }

        /// <summary>
        /// Creates one leaf per ultimate load combination in enumeration order, with a truncated
        /// label and CombinationIndex counting up from 0. Example: combinations A, B, C yield
        /// indices 0, 1, 2. DiagramSnapTool adds the service-combination count to this index to
        /// address results.
        /// </summary>
        private void AddItemsForCombinations(IWallProjectContext presenter, DiagramTreeItem parentForCombinations, DiagramType category, bool isChecked = false)
        {
            var combinationItems = new List<DiagramTreeItem>();
            var i = 0;
            foreach (LoadCombinationDefinitionModel combination in presenter.Model.UltimateLoadCombinations)
            {
                combinationItems.Add(DiagramTreeItem.CreateItem(TruncationExtensions.Truncate(combination.Label), category, i++, isChecked));
            }

            // When the existing leaves still match, they are kept and the isChecked value given to
            // the new list goes unused.
            this.AddCollectionOnlyWhenNecessary(parentForCombinations, combinationItems);
        }

        /// <summary>
        /// Vz, My, Vuz, Mux and Muy start with their combination leaves checked; all other
        /// components start unchecked.
        /// </summary>
        private void SetItems(IWallProjectContext presenter)
        {
            this.AddItemsForCombinations(presenter, this.StiffenerInternalForcesNx, DiagramType.StiffenerInternalForceNx);
            this.AddItemsForCombinations(presenter, this.StiffenerInternalForcesVy, DiagramType.StiffenerInternalForceVy);
            this.AddItemsForCombinations(presenter, this.StiffenerInternalForcesVz, DiagramType.StiffenerInternalForceVz, true);
            this.AddItemsForCombinations(presenter, this.StiffenerInternalForcesTx, DiagramType.StiffenerInternalForceTx);
            this.AddItemsForCombinations(presenter, this.StiffenerInternalForcesMy, DiagramType.StiffenerInternalForceMy, true);
            this.AddItemsForCombinations(presenter, this.StiffenerInternalForcesMz, DiagramType.StiffenerInternalForceMz);

            this.AddItemsForCombinations(presenter, this.WallCrossSectionalForcesNuy, DiagramType.WallCrossSectionalForceNuy);
            this.AddItemsForCombinations(presenter, this.WallCrossSectionalForcesVux, DiagramType.WallCrossSectionalForceVux);
            this.AddItemsForCombinations(presenter, this.WallCrossSectionalForcesVuz, DiagramType.WallCrossSectionalForceVuz, true);
            this.AddItemsForCombinations(presenter, this.WallCrossSectionalForcesMux, DiagramType.WallCrossSectionalForceMux, true);
            this.AddItemsForCombinations(presenter, this.WallCrossSectionalForcesMuy, DiagramType.WallCrossSectionalForceMuy, true);
            this.AddItemsForCombinations(presenter, this.WallCrossSectionalForcesMuz, DiagramType.WallCrossSectionalForceMuz);
        }

        /// <summary>
        /// Always creates a header node. With no parent it becomes a root in Items; otherwise it is
        /// appended to the parent's Children. Parent is not set here; SetParents does that later.
        /// </summary>
        private DiagramTreeItem AddNode(string title, DiagramTreeItem parentNode = null, bool isExpanded = false)
        {
            var node = DiagramTreeItem.CreateHeader(title, isExpanded);

            if (parentNode != null)
                parentNode.Children.Add(node);
            else
                this.Items.Add(node);

            return node;
        }

        /// <summary>
        /// Replaces children only when the count differs or some existing child matches no new item
        /// under IsSameItem. Example: three existing leaves and three new ones that all match keep
        /// the existing objects. With no combinations, a parent holding children is cleared, while
        /// an already empty one is left alone because All over an empty list is true.
        /// </summary>
        private void AddCollectionOnlyWhenNecessary(DiagramTreeItem parentNode, IList<DiagramTreeItem> items)
        {
            if (parentNode.Children.Count != items.Count || !parentNode.Children.All(x => items.Any(y => x.IsSameItem(y))))
            {
                parentNode.Children.Clear();
                parentNode.Children.AddRange(items);
            }
        }
    }
}
