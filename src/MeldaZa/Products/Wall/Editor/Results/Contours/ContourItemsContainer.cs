/*
 * Builds and maintains the tree of contour result choices for the wall results panel, with three
 * roots (envelope, service, ultimate) and their group headers created once in the constructor.
 * LoadContours fills the service and ultimate leaf headers with one child per load combination. It
 * then enables or disables the plate children depending on whether the model has shapes, sets
 * units, and rebuilds the flat AllItems index and every node's Parent link. ExpandDefaultItems,
 * RefreshItems and FindMatchingItem all walk AllItems, so that index is current only after
 * UpdateItemsSource has run following a change to the tree.
 */
using App.Geometry;
using ContourEngine;
using EditorSupport;
using Helpers;
using ReportHelpers;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.Windows.Data;

namespace MeldaZa.Products.Wall.Editor.Results.Contours
{
    /// <summary>
    /// Every named node property is assigned once in InitializeObjects and afterwards only read;
    /// later changes happen inside the nodes' Children collections, not by replacing these nodes.
    /// </summary>
    internal sealed class ContourItemsContainer : NotifyPropertyChangedObjectBase
    {
        #region Data Fields

        /// <summary>
        /// Each field caches one node of the tree so LoadContours, AssignUnits and
        /// ExpandDefaultItems can reach it directly instead of searching Items.
        /// </summary>
        private ContourTreeItem _envelope;
        private ContourTreeItem _envelopeServiceDisplacements;
        private ContourTreeItem _envelopePlateReinforcements;

        private ContourTreeItem _service;
        private ContourTreeItem _serviceDisplacements;
        /// <summary>
        /// Leaf headers whose children are regenerated from the model's service load combinations
        /// on every load.
        /// </summary>
        private ContourTreeItem _serviceDisplacementsDx;
        private ContourTreeItem _serviceDisplacementsDy;
        private ContourTreeItem _serviceDisplacementsDz;
        private ContourTreeItem _serviceDisplacementsDxyz;

        private ContourTreeItem _ultimate;
        private ContourTreeItem _ultimateDisplacements;
        /// <summary>
        /// Leaf headers whose children are regenerated from the model's ultimate load combinations
        /// on every load.
        /// </summary>
        private ContourTreeItem _ultimateDisplacementsDx;
        private ContourTreeItem _ultimateDisplacementsDy;
        private ContourTreeItem _ultimateDisplacementsDz;
        private ContourTreeItem _ultimateDisplacementsDxyz;
        /// <summary>
        /// Header whose six children get per-length force or moment units in AssignUnits and follow
        /// the model's shape presence in LoadContours.
        /// </summary>
        private ContourTreeItem _ultimatePlateInternalForces;
        private ContourTreeItem _ultimatePlateInternalForcesNxx;
        private ContourTreeItem _ultimatePlateInternalForcesNyy;
        private ContourTreeItem _ultimatePlateInternalForcesNxy;
        private ContourTreeItem _ultimatePlateInternalForcesMxx;
        private ContourTreeItem _ultimatePlateInternalForcesMyy;
        private ContourTreeItem _ultimatePlateInternalForcesMxy;

        /// <summary>
        /// Flattened snapshot of every node under Items, rebuilt only by UpdateItemsSource; it goes
        /// stale if children are changed without that call.
        /// </summary>
        private readonly List<ContourTreeItem> _allItems = new List<ContourTreeItem>();
        /// <summary>
        /// Holds only the root nodes; deeper nodes live in each item's Children.
        /// </summary>
        private readonly RadObservableCollection<ContourTreeItem> _items = new RadObservableCollection<ContourTreeItem>();

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the whole static tree, so every node property is non-null before LoadContours or
        /// ExpandDefaultItems is called.
        /// </summary>
        public ContourItemsContainer()
        {
            InitializeObjects();
        }

        #endregion

        #region Properties

        /// <summary>
        /// AddItem appends here only when no parent is given, so this holds Envelope, Service and
        /// Ultimate in that order.
        /// </summary>
        public RadObservableCollection<ContourTreeItem> Items => _items;

        public ContourTreeItem Envelope
        {
            get => _envelope;
            private set => _envelope = value;
        }

        public ContourTreeItem EnvelopeServiceDisplacements
        {
            get => _envelopeServiceDisplacements;
            private set => _envelopeServiceDisplacements = value;
        }

        public ContourTreeItem EnvelopePlateReinforcements
        {
            get => _envelopePlateReinforcements;
            private set => _envelopePlateReinforcements = value;
        }

        public ContourTreeItem Service
        {
            get => _service;
            private set => _service = value;
        }

        public ContourTreeItem ServiceDisplacements
        {
            get => _serviceDisplacements;
            private set => _serviceDisplacements = value;
        }

        public ContourTreeItem ServiceDisplacementsDx
        {
            get => _serviceDisplacementsDx;
            private set => _serviceDisplacementsDx = value;
        }

        public ContourTreeItem ServiceDisplacementsDy
        {
            get => _serviceDisplacementsDy;
            private set => _serviceDisplacementsDy = value;
        }

        public ContourTreeItem ServiceDisplacementsDz
        {
            get => _serviceDisplacementsDz;
            private set => _serviceDisplacementsDz = value;
        }

        public ContourTreeItem ServiceDisplacementsDxyz
        {
            get => _serviceDisplacementsDxyz;
            private set => _serviceDisplacementsDxyz = value;
        }

        public ContourTreeItem Ultimate
        {
            get => _ultimate;
            private set => _ultimate = value;
        }

        public ContourTreeItem UltimateDisplacements
        {
            get => _ultimateDisplacements;
            private set => _ultimateDisplacements = value;
        }

        public ContourTreeItem UltimateDisplacementsDx
        {
            get => _ultimateDisplacementsDx;
            private set => _ultimateDisplacementsDx = value;
        }

        public ContourTreeItem UltimateDisplacementsDy
        {
            get => _ultimateDisplacementsDy;
            private set => _ultimateDisplacementsDy = value;
        }

        public ContourTreeItem UltimateDisplacementsDz
        {
            get => _ultimateDisplacementsDz;
            private set => _ultimateDisplacementsDz = value;
        }
        public ContourTreeItem UltimateDisplacementsDxyz
        {
            get => _ultimateDisplacementsDxyz;
            private set => _ultimateDisplacementsDxyz = value;
        }

        public ContourTreeItem UltimatePlateInternalForces
        {
            get => _ultimatePlateInternalForces;
            private set => _ultimatePlateInternalForces = value;
        }

        public ContourTreeItem UltimatePlateInternalForcesNxx
        {
            get => _ultimatePlateInternalForcesNxx;
            private set => _ultimatePlateInternalForcesNxx = value;
        }

        public ContourTreeItem UltimatePlateInternalForcesNyy
        {
            get => _ultimatePlateInternalForcesNyy;
            private set => _ultimatePlateInternalForcesNyy = value;
        }

        public ContourTreeItem UltimatePlateInternalForcesNxy
        {
            get => _ultimatePlateInternalForcesNxy;
            private set => _ultimatePlateInternalForcesNxy = value;
        }

        public ContourTreeItem UltimatePlateInternalForcesMxx
        {
            get => _ultimatePlateInternalForcesMxx;
            private set => _ultimatePlateInternalForcesMxx = value;
        }

        public ContourTreeItem UltimatePlateInternalForcesMyy
        {
            get => _ultimatePlateInternalForcesMyy;
            private set => _ultimatePlateInternalForcesMyy = value;
        }

        public ContourTreeItem UltimatePlateInternalForcesMxy
        {
            get => _ultimatePlateInternalForcesMxy;
            private set => _ultimatePlateInternalForcesMxy = value;
        }

        /// <summary>
        /// Exposes the same list instance as _allItems, so callers see the contents replaced in
        /// place after each load rather than a copy.
        /// </summary>
        public IReadOnlyList<ContourTreeItem> AllItems => _allItems;

        #endregion

        #region Methods

        /// <summary>
        /// Collapses every indexed node first and then expands a fixed set, so the result does not
        /// depend on earlier expansion. Envelope service displacements, ultimate displacements and
        /// plate internal forces stay collapsed; of the service group only Dxyz opens to show its
        /// combinations.
        /// </summary>
        internal void ExpandDefaultItems()
        {
            AllItems.ForEach(item => item.IsExpanded = false);
            Envelope.IsExpanded = true;
            EnvelopePlateReinforcements.IsExpanded = true;
            Service.IsExpanded = true;
            ServiceDisplacements.IsExpanded = true;
            ServiceDisplacementsDxyz.IsExpanded = true;
            Ultimate.IsExpanded = true;
        }

        internal void RefreshItems()
        {
            // Reaches only nodes indexed by the last UpdateItemsSource.
            AllItems.ForEach(item => item.ClearWarnings());
        }

        internal void LoadContours(IWallProjectContext results)
        {
            // Children are rebuilt first, because the enable step and the final reindex both act
            // on the current children and not on ones about to be replaced.
            UpdateResultTypes(results);
            // Plate results depend on the model having shapes; with none, false is passed to both
            // plate headers' SetChildrenEnabled.
            var hasShapes = results.Model.Shapes.Any();
            EnvelopePlateReinforcements.SetChildrenEnabled(hasShapes, true);
            UltimatePlateInternalForces.SetChildrenEnabled(hasShapes, true);
            AssignUnits(results);
            // Reindexes last, so AllItems includes the combination items just created and their
            // Parent links are set.
            UpdateItemsSource();
        }

        #region Helper Methods

        /// <summary>
        /// Returns the first indexed node that IsSameItem reports as matching item. It finds only
        /// nodes indexed by the last UpdateItemsSource; null input or no match gives null.
        /// </summary>
        internal ContourTreeItem FindMatchingItem(ContourTreeItem item)
        {
            if (item == null)
                return null;

            return AllItems.FirstOrDefault(i => i.IsSameItem(item));
        }

        /// <summary>
        /// Displacement units are set on the three displacement group headers and reinforcement
        /// area on its header. Plate forces get units per leaf: the N components take force per
        /// length and the M components moment per length.
        /// </summary>
        internal void AssignUnits(IWallProjectContext results)
        {
            var units = results.Model.Units;

            EnvelopeServiceDisplacements.Unit = units.DisplacementTranslation;
            EnvelopePlateReinforcements.Unit = units.ReinforcementAreaPerLength;
            ServiceDisplacements.Unit = units.DisplacementTranslation;
            UltimateDisplacements.Unit = units.DisplacementTranslation;

            UltimatePlateInternalForcesNxx.Unit = units.ForcesForcePerLength;
            UltimatePlateInternalForcesNyy.Unit = units.ForcesForcePerLength;
            UltimatePlateInternalForcesNxy.Unit = units.ForcesForcePerLength;
            UltimatePlateInternalForcesMxx.Unit = units.ForcesMomentPerLength;
            UltimatePlateInternalForcesMyy.Unit = units.ForcesMomentPerLength;
            UltimatePlateInternalForcesMxy.Unit = units.ForcesMomentPerLength;
        }

        /// <summary>
        /// Rebuilds the children of fourteen leaf headers, one child per load combination.
        /// Displacement items are direction-aware along their axis; force items are created with
        /// supportsDirection false and axis None.
        /// </summary>
        private void UpdateResultTypes(IWallProjectContext results)
        {
            AddServiceCombinationItems(results, ServiceDisplacementsDx, ContourQuantityType.Dx, true, PointAxis.X);
            AddServiceCombinationItems(results, ServiceDisplacementsDy, ContourQuantityType.Dy, true, PointAxis.Y);
            AddServiceCombinationItems(results, ServiceDisplacementsDz, ContourQuantityType.Dz, true, PointAxis.Z);
            AddServiceCombinationItems(results, ServiceDisplacementsDxyz, ContourQuantityType.Dxyz, true, PointAxis.Xyz);
            AddUltimateCombinationItems(results, UltimateDisplacementsDx, ContourQuantityType.Dx, true, PointAxis.X);
            AddUltimateCombinationItems(results, UltimateDisplacementsDy, ContourQuantityType.Dy, true, PointAxis.Y);
            AddUltimateCombinationItems(results, UltimateDisplacementsDz, ContourQuantityType.Dz, true, PointAxis.Z);
            AddUltimateCombinationItems(results, UltimateDisplacementsDxyz, ContourQuantityType.Dxyz, true, PointAxis.Xyz);
            AddUltimateCombinationItems(results, UltimatePlateInternalForcesNxx, ContourQuantityType.Nxx, false);
            AddUltimateCombinationItems(results, UltimatePlateInternalForcesNyy, ContourQuantityType.Nyy, false);
            AddUltimateCombinationItems(results, UltimatePlateInternalForcesNxy, ContourQuantityType.Nxy, false);
            AddUltimateCombinationItems(results, UltimatePlateInternalForcesMxx, ContourQuantityType.Mxx, false);
            AddUltimateCombinationItems(results, UltimatePlateInternalForcesMyy, ContourQuantityType.Myy, false);
            AddUltimateCombinationItems(results, UltimatePlateInternalForcesMxy, ContourQuantityType.Mxy, false);
        }

        /// <summary>
        /// Clears and refills the index from the roots downward, then walks the three roots to set
        /// each node's Parent, with null for the roots.
        /// </summary>
        private void UpdateItemsSource()
        {
            _allItems.Clear();
            _allItems.AddRange(Items.FlattenHierarchy(p => p.Children));
            EstablishParentChildRelation(new[] { Envelope, Service, Ultimate }, null);
        }

        /// <summary>
        /// Recursive to the full depth of the tree, which is four levels at most here: root, group,
        /// leaf header, combination.
        /// </summary>
        private void EstablishParentChildRelation(IList<ContourTreeItem> items, ContourTreeItem parent)
        {
            foreach (var item in items)
            {
                item.Parent = parent;
                EstablishParentChildRelation(item.Children, item);
            }
        }

        /// <summary>
        /// Creates a header with deforming turned off. Because enabled defaults to false, only the
        /// three roots and the envelope service displacement group start enabled; with no parent
        /// the header becomes a root in Items.
        /// </summary>
        private ContourTreeItem AddItem(string title, ContourTreeItem parent = null, bool enabled = false)
        {
            var item = ContourTreeItem.CreateHeader(title, enabled);
            item.AllowDeforming = false;
            if (parent != null)
                parent.Children.Add(item);
            else
                Items.Add(item);
            return item;
        }

        /// <summary>
        /// Replaces children only when the counts differ or some current child matches none of the
        /// new ones; otherwise the existing instances stay and the new list is dropped. Example:
        /// three matching old and new children leave the tree untouched, while a fourth combination
        /// makes the counts 3 and 4 and swaps in all four new items.
        /// </summary>
        private void AssignChildren(ContourTreeItem parent, IList<ContourTreeItem> children)
        {
            if (parent.Children.Count != children.Count || parent.Children.Any(c => children.All(child => !c.IsSameItem(child))))
            {
                parent.Children.Clear();
                parent.Children.AddRange(children);
            }
        }

        /// <summary>
        /// valueId numbers combinations by their position in ServiceLoadCombinations, so three
        /// combinations give ids 0, 1 and 2; labels pass through Truncate.
        /// </summary>
        private void AddServiceCombinationItems(IWallProjectContext results, ContourTreeItem parent, ContourQuantityType resultType,
            bool supportsDirection = true, PointAxis axis = PointAxis.None)
        {
            var items = new List<ContourTreeItem>();
            var valueId = 0;
            foreach (var combination in results.Model.ServiceLoadCombinations)
            {
                items.Add(ContourTreeItem.CreateItem(TruncationExtensions.Truncate(combination.Label), ContourSelectionType.Service, resultType, valueId++, supportsDirection, axis));
            }

            AssignChildren(parent, items);
        }

        /// <summary>
        /// Same as the service version, but it reads UltimateLoadCombinations and tags items
        /// Ultimate. Ids restart at 0 for each parent, so the Dx and Nxx lists both begin at 0.
        /// </summary>
        private void AddUltimateCombinationItems(IWallProjectContext results, ContourTreeItem parent, ContourQuantityType resultType,
            bool supportsDirection = true, PointAxis axis = PointAxis.None)
        {
            var items = new List<ContourTreeItem>();
            var valueId = 0;
            foreach (var combination in results.Model.UltimateLoadCombinations)
            {
                items.Add(ContourTreeItem.CreateItem(TruncationExtensions.Truncate(combination.Label), ContourSelectionType.Ultimate, resultType, valueId++, supportsDirection, axis));
            }

            AssignChildren(parent, items);
        }

        /// <summary>
        /// Builds the static part of the tree; the inner braces only group each root's descendants.
        /// All envelope leaves share value id 0 and differ only by their directional type.
        /// </summary>
        private void InitializeObjects()
        {
            Envelope = AddItem(Strings.StringEnvelope, null, true);
            {
                EnvelopeServiceDisplacements = AddItem("Service Displacements", Envelope, true);
                // Six fixed items, a positive and a negative one per axis, each direction-aware
                // along that axis and independent of load combinations.
                EnvelopeServiceDisplacements.Children.Add(ContourTreeItem.CreateItem("Dx (+ve)", ContourSelectionType.None, DirectionalContourType.DxPositive, 0, true, PointAxis.X));
                EnvelopeServiceDisplacements.Children.Add(ContourTreeItem.CreateItem("Dx (-ve)", ContourSelectionType.None, DirectionalContourType.DxNegative, 0, true, PointAxis.X));
                EnvelopeServiceDisplacements.Children.Add(ContourTreeItem.CreateItem("Dy (+ve)", ContourSelectionType.None, DirectionalContourType.DyPositive, 0, true, PointAxis.Y));
                EnvelopeServiceDisplacements.Children.Add(ContourTreeItem.CreateItem("Dy (-ve)", ContourSelectionType.None, DirectionalContourType.DyNegative, 0, true, PointAxis.Y));
                EnvelopeServiceDisplacements.Children.Add(ContourTreeItem.CreateItem("Dz (+ve)", ContourSelectionType.None, DirectionalContourType.DzPositive, 0, true, PointAxis.Z));
                EnvelopeServiceDisplacements.Children.Add(ContourTreeItem.CreateItem("Dz (-ve)", ContourSelectionType.None, DirectionalContourType.DzNegative, 0, true, PointAxis.Z));
                // Created disabled; its two leaves are not direction-aware.
                EnvelopePlateReinforcements = AddItem("Plate Reinforcement", Envelope);
                EnvelopePlateReinforcements.Children.AddRange(ContourTreeItem.CreateItem("Asx", ContourSelectionType.None, DirectionalContourType.AsX, 0, false, PointAxis.None));
                EnvelopePlateReinforcements.Children.AddRange(ContourTreeItem.CreateItem("Asy", ContourSelectionType.None, DirectionalContourType.AsY, 0, false, PointAxis.None));
            }

            Service = AddItem(Strings.StringService, null, true);
            {
                // These group headers stay empty until LoadContours adds combination children
                // under Dx, Dy, Dz and Dxyz.
                ServiceDisplacements = AddItem(Strings.StringDisplacement, Service);
                ServiceDisplacementsDx = AddItem("Dx", ServiceDisplacements);
                ServiceDisplacementsDy = AddItem("Dy", ServiceDisplacements);
                ServiceDisplacementsDz = AddItem("Dz", ServiceDisplacements);
                ServiceDisplacementsDxyz = AddItem("Dxyz", ServiceDisplacements);
            }

            Ultimate = AddItem(Strings.StringUltimate, null, true);
            {
                UltimateDisplacements = AddItem(Strings.StringDisplacement, Ultimate);
                UltimateDisplacementsDx = AddItem("Dx", UltimateDisplacements);
                UltimateDisplacementsDy = AddItem("Dy", UltimateDisplacements);
                UltimateDisplacementsDz = AddItem("Dz", UltimateDisplacements);
                UltimateDisplacementsDxyz = AddItem("Dxyz", UltimateDisplacements);
                UltimatePlateInternalForces = AddItem(Strings.StringPlateInternalForces, Ultimate);
                UltimatePlateInternalForcesNxx = AddItem("Nxx", UltimatePlateInternalForces);
                UltimatePlateInternalForcesNyy = AddItem("Nyy", UltimatePlateInternalForces);
                UltimatePlateInternalForcesNxy = AddItem("Nxy", UltimatePlateInternalForces);
                UltimatePlateInternalForcesMxx = AddItem("Mxx", UltimatePlateInternalForces);
                UltimatePlateInternalForcesMyy = AddItem("Myy", UltimatePlateInternalForces);
                UltimatePlateInternalForcesMxy = AddItem("Mxy", UltimatePlateInternalForces);
            }
            // Indexes the static tree, so AllItems and Parent links are usable before the first
            // load.
            UpdateItemsSource();
        }

        #endregion

        #endregion
    }
}
